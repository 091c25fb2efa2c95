/*
 * Shows an ad banner through the Noah plugin at a position derived from a nine-way pivot plus an
 * offset. enableBanner switches polling on. Each updateBanner call then shows the banner once the
 * handler reports a DONE connection and the banner flag is set. On an orientation change it closes
 * the banner, so the next call shows it again at the recomputed position. isClickBanner hit-tests
 * the first touch against that rectangle.
 */
using UnityEngine;
using NoahUnity;

/// <summary>
/// バナー表示管理クラス.
/// </summary>
public class NoahBannerUtility
{
	/// <summary>
	/// ピボット位置.
	/// </summary>
	public enum PivotAlignment
	{
		TopLeft = 0,
		TopCenter = 1,
		TopRight = 2,

		CenterLeft = 3,
		Center = 4,
		CenterRight = 5,

		BottomLeft = 6,
		BottomCenter = 7,
		BottomRight = 8,
	}

	/// <summary>
	/// バナー位置表示.
	/// </summary>
	public PivotAlignment Pivot {
		get { return mPivot; }
		set {
			if (mPivot != value) {
				mPivot = value;
			}
		}
	}

	/// <summary>
	/// バナー位置のオフセット値.
	/// </summary>
	public Vector2 OffsetPos {
		get { return mOffsetPos; }
		set {
			if (mOffsetPos != value) {
				mOffsetPos = value;
			}
		}
	}

	/// <summary>
	/// 表示バナー広告サイズ.
	/// </summary>
	public Noah.BannerSize BannerType {
		get { return mBannerType; }
		set {
			if (mBannerType != value) {
				mBannerType = value;
			}
		}
	}

	/// <summary>
	/// バナー表示効果.
	/// </summary>
	public Noah.BannerEffect BannerEffect {
		get { return mBannerEffect; }
		set {
			if (mBannerEffect != value) {
				mBannerEffect = value;
			}
		}
	}
	protected Noah.BannerEffect mBannerEffect;

	/// <summary>
	/// ピボット位置.
	/// </summary>
	protected PivotAlignment mPivot = PivotAlignment.BottomCenter;

	/// <summary>
	/// ピボット位置.
	/// </summary>
	protected Vector2 mPivotPos = Vector2.zero;

	/// <summary>
	/// オフセット位置.
	/// </summary>
	protected Vector2 mOffsetPos = Vector2.zero;

	/// <summary>
	/// 表示バナー広告サイズ.
	/// </summary>
	protected Noah.BannerSize mBannerType = Noah.BannerSize.ADV1_BANNER;

	/// <summary>
	/// Set by enableBanner and cleared by disableBanner; while it is false, updateBanner does
	/// nothing.
	/// </summary>
	private bool mUpdateBanner;
	private bool mShowBanner;
	private ScreenOrientation mPrevOrientation;

