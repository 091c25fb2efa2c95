/*
 * Draws a row of page dots centered on a parent and highlights one of them. Init builds the dots
 * from IconPrefab after removing any earlier set. change lights one dot and dims the rest, and
 * Index reports the lit one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BingoPagerFrame : MonoBehaviour
{
	const float BETWEEN_POS = 40f;	// 間隔
	private const string ACTIVE_SPRITE_NAME = "cmn_list_active_white";
	private const string PASSIVE_SPRITE_NAME = "cmn_list_passive_white";
	// ページ送り状態表す
	public GameObject IconPrefab;	// 表示するドット
	public Transform ParentList;
	public Color activeColor;
	public Color passiveColor;

	List<UISprite> mSpriteList = null;	// スプライトリスト
	/// <summary>
	/// Number of dots made by the last Init; Delete loops over this count.
	/// </summary>
	int kListLength;	// 画像の数
	int kIndex;			// 表示場所
	public int Index
	{
		get
		{
			return kIndex;
		}
	}

	// 表示
	void Awake()
	{
	}
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Delete()
	{
		if (null != mSpriteList)
		{
			for (int i = 0; i < kListLength; i++)
			{
				Destroy(mSpriteList[i].gameObject);
			}
			mSpriteList = null;
		}
	}

	public void Init(Transform _parent, int _length)
	{
		// バリデーション
		kIndex = 0;

		// 何度も生成ないように
		if (null != mSpriteList)
		{
			Delete();
		}
		// 格納場所
		mSpriteList = new List<UISprite>();

		// 長さ格納
		kListLength = _length;

		// 中心から
		float minus_pos	= 0;

		// Centers the row on x = 0. Odd length 3: 3 / 2 is 1 in integer division, so the start is
		// -40 and the dots sit at -40, 0, 40. Even length 4: -80 + 20 = -60, so the dots sit at
		// -60, -20, 20, 60.
		if (_length % 2 == 1)	// 奇数
		{
			minus_pos = _length / 2 * BETWEEN_POS * -1;
		}
		else					// 偶数
		{
			minus_pos = _length / 2 * BETWEEN_POS * -1 + BETWEEN_POS / 2;
		}

		// 生成
		for (var i = 0; i < _length; i++)
		{
			// ドットの作成
			GameObject dot = (GameObject)Instantiate(IconPrefab);
			dot.SetActive(true);
			dot.name = i.ToString();
			dot.transform.parent = _parent;
			float span = minus_pos + BETWEEN_POS * i;
			dot.transform.localPosition = new Vector3(span, 0, 0);
			dot.transform.localScale = new Vector3(1, 1, 1);
			// 取得
			UISprite spr = dot.GetComponent<UISprite>();
			mSpriteList.Add(spr);
		}

		// 元データは非表示へ
		IconPrefab.SetActive(false);
	}
	
	public void Init(int _length)
	{
		Init(ParentList, _length);
	}

	/// <summary>
	/// An out-of-range index logs a warning and leaves the lit dot and Index unchanged.
	/// </summary>
	public void change(int _index)
	{
		// 範囲外(なくてもいい)
		if ((_index < 0) || (_index >= mSpriteList.Count))
		{
			Dorbetor.Log.w("[Warning] ArgumentOutOfRangeException - Index: " + _index);
			return;
		}

		// 代入
		kIndex = _index;
		// 全て暗くして
		for (int i = 0; i < mSpriteList.Count; i++)
		{
			ChangeSprite(mSpriteList[i],false);
		}

		// 指定番号を光らせる
		ChangeSprite(mSpriteList[_index],true);
	}

	private void ChangeSprite(UISprite _spr, bool _isActive)
	{
		// Width and height come from the atlas sprite assigned before the swap below; the lit dot
		// gets the active sprite and color, the others the passive ones.
		UISpriteData atlasSpr = _spr.GetAtlasSprite();
		_spr.width = atlasSpr.width;
		_spr.height = atlasSpr.height;

		if (_isActive)
		{
			DorviTra.GetInstance().ChangeSpriteNGUI(_spr, ACTIVE_SPRITE_NAME);
			_spr.color = activeColor;
		}
		else
		{
			DorviTra.GetInstance().ChangeSpriteNGUI(_spr, PASSIVE_SPRITE_NAME);
			_spr.color = passiveColor;
		}
	}
}
