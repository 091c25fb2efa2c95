/*
 * Plays the result-screen gauge animation: callers pass before and after values through SetTension
 * and SetHeart, then call StartAnim. Update waits 0.5 seconds, then moves tension from before to
 * after over 0.8 seconds. It shows the count of full tension units and the remainder as the gauge
 * fill, and plays effects whenever the count changes. The heart gauge starts once tension time
 * passes 1.5 seconds and plays its effect on each level change. OnEnable resets both animation
 * times, so enabling the object after SetTension or SetHeart undoes their skip setting.
 */
using UnityEngine;

/// <summary>
/// ストーリー結果画面演出
/// </summary>
public class StoryResultFrame : MonoBehaviour
{
	//バデレ
	public GageUVAction TensionGauge;
	public UILabel TensionCountNum;
	public GameObject TensionMax;
	public GameObject TensionEffect;
	public GameObject TensionGaugeEffect;
	public UITweener[] TensionTweeners;
	private float TensionAnimTime = 0;
	/// <summary>
	/// Defaults; SetTension replaces both from the user system master data.
	/// </summary>
	private int maxTension = 500;
	private int usedTension = 100;

	private int tension_before = 0;
	private int tension_after = 0;
	private int tension_count = 0;

	//ハートゲージ
	public HeartGageCtrl HeartCtrl;
	public GameObject HeartEffect;
	public UITweener[] HeartTweeners;
	private float HeartAnimTime = 0;

	private int heart_before = 0;
	private int heart_after = 0;
	private int heart_lv = 0;


	//現在値をセット
	public void SetTension(int _before, int _after)
	{
		this.tension_before = _before;
		this.tension_after = _after;

		if (tension_before == tension_after)
		{
			//演出を飛ばす
			TensionAnimTime = 1.0f;
		}
		else
		{
			//値が変わるので、アニメ初期化
			TensionAnimTime = 0.0f;
		}

		// mst取得
		int baseTimestamp = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int userSystemMasterId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		// tension_used from this master must be non-zero, since every count and fill divides by
		// it.
		MasterData.UserDataSystem userSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(baseTimestamp, userSystemMasterId);

		// テンション取得
		maxTension = userSystem.tension_limit;
		usedTension = userSystem.tension_used;

		// Example: before 250 with used 100 gives count 2 and a gauge fill of 0.5.
		tension_count = tension_before / usedTension;
		TensionCountNum.text = tension_count.ToString();

		TensionGauge.Set((tension_before % usedTension) * (1.0f / usedTension));

		// The max marker reflects the before value only; Update may switch it on later.
		if (tension_before < maxTension)
		{
			TensionMax.SetActive(false);
		}
		else
		{
			TensionMax.SetActive(true);
		}
	}

	public void SetHeart(int _before, int _after)
	{
		this.heart_before = _before;
		this.heart_after = _after;

		if (heart_before == heart_after)
		{
			//演出を飛ばす
			HeartAnimTime = 1.0f;
		}
		else
		{
			//値が変わるので、アニメ初期化
			HeartAnimTime = 0.0f;
		}

		HeartCtrl.Set(heart_before);
		// Remembered so Update can detect a level change as the gauge moves.
		heart_lv = HeartCtrl.Level;
	}

	//アニメーション開始
	float StartWaitTimer = 0;
	bool m_bStartAnim = false;

	public void StartAnim()
	{
		StartWaitTimer = 0.5f;
		m_bStartAnim = true;
	}

	//初期化
	private void OnEnable()
	{
		TensionEffect.SetActive(false);
		if (this.HeartEffect != null) HeartEffect.SetActive(false);

		TensionAnimTime = 0.0f;
		HeartAnimTime = 0.0f;

		//少し待ってからアニメーション開始させたい
		StartWaitTimer = 0.5f;
	}
	
	void Update()
	{
		//アニメーション開始
		if (m_bStartAnim)
		{
			StartWaitTimer -= Time.deltaTime;

			if (StartWaitTimer < 0)
			{
				TensionAnimTime += Time.deltaTime;

				// The factor 1.25 reaches 1 at 0.8 seconds. Example: before 250, after 450, time
				// 0.4 gives 350, so the count rises from 2 to 3 and the effect plays.
				float after = Mathf.Lerp(this.tension_before, this.tension_after, Mathf.Clamp01(TensionAnimTime * 1.25f));

				int TensionCount = (int)after / usedTension;

				if (TensionCount != tension_count)
				{
					//カウントが増えたらエフェクト再生
					TensionEffect.SetActive(true);
					TensionGaugeEffect.SetActive(true);

					foreach (UITweener tw in this.TensionTweeners)
					{
						tw.ResetToBeginning();
						tw.PlayForward();
					}

					tension_count = TensionCount;

					// Max is checked only on a count change, so reaching max without crossing a
					// unit boundary leaves the marker as it was.
					if (after >= maxTension)
					{
						TensionMax.SetActive(true);
					}
				}

				TensionCountNum.text = tension_count.ToString();

				TensionGauge.Set((after % usedTension) * (1.0f / usedTension));

				if (HeartCtrl != null)
				{
					// Heart starts once tension time passes 1.5 seconds, 0.7 seconds after the
					// tension value has reached its end.
					if (TensionAnimTime > 1.5f)
					{
						HeartAnimTime += Time.deltaTime;
					}

					// Truncated to int because the heart control takes whole values.
					int _after = (int)Mathf.Lerp(this.heart_before, this.heart_after, Mathf.Clamp01(HeartAnimTime * 1.25f));

					HeartCtrl.Set(_after);
					int _heart_lv = HeartCtrl.Level;

					//レベルアップしたらエフェクト再生
					if (heart_lv != _heart_lv)
					{
						HeartEffect.SetActive(true);

						foreach (UITweener tw in this.HeartTweeners)
						{
							tw.ResetToBeginning();
							tw.PlayForward();
						}

						heart_lv = _heart_lv;
					}

					//こっちのゲージが終わればバデレ終わり
					if (HeartAnimTime > 1.5f)
					{
						m_bStartAnim = false;
					}
				}
				else
				{
					//バデレのゲージが終わればバデレ終わり
					if (TensionAnimTime > 1.5f)
					{
						m_bStartAnim = false;
					}
				}
			}
		}
	}
}
