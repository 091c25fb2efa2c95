/*
 * Fills one row of three album thumbnail slots, loading the textures of open entries once and
 * hiding slots that lie past the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThumbnailFrameMain : MonoBehaviour {
	private bool isLoadTex = false;

	public void LoadTex(List<ThumbnailBaseMain.AlbumThumbnailData> list_, int idxTop_)
	{
		if (!isLoadTex)
		{
			for (int i = 0; i < 3; i++)
			{
				Transform thumbnail;
				// Row idxTop_ covers entries idxTop_ * 3 to idxTop_ * 3 + 2, so row 2 uses entries
				// 6, 7 and 8.
				int listIdx = idxTop_ * 3 + i;

				if (listIdx >= list_.Count)
				{
					thumbnail =  Extensions.SafeFind(this.transform,
					                                 "ThumbnailBack_" + i.ToString());
					thumbnail.gameObject.SetActive(false);

					continue;
				}

				ThumbnailBaseMain.AlbumThumbnailData cardData = list_[listIdx];
				// Closed entries leave their slot unchanged, showing whatever the prefab holds.
				if (!cardData.isOpen) continue;
				
				thumbnail =  Extensions.SafeFind(this.transform,
				                                 "Thumbnail_" + i.ToString());
				UITexture tex = thumbnail.GetSafeComponent<UITexture>();
				
				new TextureAssetCallBack(ref tex,
				                         cardData.assetName,
				                         OnFinishedLoadTex);
				
				thumbnail.gameObject.SetActive(true);


				thumbnail =  Extensions.SafeFind(this.transform,
				                                 "ThumbnailBack_" + i.ToString());
				
				thumbnail.gameObject.SetActive(false);
			}

			isLoadTex = true;
		}
	}

	/// <summary>
	/// Called when a thumbnail texture has loaded; it hides that thumbnail's Loading child.
	/// </summary>
	public void OnFinishedLoadTex(UITexture tex_)
	{
		Extensions.SafeFind(tex_.transform,
		                    "Loading").gameObject.SetActive(false);

	}

	/// <summary>
	/// Replaces each back placeholder with a blank texture and sets isLoadTex, so a later LoadTex
	/// call loads nothing.
	/// </summary>
	public void HideTex()
	{
		for (int i = 0; i < 3; i++)
		{
			Transform back;
			
			back =  Extensions.SafeFind(this.transform,
			                                 "ThumbnailBack_" + i.ToString());

			UITexture tex = back.GetSafeComponent<UITexture>();
			
			tex.mainTexture = Resources.Load("ARPG/Menu/card_blank_transparency") as Texture;
		}

		isLoadTex = true;
	}
}
