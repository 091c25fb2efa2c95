/*
 * Caches UI widgets found under this object's hierarchy in one Hashtable, then offers typed lookup
 * and helpers that change labels, sprites, textures, button callbacks and stored values through
 * that cache. Each key is the child GameObject's name followed by the component type name, so a
 * child named "Title" holding both a UILabel and a UISprite gets two entries, "TitleUILabel" and
 * "TitleUISprite". SearchBasicComponent, AppendComponent or AddComponentHash must run first. Until
 * one of them has run, every lookup logs an error and returns null.
 */
using UnityEngine;
using System.Collections;

public class ComponentCtrl : MonoBehaviour {

	/// <summary>
	/// Shared lookup table, null until one of the filling methods creates it; values are stored as
	/// object and cast back on lookup.
	/// </summary>
	private Hashtable m_componentHash;



	/// <summary>
	/// コンポーネントのキーを作ります。
	/// </summary>
	/// <returns>The key.</returns>
	/// <param name="key_">Key_.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	private string MakeKey<T>( string key_ ) where T : MonoBehaviour {

		// Plain concatenation with no separator, so name "Btn" with type UISprite gives
		// "BtnUISprite".
		return key_ + typeof( T ).Name;
	}



	/// <summary>
	/// 基本コンポーネントを探します。
	/// ※UILabel, UITexture, UISprite, UIButton, UIPanel, UIScrollView
	/// </summary>
	/// <param name="includeInactive_">Include inactive_.</param>
	public void SearchBasicComponent( bool includeInactive_ = false ) {

		// Created lazily so repeated calls add to the existing cache rather than replacing it.
		if ( m_componentHash == null ) {

			m_componentHash = new Hashtable ();
		}

		// includeInactive_ false skips components on inactive objects, and the same flag applies
		// to every type scanned below. Each scan adds only keys not yet present, so when two
		// children share a name and type the first one found is kept, and a repeat call only picks
		// up new names.
		UILabel[] uiLabels = this.transform.GetComponentsInChildren<UILabel>( includeInactive_ );

		foreach ( UILabel label in uiLabels ) {

			if ( ! this.m_componentHash.ContainsKey( MakeKey<UILabel>( label.transform.name ) ) ) {

				this.m_componentHash.Add( MakeKey<UILabel>( label.transform.name ), label );
			}
		}

		UITexture[] uiTextures = this.transform.GetComponentsInChildren<UITexture>( includeInactive_ );

		foreach ( UITexture texutre in uiTextures ) {

			if ( ! this.m_componentHash.ContainsKey( MakeKey<UITexture>( texutre.transform.name ) ) ) {

				this.m_componentHash.Add( MakeKey<UITexture>( texutre.transform.name ), texutre );
			}
		}

		UISprite[] uiSprite = this.transform.GetComponentsInChildren<UISprite>( includeInactive_ );

		foreach ( UISprite sp in uiSprite ) {

			if ( ! this.m_componentHash.ContainsKey( MakeKey<UISprite>( sp.transform.name ) ) ) {

				this.m_componentHash.Add( MakeKey<UISprite>( sp.transform.name ), sp );
			}
		}

		UIButton[] uiButton = this.transform.GetComponentsInChildren<UIButton>( includeInactive_ );

		foreach ( UIButton btn in uiButton ) {

			if ( ! this.m_componentHash.ContainsKey( MakeKey<UIButton>( btn.transform.name ) ) ) {

				this.m_componentHash.Add( MakeKey<UIButton>( btn.transform.name ), btn );
			}
		}

		UIPanel[] uiPanel = this.transform.GetComponentsInChildren<UIPanel>( includeInactive_ );

		foreach ( UIPanel panel in uiPanel ) {

			if ( ! this.m_componentHash.ContainsKey( MakeKey<UIPanel>( panel.transform.name ) ) ) {

				this.m_componentHash.Add( MakeKey<UIPanel>( panel.transform.name ), panel );
			}
		}

		UIScrollView[] uiScroll = this.transform.GetComponentsInChildren<UIScrollView>( includeInactive_ );

		foreach ( UIScrollView scroll in uiScroll ) {

			if ( ! this.m_componentHash.ContainsKey( MakeKey<UIScrollView>( scroll.transform.name ) ) ) {

				this.m_componentHash.Add( MakeKey<UIScrollView>( scroll.transform.name ), scroll );
			}
		}

		// Cached the same way so SetSearchObjectValue and GetSearchObjectValue can reach these
		// objects by name.
		SystemSearchObject[] ssObject = this.transform.GetComponentsInChildren<SystemSearchObject>( includeInactive_ );

		foreach ( SystemSearchObject obj in ssObject ) {

			if ( ! this.m_componentHash.ContainsKey( MakeKey<SystemSearchObject>( obj.transform.name ) ) ) {

				this.m_componentHash.Add( MakeKey<SystemSearchObject>( obj.transform.name ), obj );
			}
		}
	}



	/// <summary>
	/// 検索したコンポーネントのHashTableを返却。
	/// </summary>
	/// <returns>The component hash.</returns>
	public Hashtable GetComponentHash() {

		// Returns the live table, so changes a caller makes affect every later lookup.
		if ( m_componentHash == null ) {

			Debug.LogError( "GetComponentHash : m_componentHash is null." );

			return null;
		}

		return m_componentHash;
	}



	/// <summary>
	/// SystemObjectの全てのアクティブを一括で設定します。
	/// </summary>
	/// <param name="isActive_">If set to <c>true</c> is active_.</param>
	public void SetActiveObjectAll( bool isActive_ ) {

		if ( m_componentHash == null ) {

			Debug.LogError( "SetActiveObjectAll : m_componentHash is null." );

			return;
		}

		// Touches only cached entries. An object holding several cached components is toggled once
		// per entry. The cast holds because every adding method stores only MonoBehaviour
		// subclasses.
		foreach ( string _key in m_componentHash.Keys ) {

			MonoBehaviour _target = ( MonoBehaviour )m_componentHash[ _key ];

			_target.gameObject.SetActive( isActive_ );
		}
	}



	/// <summary>
	/// 指定したオブジェクトのアクティブを設定します。
	/// </summary>
	/// <param name="objectName_">Object name_.</param>
	/// <param name="isActive_">If set to <c>true</c> is active_.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void SetActiveObject<T>( string objectName_, bool isActive_ = true ) where T : MonoBehaviour {

		// No null check here, so the name and type must already be cached.
		T _target = this.AccessComponent<T>( objectName_ );

		_target.gameObject.SetActive( isActive_ );
	}




	/// <summary>
	/// SystemObjectの後で生成されたオブジェクトを追加できます。
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void AppendComponent<T>() where T : MonoBehaviour {

		if ( m_componentHash == null ) {

			m_componentHash = new Hashtable ();
		}

		// No includeInactive argument is passed, so Unity's default applies and components on
		// inactive children are not found.
		T[] components = this.transform.GetComponentsInChildren<T>();

		foreach ( T com in components ) {

			if ( ! this.m_componentHash.ContainsKey( MakeKey<T>( com.transform.name ) ) ) {

				this.m_componentHash.Add( MakeKey<T>( com.transform.name ), com );
			}
		}
	}

	/// <summary>
	/// 1つのコンポーネントを名前で追加/削除します。
	/// </summary>
	public void AddComponentHash<T>( T component_ ) where T : MonoBehaviour {

		if ( m_componentHash == null ) { m_componentHash = new Hashtable (); }

		// A second component with the same object name and type is ignored and the first stays
		// cached.
		if ( ! this.m_componentHash.ContainsKey( MakeKey<T>( component_.transform.name ) ) ) {

			this.m_componentHash.Add( MakeKey<T>( component_.transform.name ), component_ );
		}
	}

	public void RemoveComponentHash<T>( T component_ ) where T : MonoBehaviour {

		// Removal goes by key only, so it drops whichever instance is cached under that name and
		// type. A null table makes this a no-op.
		if ( m_componentHash != null ) { m_componentHash.Remove( MakeKey<T>( component_.transform.name ) ); }
	}



	/// <summary>
	/// コンポーネントのアクセスする
	/// </summary>
	/// <param name="key_">Key_.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public T AccessComponent<T>( string key_ ) where T : MonoBehaviour {

		if ( m_componentHash == null ) {

			Debug.LogError( "componentHash is null." );

			return ( T )( object )null;
		}

		// On a miss, every cached key is logged as a warning to show which names exist, and then
		// null is returned. Helpers such as ChangeLabel use the result directly.
		if ( ! m_componentHash.ContainsKey( MakeKey<T>( key_ ) ) ) {

			Debug.LogWarning( "hash include component : " );

			foreach ( string _key_ in m_componentHash.Keys ) {

				Debug.LogWarning( " _key : " + _key_ );
			}

			Debug.LogError( "AccessComponent : unknown key name -> " + MakeKey<T>( key_ ) );

			return ( T )( object )null;
		}

		// The cast holds because the key embeds T's name, and only a T is ever stored under such a
		// key.
		return ( T )m_componentHash [ MakeKey<T>( key_ ) ];
	}



	/// <summary>
	/// Atlasから取得したスプライトに切り替えます。
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="atlasSpriteName_">Atlas sprite name_.</param>
	public void ChangeSprite( string key_, string atlasSpriteName_, bool value_ = true ) {

		// With value_ true the widget is resized to the atlas entry's own width and height after
		// the name change. With false only the name changes and the current size is kept.
		if ( value_ ) {

			this.AccessComponent<UISprite>( key_ ).spriteName = atlasSpriteName_;

			// Read after spriteName is assigned, so the data belongs to the new sprite.
			UISpriteData _spData = this.AccessComponent<UISprite>( key_ ).GetAtlasSprite();

			this.AccessComponent<UISprite>( key_ ).width = _spData.width;
			this.AccessComponent<UISprite>( key_ ).height = _spData.height;

		} else {

			this.AccessComponent<UISprite>( key_ ).spriteName = atlasSpriteName_;
		}
	}



	/// <summary>
	/// 切り替え先のサイズに合わせます。
	/// </summary>
	/// <returns>The sprite size.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="size_">Size_.</param>
	public void ChangeSpriteSize( string key_, Vector2 size_ ) {

		// The int casts truncate, so a size of 120.7 becomes 120.
		this.AccessComponent<UISprite>( key_ ).width = ( int )size_.x;
		this.AccessComponent<UISprite>( key_ ).height = ( int )size_.y;
	}



	/// <summary>
	/// ラベルのテキストを切り替え
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="text_">Text_.</param>
	public void ChangeLabel( string key_, string text_ ) {

		this.AccessComponent<UILabel>( key_ ).text = text_;
	}



	/// <summary>
	/// ラベルのテキストを切り替え
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="text_">Text_.</param>
	/// <param name="color_">Color_.</param>
	/// <param name="effectColor_">Effect color_.</param>
	public void ChangeLabel( string key_, string text_, Color color_, Color? effectColor_ = null ) {

		this.AccessComponent<UILabel>( key_ ).text = text_;
		this.AccessComponent<UILabel>( key_ ).color = color_;
		// The effect color changes only when one is given, while the main color is always
		// replaced.
		if ( effectColor_ != null ) { this.AccessComponent<UILabel>( key_ ).effectColor = effectColor_.Value; }
	}



	/// <summary>
	/// ラベルのサイズを切り替え。
	/// </summary>
	/// <returns>The label size.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="size_">Size_.</param>
	public void ChangeLabelSize( string key_, int size_ ) {

		this.AccessComponent<UILabel>( key_ ).fontSize = size_;
	}



	/// <summary>
	/// テクスチャを切り替えます。
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="assetName_">Asset name_.</param>
	/// <param name="cb_">Cb_.</param>
	public void ChangeTexture( string key_, string assetName_, TextureAssetCallBack.CallBack cb_ = null ) {

		// An empty asset name clears the texture at once and creates no loader.
		if ( assetName_ == string.Empty ) {

			this.AccessComponent<UITexture>( key_ ).mainTexture = null;

			return;
		}

		UITexture _tex = this.AccessComponent<UITexture>( key_ );

		// The widget, asset name and optional callback go to the TextureAssetCallBack constructor.
		// The instance is not kept by this class.
		TextureAssetCallBack _callback = new TextureAssetCallBack( ref _tex, assetName_, cb_ );
	}



	/// <summary>
	/// テクスチャを直接突っ込む
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="tex_">Tex_.</param>
	public void ChangeTexture( string key_, Texture tex_ ) {

		UITexture _tex = this.AccessComponent<UITexture>( key_ );

		// Assigned directly with no loading; passing null clears the texture.
		_tex.mainTexture = tex_;
	}
	


	/// <summary>
	/// ボタンのコールバックを切り替えます。
	/// </summary>
	/// <returns>The button callback.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="cb_">Cb_.</param>
	public void ChangeButtonCallback( string key_, EventDelegate.Callback cb_ ) {

		// Set replaces any existing onClick delegates with this one, while AddButtonCallback
		// appends to them.
		EventDelegate.Set( this.AccessComponent<UIButton>( key_ ).onClick, cb_ );
	}



	/// <summary>
	/// ボタンのコールバックを追加の形式で登録する
	/// </summary>
	/// <returns>The button callback.</returns>
	/// <param name="key_">Key_.</param>
	/// <param name="cb_">Cb_.</param>
	public void AddButtonCallback( string key_, EventDelegate.Callback cb_ ) {

		EventDelegate.Add( this.AccessComponent<UIButton>( key_ ).onClick, cb_ );
	}



	public void SetSearchObjectValue( string key_, object value_ ) {

		// The key must name a cached SystemSearchObject child.
		this.AccessComponent<SystemSearchObject>( key_ ).SetValue( value_ );	
	}



	public object GetSearchObjectValue( string key_ ) {

		return this.AccessComponent<SystemSearchObject>( key_ ).GetValue();
	}
}