	/// <summary>
	/// バナー表示判定を取得.
	/// </summary>
	public bool isShowBanner()
	{
		// Returns false until updateBanner has shown the banner; after that, a NO_AD state still
		// counts as shown.
		if (mShowBanner == false){
			return false;
		}
		
		if (GaiaNoahHandler.instance.mBannerState == Noah.ResultState.DONE || 
		    GaiaNoahHandler.instance.mBannerState == Noah.ResultState.NO_AD) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// バナーがタップされたかを判定する.
	/// </summary>
	public bool isClickBanner()
	{
		if (isShowBanner() == false) {
			return false;
		}
		
		// With no touch the point stays at (-1, -1), which after the flip below lies one pixel
		// past the bottom edge.
		Vector2 pos = new Vector2(-1, -1);
		if (Input.touchCount > 0) {
			pos = Input.touches[0].position;
		}
		// Touch y counts up from the bottom of the screen while the pivot y counts down from the
		// top, so it is flipped: on a 1136-pixel-high screen, a touch at y 1100 becomes 36.
		pos.y = Screen.height - pos.y;
		
		float posX = mPivotPos.x + mOffsetPos.x;
		float posY = mPivotPos.y + mOffsetPos.y;
		Vector2 size = Noah.Instance.GetBannerSize(mBannerType);
		
		if (posX <= pos.x && pos.x <= posX + size.x &&
		    posY <= pos.y && pos.y <= posY + size.y) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 更新処理を行う.
	/// </summary>
	public void updateBanner()
	{
		if (!mUpdateBanner) {
			return;
		}
		
		if (!mShowBanner) {
			if (GaiaNoahHandler.instance.mConnectResult == Noah.ResultState.DONE && Noah.Instance.GetBannerFlag()) {
				
				// 表示できるか判定
				checkBannerType();
				
				// ピボット位置更新
				updatePivot();
				
				// バナー表示
				float posX = mPivotPos.x + mOffsetPos.x;
				float posY = mPivotPos.y + mOffsetPos.y;
				Noah.Instance.ShowBannerView(mBannerType, posX, posY);
				Noah.Instance.SetBannerEffect(mBannerEffect);
				mShowBanner = true;
			}
			
		} else {
			
			if (mPrevOrientation != Screen.orientation) {
				mPrevOrientation = Screen.orientation;
				
				// Clearing mShowBanner lets the next updateBanner call recompute the pivot and
				// show the banner for the new orientation.
				mShowBanner = false;
				Noah.Instance.CloseBanner();
			}
		}
	}

	/// <summary>
	/// ピボット位置を更新.
	/// </summary>
	private void updatePivot()
	{
		// With the default BottomCenter, a 640-wide screen and a 320 by 50 banner, this gives x =
		// (640 - 320) / 2 = 160 and y = Screen.height - 50.
		Vector2 pos = Vector2.zero;
		Vector2 size = Noah.Instance.GetBannerSize(mBannerType);
		
		// 左寄せ
		if (mPivot == PivotAlignment.TopLeft || mPivot == PivotAlignment.CenterLeft || 
		    mPivot == PivotAlignment.BottomLeft) {
			
			pos.x = 0.0f;
			
			// 右寄せ
		} else if (mPivot == PivotAlignment.TopRight || mPivot == PivotAlignment.CenterRight || 
		           mPivot == PivotAlignment.BottomRight) {
			
			pos.x = Screen.width - size.x;
			
			// 中央寄せ
		} else {
			pos.x = (Screen.width - size.x) / 2;
		}
		
		// 上寄せ
		if (mPivot == PivotAlignment.TopLeft || mPivot == PivotAlignment.TopCenter || 
		    mPivot == PivotAlignment.TopRight) {
			
			pos.y = 0.0f;
			
			// 下寄せ
		} else if (mPivot == PivotAlignment.BottomLeft || mPivot == PivotAlignment.BottomCenter || 
		           mPivot == PivotAlignment.BottomRight) {

			pos.y = Screen.height - size.y;
			
			// 中央寄せ
		} else {
			pos.y = (Screen.height - size.y) / 2;
		}
		
		mPivotPos = pos;
	}

	/// <summary>
	/// プロジェクトで指定したバナー広告サイズで表示できるか判定.
	/// </summary>
	private void checkBannerType()
	{
		Noah.BannerSize type = mBannerType;
		
		mBannerType = type;
	}

	/// <summary>
	/// バナー更新処理を行うように設定
	/// </summary>
	public void enableBanner()
	{
		// The orientation is recorded here, so a rotation is detected only relative to when
		// updates began.
		mPrevOrientation = Screen.orientation;
		mUpdateBanner = true;
	}

	/// <summary>
	/// バナー更新処理を行わないように設定
	/// </summary>
	public void disableBanner()
	{
		// After this, enableBanner must be called before the banner can show again.
		Noah.Instance.CloseBanner();
		
		mShowBanner = false;
		mUpdateBanner = false;
	}
}
