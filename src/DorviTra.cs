/*
 * Scene-independent Unity helpers cover GameObject paths and child lookup, parenting objects at a
 * transform, NGUI sprite sizing, digit counting and conversion of 0-255 colour channels to floats.
 * The class also keeps per-frame state: a frame-rate scaling factor and a two-entry tap buffer
 * built from mouse-button and touch input. Update is meant to run once per frame and refreshes
 * both. The tap queries read the newest buffer entry, and SetTapInvalid can stop tap updates and
 * push a blank entry.
 */
using System.Collections;

using UnityEngine;

public class DorviTra : Singleton<DorviTra>
{
	public const float	TGT_FPS		= 60f;
	
	/// <summary>
	/// Builds the path from the root down by prepending each parent's name until the parent is
	/// null, giving for example Root/Panel/Button.
	/// </summary>
	public string GetGameObjectPath(GameObject target_)
	{
		string path	= target_.transform.name;
		Transform parent	= target_.transform.parent;
		while(true)
		{
			if(parent == null)
			{
				break;
			}
			path	= parent.name + "/" + path;
			parent	= parent.parent;
		}
		return path;
	}
	
	public GameObject GetChiled(GameObject tgt_, string name_)
	{
		// GetComponentsInChildren includes tgt_ itself and, with the default overload, skips
		// inactive children, so the first object named name_ may be tgt_; the method returns null
		// when nothing matches.
		Transform[] trans	= tgt_.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in trans)
		{
			if(t.gameObject.name == name_) return t.gameObject;
		}
		
