/*
 * Starts two asynchronous texture loads, a background and a heroine image, and sets a flag when
 * each completes. Callers wait on both flags through a coroutine before calling StartAnim to show
 * the heroine. The heroine callback copies its texture into every list entry that has none yet.
 */
using UnityEngine;
using System.Collections;

public class NameEntryBase : MonoBehaviour
{
	public UIInput		nameInput;
	public	UITexture	BgTexture;

	public GameObject	HeroineBase;
	public	UITexture[]	HeroineTexList;

	private bool	m_bIsLoadedBgTex;
	private bool	m_bIsLoadedHeroTex;

	public void StartLoadTexture()
	{
		this.m_bIsLoadedBgTex	= false;
		new TextureAssetCallBack(ref BgTexture, "makeup_bg_bg1",	this.OnFinishedLoadBgTex );

		this.m_bIsLoadedHeroTex	= false;
		// Only the first list entry is loaded directly; the other entries get its texture in the
		// completion callback.
		new TextureAssetCallBack(ref HeroineTexList[ 0 ], "entry_chara_heroine", this.OnFinishedLoadHeroTex );
	}

	//アセットの読み込みが完了した時のコールバック
	public void OnFinishedLoadBgTex(UITexture tex_)
	{
		tex_.shader	= Shader.Find("Unlit/ChromaPack Opaque");

		//終わったフラグを立てる
		this.m_bIsLoadedBgTex	= true;
	}
	
	public void OnFinishedLoadHeroTex(UITexture tex_)
	{
		foreach(UITexture tex in this.HeroineTexList)
		{
			if(tex.mainTexture == null)
			{
				tex.mainTexture = tex_.mainTexture;
			}
		}

		//終わったフラグを立てる
		this.m_bIsLoadedHeroTex	= true;
	}

	public YieldInstruction WaitForRequesting( MonoBehaviour mb )
	{
		// The coroutine runs on the given MonoBehaviour and ends in the frame when both flags are
		// true, so yielding on the result waits until both loads finish.
		return mb.StartCoroutine( CheckIsRequesting() );
	}
	private IEnumerator CheckIsRequesting()
	{
		while( false == IsLoadedTexture() )
		{
			yield return null;
		}
	}
	
	public bool IsLoadedTexture()
	{
		return (this.m_bIsLoadedBgTex && this.m_bIsLoadedHeroTex );
	}

	public void StartAnim()
	{
		this.HeroineBase.SetActive( true );
	}
}