		return null;
	}
	
	public void AttachObj(GameObject tgt_, GameObject attachObj_, string name_)
	{
		// Position comes from the named child but rotation comes from tgt_; name_ must match an
		// existing child.
		GameObject t	= GetChiled(tgt_, name_);
		
		attachObj_.transform.position	= t.transform.position;
		attachObj_.transform.rotation	= tgt_.transform.rotation;
		// The parent is assigned after the world position and rotation are set, and Unity keeps
		// that world pose under the new parent.
		attachObj_.transform.parent	= t.transform;
	}
	
	public void AttachObj(GameObject tgt_, GameObject attachObj_)
	{
		attachObj_.transform.position	= tgt_.transform.position;
		attachObj_.transform.rotation	= tgt_.transform.rotation;
		attachObj_.transform.parent	= tgt_.transform;
	}
	
	//指定されたポジション、回転にオブジェクトを作成
	public void AttachObj(GameObject tgt_, GameObject attachObj_,string name_ ,Vector3 pos_, Quaternion rot_)
	{
		GameObject t	= GetChiled(tgt_, name_);
		
		attachObj_.transform.position	= pos_;
		attachObj_.transform.rotation	= rot_;
		attachObj_.transform.parent	= t.transform;
	}

    public void ChangeSpriteNGUI( UISprite spr_, string spriteName_ )
    {
    	spr_.spriteName = spriteName_;
	    // After the sprite name changes, the atlas entry's pixel size is copied onto the widget,
	    // so the sprite shows at native size.
	    UISpriteData tData = spr_.GetAtlasSprite();
	    spr_.width = tData.width;
	    spr_.height = tData.height;
    }
	
	public void ChangeSpriteNGUINoFit( UISprite spr_, string spriteName_ )
	{
		spr_.spriteName = spriteName_;
	}

    public void SpriteUVScaleNGUI( UISprite spr_, Vector2 defSize_, float value_, bool isVertical_ )
    {
        if( isVertical_ == false )
        {
            // value_ is a fill ratio of the default size. With a default width of 200 and value_
            // 0.25 the sprite becomes 50 wide, and results outside 0 to 200 are clamped. The atlas
            // sprite data is resized as well as the widget.
            int viewSize = Mathf.Clamp( (int)( defSize_.x * value_ ), 0, (int)defSize_.x );
            UISpriteData tData = spr_.GetAtlasSprite();
            tData.width = viewSize;
            spr_.width = viewSize;
        }
        else
        {
            int viewSize = Mathf.Clamp( (int)( defSize_.y * value_ ), 0, (int)defSize_.y );
            UISpriteData tData = spr_.GetAtlasSprite();
            tData.height = viewSize;
            spr_.height = viewSize;
        }
    }
	
	/// <summary>
	/// Counts decimal digits by dividing by 10 until the value is no longer positive: 12345 gives
	/// 5, while 0 or any negative number gives 1.
	/// </summary>
	public int CalcDigitNum( int num_ )
	{
		int returnNum	= 0;
		
		while(true)
		{
			num_ /= 10;
			if( num_ > 0 ){
				returnNum++;
			}else{
				break;
			}
		}
		
		returnNum++;
		
		return returnNum;
	}
	
	
	
	
	private float	countValue = 0;
	private void UpdateCountValue()
	{
			// Ratio of this frame's duration to a 60 fps frame, used to scale per-frame counters:
			// about 1 at 60 fps and about 2 at 30 fps.
			countValue = Time.deltaTime * TGT_FPS;
	}
	public float GetCountValue()
	{
			return countValue;
	}
	
	/// <summary>
	/// The buffer holds two frames: index 0 is the previous frame and index 1 the current one.
	/// </summary>
	private const int	TAP_BUFF_MAX = 2;
	private int			TAP_NOW = 1;
	private int			TAP_PREV = 0;
	private bool		isTapInvalid;
	
	private ArrayList	tapBuff = new ArrayList();
	private class TapData
	{
		public bool			isTapDown;
		public bool			isTapUp;
		
		public bool			isTap;
		public bool			isTapTrigger;
		public bool			isTapRelease;
		
		public Vector3		tapPoint;
	};
	private void UpdateTapData()
	{
		// Pads the buffer with blank entries when it holds fewer than two, so TAP_NOW can be read
		// below.
		if( tapBuff.Count <= 1 )
		{
			for( int i = 0; i < TAP_BUFF_MAX; i++ )
			{
				tapBuff.Add( new TapData() );
			}
		}
		
		TapData data = new TapData();
		
		//マウス入力（≒開いてる間）
		data.isTapDown	= Input.GetMouseButtonDown(0);
		data.isTapUp	= Input.GetMouseButtonUp(0);
		
		// When press and release land in the same frame, release wins and the tap point is
		// cleared.
		if(data.isTapUp)
		{
			data.isTap			= false;
			data.isTapTrigger	= false;
			data.isTapRelease	= true;
			
			data.tapPoint	= Vector3.zero;
		}
		else if(data.isTapDown)
		{
			data.isTap			= true;
			data.isTapTrigger	= true;
			data.isTapRelease	= false;
			
			if(Input.touchSupported)
			{
				if(Input.touches.Length > 0)
				{
					data.tapPoint	= Input.touches[0].position;
				}
				else
				{
					data.tapPoint	= Vector3.zero;
				}
			}
			else
			{
				data.tapPoint	= Input.mousePosition;
			}
			
		}
		else
		{
			// With no button edge this frame, the held state carries over from the last entry. On
			// touch devices with no active touch, the last point carries over too.
			TapData tapDataPrev	= (TapData)tapBuff[TAP_NOW];
			
			data.isTap			= tapDataPrev.isTap;
			data.isTapTrigger	= false;
			data.isTapRelease	= false;
			
			if(Input.touchSupported)
			{
				
				if(Input.touches.Length > 0)
				{
					data.tapPoint	= Input.touches[0].position;
				}
				else
				{
					data.tapPoint	= tapDataPrev.tapPoint;
				}
			}
			else
			{
				data.tapPoint	= Input.mousePosition;
			}
		}
		
		if( tapBuff.Count < TAP_BUFF_MAX )
		{
			tapBuff.Add( data );
		}
		else
		{
			// Dropping the oldest entry before appending keeps the newest data at TAP_NOW.
			tapBuff.RemoveAt( 0 );
			tapBuff.Add( data );
		}
	}
	
	public bool IsTap()
	{
		return ( tapBuff[TAP_NOW] as TapData ).isTap;
	}
	
	public bool IsTapTrigger()
	{
		return ( tapBuff[TAP_NOW] as TapData ).isTapTrigger;
	}
	
	public bool IsTapRelease()
	{
		return ( tapBuff[TAP_NOW] as TapData ).isTapRelease;
	}
	
	public Vector3 GetTapPoint()
	{
		return ( tapBuff[TAP_NOW] as TapData ).tapPoint;
	}
	
	public Vector3 GetPrevTapPoint()
	{
		return ( tapBuff[TAP_PREV] as TapData ).tapPoint;
	}
	
	public void SetTapInvalid( bool flag_ )
	{
		isTapInvalid	= flag_;
		
		// While taps are invalid, Update stops refreshing them. The oldest entry is swapped for a
		// blank one, so the current tap reads as not tapped.
		if( isTapInvalid )
		{
			if( tapBuff.Count > 0 )
			{
				tapBuff.RemoveAt( 0 );
			}
			tapBuff.Add( new TapData() );
		}
	}
		
	public  Color	Color( int r_, int g_, int b_, int a_ = 255 )
	{
		// Converts 0-255 channels to Unity's 0-1 floats, so 255 maps to 1 and 128 to about 0.502;
		// alpha defaults to opaque.
		return new Color( 1.0f / 255 * r_, 1.0f / 255 * g_, 1.0f / 255 * b_, 1.0f / 255 * a_ );
	}
	
	public void Update()
	{
		if( isTapInvalid == false )
		{
			UpdateTapData();
		}
		
		UpdateCountValue();
	}
}
