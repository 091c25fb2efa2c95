/*
 * Runs a fixed pool of ten tap-result effects for the rhythm game. ResuestEffect takes the next
 * pool slot in turn, fills in its result text, love-level digits and skill icons, picks a particle
 * variant, plays the tap sound effect and returns that particle. Update hides each effect once its
 * text animation has finished. m_panelAssignEffect links each panel to the effect it last used, so
 * a new tap on the same panel hides the earlier one. Awake must run first, because it finds the
 * sound controller, the reference data and the ten child effects by name.
 */
namespace Rhythm
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// リズム結果コントローラ.
	/// </summary>
	public class RhythmHitResultContoller : MonoBehaviour
	{
		/// <summary>
		/// プレゼント座標
		/// </summary>
		static readonly Vector3[] PresentPos = new []
		{
			new Vector3(-5.5f, 5.3f, 0.0f),
			new Vector3(-4.5f, 5.3f, 0.0f),
			new Vector3(-3.5f, 5.3f, 0.0f),
			new Vector3(-2.5f, 5.3f, 0.0f),
			new Vector3(-1.5f, 5.3f, 0.0f)
		};

		/// <summary>
		/// UI座標
		/// </summary>
		static readonly Vector3 ScorePos = new Vector3(-8.1f, 5.8f, 0.0f);

		/// <summary>
		/// UI座標
		/// </summary>
		static readonly Vector3 ComboPos = new Vector3(-7.0f, 5.5f, 0.0f);

		/// <summary>
		/// UI座標
		/// </summary>
		static readonly Vector3 LifePos = new Vector3(-11.7f, 5.0f, 0.0f);

		/// <summary>
		/// 各ラインの色
		/// </summary>
		static readonly Color[] RandomColorTable = new Color[]
		{
			new Color32(236,85,151,255),
			new Color32(0,30,253,255),
			new Color32(112,48,160,255),
			new Color32(253,0,102,255),
			new Color32(253,102,0,255),
			new Color32(253,253,0,255),
			new Color32(36,255,0,255),
		};

		/// <summary>
		/// 猶予時間
		/// </summary>
		float m_hideTime = 0.5f;
		
		/// <summary>
		/// Found by object name in Awake; plays the tap sound effect for every request, including
		/// calibration taps.
		/// </summary>
		RhythmSoundController m_soundCtrl;
		
		/// <summary>
		/// Supplies the result-text sprites and the digit sprites used for the love level.
		/// </summary>
		RhythmReferenceData m_reference;
		
		// エフェクトテーブル
		TapEffect[] m_tapEffect = new TapEffect[10];

		// エフェクトテーブル(パネル単位の紐付け)
		TapEffect[] m_panelAssignEffect = new TapEffect[10];
		
		// チュートリアルのフラグ
		public bool m_tutorialFlag = false;

		// キャリブーレーションフラグ
		public bool m_calibrationFlag = false;

		/// <summary>
		/// Index of the next pool slot to hand out. It goes up once per effect and wraps from 9
		/// back to 0, so the oldest effect is reused even if it is still playing.
		/// </summary>
		int m_useCount = 0;
		
		/// <summary>
		/// Real time of the last effect request. Zero means no line-colour fade is running.
		/// </summary>
		float m_lineColorActiveTime = 0.0f;
		
		/// <summary>
		/// Used only in test mode. It sets how many skill sprites are shown (testCount + 1) and
		/// cycles through 0 to 4.
		/// </summary>
		private int testCount = 0;
		private int colorOffset = 0;
		
		/// <summary>
		/// 猶予時間
		/// </summary>
		public float hideTime
		{
			// Write-only; nothing in this class reads the value back.
			set
			{
				this.m_hideTime = value;
			}
		}
		
		/// <summary>
		/// 初期化処理
		/// </summary>
		void Awake()
		{
			// Both objects are looked up by name, so they must exist in the scene before this
			// component wakes.
			this.m_reference = GameObject.Find("RhythmController").transform.GetComponent<RhythmReferenceData>();
			this.m_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();

			// パーティクルのセットアップ
			for(int i=0; i<this.m_tapEffect.Length; i++)
			{
				// Each slot is bound to the child named "tap0" to "tap9". The quality option is
				// read once here, so changing it later has no effect until the pool is rebuilt.
				this.m_tapEffect[i] = new TapEffect(
						i,
						this.transform.FindChild("tap" + i),
						Singleton<OptionMenuData>.GetInstance().typeRhythmQuality
				);
				
				// Slots start hidden; Update skips inactive effects and only hides ones that have
				// finished.
				this.m_tapEffect[i].m_gameObject.SetActive(false);
			}
		}
		
		enum PositionType
		{
			LIFE = 0,
			SCORE,
			COMBO,
		}
		

		/// <summary>
		/// エフェクト使用時のポジションセットアップ
		/// </summary>
		/// <param name="tp">ターゲット</param>
		/// <param name="type">タイプ</param>
		static void SetupTweenMove(ref TweenPosition tp, PositionType type)
		{
			// Restarts the tween from its beginning before moving it, so any earlier run does not
			// carry over.
			tp.gameObject.SetActive(true);
			tp.ResetToBeginning();
			tp.enabled = true;
			
			switch(type)
			{
				case PositionType.LIFE:
					tp.transform.position = LifePos;
					break;
				case PositionType.SCORE:
					tp.transform.position = ScorePos;
					break;
				case PositionType.COMBO:
					tp.transform.position = ComboPos;
					break;
			}

			// The object is placed at the world anchor and that point is read back as a local
			// position. The object is then put at the local origin, so the tween moves it from its
			// parent's origin to the anchor, drawn at z = -5.
			Vector3 localpos = tp.transform.localPosition;
			tp.transform.localPosition = new Vector3(0,0,0);
			tp.to = localpos;
			tp.to.z = -5.0f;
		}


		/// <summary>
		/// エフェクト使用時のポジションセットアップ
		/// </summary>
		/// <param name="enable">有効or無効</param>
		/// <param name="target">ターゲット</param>
		static void SetupPresentMove(bool enable, TapEffect target, int index)
		{
			// Indexes 0 to 3 use the first present slot and index 4 uses the second. Index -1 also
			// selects the first slot, which is harmless because nothing is done when enable is
			// false.
			var tw = target.m_presentTween[(index < 4 ? 0 : 1)];
			var pt = target.m_presentParticle[(index < 4 ? 0 : 1)];

			// When disabled, nothing is changed; SetVisibleEffect has already hidden both present
			// tweens before this is called.
			if (enable)
			{
				pt.gameObject.SetActive(true);
				pt.Play(false);

				tw.ResetToBeginning();
				tw.enabled = true;
				tw.transform.position = PresentPos[index];
				var localpos = tw.transform.localPosition;
				tw.transform.localPosition = new Vector3(0,0,0);
				tw.to = localpos;
				tw.to.z = -5.0f;
			}
		}


		/// <summary>
		/// 更新
		/// </summary>
		void Update()
		{
			// タッチエフェクトの削除
			foreach(var ef in m_tapEffect)
			{
				// An effect is hidden only when it is active, its text animation has stopped, and
				// no tutorial is running.
				if(ef.m_gameObject.activeSelf == false)
					continue;

				if(ef.m_textAnime.isPlaying)
					continue;
				
				// In a tutorial, finished effects stay on screen.
				if(m_tutorialFlag)
					continue;

				ef.m_gameObject.SetActive(false);
				// Clears the panel link so the next tap on that panel does not try to hide this
				// slot again.
				this.m_panelAssignEffect[ef.m_panelIndex] = null;
			}

			// ラインエフェクトの色変更アニメーション
			if(this.m_lineColorActiveTime != 0)
			{
				// 終了判定
				if(this.m_lineColorActiveTime + 0.2f + 0.2f < Time.realtimeSinceStartup)
				{
					// More than 0.4 s after the last request, the fade ends and the timer is
					// reset.
					this.m_lineColorActiveTime = 0;
				}
				else if(this.m_lineColorActiveTime + 0.2f < Time.realtimeSinceStartup)
				{
					// Between 0.2 s and 0.4 s, the colour blends from the first table colour
					// toward black. For example, 0.3 s after the request gives per = 0.1 / 0.2 =
					// 0.5, which is halfway.
					float flashingTime = Time.realtimeSinceStartup - this.m_lineColorActiveTime - 0.2f;
					float per = flashingTime / 0.2f;
					Color c = RandomColorTable[0] + (Color.black - RandomColorTable[0]) * per;
				}
			}
		}
		
		/// <summary>
		/// エフェクト要求.
		/// </summary>
		/// <param name="panelIndex">Panel index.</param>
		/// <param name="pos">World position.</param>
		/// <param name="noteResult">Note result.</param>
		/// <param name="hasSkill">Skills.</param>
		/// <param name="isMcMode">If set to <c>true</c> is mc mode.</param>
		/// <param name="putHitTriggerResult">Hit result.</param>
		public EffectWrapper ResuestEffect(
				int panelIndex,
				Vector3 pos
				,
				MusicalData.NoteResult noteResult
				,
				List<RhythmSkillController.SkillData> hasSkill
				,
				bool isMcMode
				,
				ref RhythmGameData.PutHitTriggerResult putHitTriggerResult
			)
		{
			// In calibration, any result other than BOO plays the BRAVO sound effect. No visual
			// effect is shown and null is returned.
			if(this.m_calibrationFlag == true)
			{
				if(noteResult != MusicalData.NoteResult.BOO)
				{
					this.m_soundCtrl.RequestTapSE(RhythmPanelController.ResultState2SeName(MusicalData.NoteResult.BRAVO, false));
				}
				return null;
			}

			// The slot is taken whether or not its previous effect has finished.
			TapEffect	tapEffect = this.m_tapEffect[this.m_useCount];
			
			// もしすでに使われてる場合、それを消す
			if(m_panelAssignEffect[panelIndex] != null && m_panelAssignEffect[panelIndex].m_gameObject.activeSelf)
			{
				// Keeps at most one visible effect per panel. panelIndex must be below 10 to fit
				// the link table.
				m_panelAssignEffect[panelIndex].m_gameObject.SetActive(false);
			}

			// エフェクトを表示する
			tapEffect.m_gameObject.SetActive(true);
			
			// テキストを設定する
			tapEffect.m_text.sprite = this.m_reference.GetTapResultEffect(noteResult);

			// スキルイラストを非表示
			foreach(var eff in tapEffect.m_skillSprite)
			{
				eff.gameObject.SetActive(false);
			}

			{
				// The love level is shown only when the ALWAYS_LOVE option is on, the result is
				// not BOO, and the value is at least 1. isLoveEffect tells the caller whether it
				// was shown.
				int panelLove  = putHitTriggerResult.panelRatioPoint;

				if(Singleton<OptionMenuData>.GetInstance().swRhythmEffect[(int)OptionMenuData.RhythmEffect.ALWAYS_LOVE] != true)
				{
					tapEffect.m_loveLvBase.SetActive(false);
					putHitTriggerResult.isLoveEffect = false;
				}
				else if( noteResult == MusicalData.NoteResult.BOO )
				{
					// BOO では、Love を加算しないので Love が見えないようにする
					tapEffect.m_loveLvBase.SetActive(false );
					putHitTriggerResult.isLoveEffect = false;
				}
				else if( panelLove >= 100 )
				{
					// Three digits, most significant first: 123 shows 1, 2, 3. Values of 1000 or
					// more show only their last three digits, so 1234 shows 2, 3, 4.
					tapEffect.m_loveLvNum[0].sprite = this.m_reference.m_spriteLoveNum[ (panelLove / 100) % 10 ];
					tapEffect.m_loveLvNum[1].sprite = this.m_reference.m_spriteLoveNum[ (panelLove / 10) % 10 ];
					tapEffect.m_loveLvNum[2].sprite = this.m_reference.m_spriteLoveNum[ (panelLove     ) % 10 ];
					tapEffect.m_loveLvBase.SetActive(true);
					tapEffect.m_loveLvNum[0].gameObject.SetActive( true );
					tapEffect.m_loveLvNum[1].gameObject.SetActive( true );
					tapEffect.m_loveLvNum[2].gameObject.SetActive( true );
					putHitTriggerResult.isLoveEffect = true;
				}
				else if( panelLove >= 10 )
				{
					// Two digits: 45 shows 4 and 5, and the third digit is hidden.
					tapEffect.m_loveLvNum[0].sprite = this.m_reference.m_spriteLoveNum[ (panelLove / 10) % 10 ];
					tapEffect.m_loveLvNum[1].sprite = this.m_reference.m_spriteLoveNum[ (panelLove     ) % 10 ];
					tapEffect.m_loveLvBase.SetActive(true);
					tapEffect.m_loveLvNum[0].gameObject.SetActive( true );
					tapEffect.m_loveLvNum[1].gameObject.SetActive( true );
					tapEffect.m_loveLvNum[2].gameObject.SetActive( false );
					putHitTriggerResult.isLoveEffect = true;
				}
				else if( panelLove >= 1 )
				{
					tapEffect.m_loveLvNum[0].sprite = this.m_reference.m_spriteLoveNum[ (panelLove     ) % 10 ];
					tapEffect.m_loveLvBase.SetActive(true);
					tapEffect.m_loveLvNum[0].gameObject.SetActive( true );
					tapEffect.m_loveLvNum[1].gameObject.SetActive( false );
					tapEffect.m_loveLvNum[2].gameObject.SetActive( false );
					putHitTriggerResult.isLoveEffect = true;
				}
				else
				{
					// Zero or a negative value hides the love display.
					tapEffect.m_loveLvBase.SetActive(false);
					putHitTriggerResult.isLoveEffect = false;
				}
			}

			bool enableSkillSprite = false;

			// 座標を変えて描画
			tapEffect.m_gameObject.transform.position = pos;

			{
				// スキルスプライトの設定
				foreach(var subj in hasSkill)
				{
					// Skills that are inactive or flagged to switch off add no icon.
					if(subj.isActive == false)
						continue;

					if(subj.m_reserveOffFlag == true)
						continue;
					
					enableSkillSprite = true;

					// Normal play maps each skill effect type to one of five icon positions. Two
					// types can share an icon.
					if(Singleton<RhythmTestData>.GetInstance().isEnable == false)
					{
						switch(subj.m_effectType)
						{
							case SkillEffectType.SET_01:
							case SkillEffectType.SET_11:
								tapEffect.m_skillSprite[0].gameObject.SetActive(true);
								break;

							case SkillEffectType.SET_02:
							case SkillEffectType.SET_10:
								tapEffect.m_skillSprite[1].gameObject.SetActive(true);
								break;
					
							case SkillEffectType.SET_06:
								tapEffect.m_skillSprite[2].gameObject.SetActive(true);
								break;
					
							case SkillEffectType.SET_03:
							case SkillEffectType.SET_07:
								tapEffect.m_skillSprite[3].gameObject.SetActive(true);
								break;
					
							case SkillEffectType.SET_08:
								// This icon appears only when the hit also triggered the combo
								// effect.
								if(putHitTriggerResult.isComboEffect)
									tapEffect.m_skillSprite[4].gameObject.SetActive(true);
								break;
						}
					}
					else
					{
						// Test mode ignores the skill type. For each active skill it shows sprites
						// 0 to testCount, then advances testCount.
						for(int i=0; i<=this.testCount; i++)
						{
							tapEffect.m_skillSprite[i].gameObject.SetActive(true);
						}
						this.testCount = (this.testCount + 1) % 5;
					}
				}
			}

			// Hides all three particle variants and both present tweens, so only the variant
			// chosen below is shown.
			tapEffect.SetVisibleEffect(false);

			if (enableSkillSprite)
			{
				// Lines up the visible skill icons again after some were switched on.
				tapEffect.m_grid.repositionNow = true;
			}
			
			bool isPresent = false;

			// 表示するエフェクトを決める
			if (putHitTriggerResult.getComboPresentIndex >= 0 ||
			    putHitTriggerResult.getMcPresent)
			{
				// A combo present or an MC present takes priority over the MC and normal variants.
				tapEffect.m_currentParticle = tapEffect.m_particleSystem[2];

				// The combo present uses its own index (0 to 3) as the screen slot; the MC present
				// always uses slot 4.
				SetupPresentMove(putHitTriggerResult.getComboPresentIndex >= 0, tapEffect, putHitTriggerResult.getComboPresentIndex);
				SetupPresentMove(putHitTriggerResult.getMcPresent, tapEffect, 4);
				
				isPresent = true;
			}
			else if (isMcMode)
			{
				// MC mode without a present uses the second variant; otherwise the first is used.
				tapEffect.m_currentParticle = tapEffect.m_particleSystem[1];
			}
			else
			{
				tapEffect.m_currentParticle = tapEffect.m_particleSystem[0];
			}

			tapEffect.m_currentParticle.gameObject.SetActive(true);
			tapEffect.m_currentParticle.Play(false);

			// アニメーション再生
			tapEffect.m_textAnime.Play();
			// Stamped with scene time. The fade uses real time instead, so it is not affected by
			// time scaling.
			tapEffect.activeTime = Time.time;
			
			// Links the panel to this slot and records the panel on the effect, so Update can
			// clear the link later.
			m_panelAssignEffect[panelIndex] = tapEffect;
			m_panelAssignEffect[panelIndex].m_panelIndex = panelIndex;
			
			// Wraps the pool index so the ten slots are reused in order.
			this.m_useCount ++;
			if(this.m_useCount >= this.m_tapEffect.Length)
			{
				this.m_useCount = 0;
			}  

			Color c = RandomColorTable[0];

			// Starts the 0.4 s line-colour timing that Update checks.
			this.m_lineColorActiveTime = Time.realtimeSinceStartup;
			
			// isPresent lets the sound-effect name differ when a present was awarded.
			this.m_soundCtrl.RequestTapSE(RhythmPanelController.ResultState2SeName(noteResult, isPresent));


			// Returns the variant chosen above, so the caller can control the particle that is
			// playing.
			return tapEffect.m_currentParticle;
		}

		/// <summary>
		/// Holds the component references for one pooled effect. They are resolved once by child
		/// path from the effect's root transform.
		/// </summary>
		class TapEffect
		{
			public TapEffect(int idx, Transform tr, OptionMenuData.RhythmQuality quality)
			{
				this.m_effectIndex = idx;
				this.m_gameObject = tr.gameObject;

				// 画質に合わせてエフェクト切り替え
				if(quality == OptionMenuData.RhythmQuality.HIGH)
				{
					// High quality uses three separate particle objects. Otherwise all three slots
					// point to the same TapLow object, so every variant looks the same.
					this.m_particleSystem[0] = tr.FindChild("Particle System"    ).gameObject.GetComponent<ParticleWrapper>();
					this.m_particleSystem[1] = tr.FindChild("Particle System MC" ).gameObject.GetComponent<ParticleWrapper>();
					this.m_particleSystem[2] = tr.FindChild("Particle System Present").gameObject.GetComponent<ParticleWrapper>();
				}
				else
				{
					this.m_particleSystem[0] = tr.FindChild("TapLow"          ).gameObject.GetComponent<TweenAnimeWrapper>();
					this.m_particleSystem[1] = tr.FindChild("TapLow"          ).gameObject.GetComponent<TweenAnimeWrapper>();
					this.m_particleSystem[2] = tr.FindChild("TapLow"          ).gameObject.GetComponent<TweenAnimeWrapper>();
				}

				// Both present particles are looked for under the third variant, which is the
				// shared TapLow object at low quality.
				this.m_presentParticle[0] = m_particleSystem[2].transform.FindChild("Present").GetComponent<ParticleWrapper>();
				this.m_presentParticle[1] = m_particleSystem[2].transform.FindChild("Present2").GetComponent<ParticleWrapper>();

				this.m_presentTween[0] = m_presentParticle[0].GetComponent<TweenPosition>();
				this.m_presentTween[1] = m_presentParticle[1].GetComponent<TweenPosition>();
					
				// The paths below must match the prefab layout; a missing child will make this
				// constructor fail.
				this.m_text = tr.FindChild("text/TextSprite/ResultText").GetComponent<SpriteRenderer>();
				this.m_textAnime = tr.FindChild("text").GetComponent<Animation>();
				this.m_grid = tr.FindChild("text/TextSprite/SkillSprites").GetComponent<UIGrid>();
				this.m_loveLvBase = tr.FindChild("text/TextSprite/LoveLv").gameObject;

				for(int i=0; i<this.m_skillSprite.Length; i++)
				{
					// Five skill icons, "Sprite0" to "Sprite4", in the order used by the
					// skill-type mapping.
					this.m_skillSprite[i] = tr.FindChild("text/TextSprite/SkillSprites/Sprite" + i).GetComponent<TweenPosition>();
				}

				for(int i=0; i<this.m_loveLvNum.Length; i++)
				{
					// Three digit renderers; Num0 shows the most significant digit that is
					// displayed.
					this.m_loveLvNum[i] = this.m_loveLvBase.transform.FindChild("Base/Option/Num" + i).GetComponent<SpriteRenderer>();
				}
			}
			
			public int m_effectIndex;
			
			/// <summary>
			/// The panel this slot was last linked to. Update uses it to clear that panel's entry.
			/// </summary>
			public int m_panelIndex;
			
			public GameObject m_gameObject;
			
			public EffectWrapper m_currentParticle;
			
			public SpriteRenderer m_text;
			
			public Animation m_textAnime;
			
			/// <summary>
			/// Set each time the effect is played; this class does not read it.
			/// </summary>
			public float activeTime;
			
			public UIGrid m_grid;
			
			/// <summary>
			/// Slot 0 is normal, slot 1 is MC and slot 2 is present.
			/// </summary>
			public EffectWrapper[] m_particleSystem = new EffectWrapper[3];

			public TweenPosition[] m_skillSprite = new TweenPosition[5];

			public GameObject m_loveLvBase;
			
			public SpriteRenderer[] m_loveLvNum = new SpriteRenderer[3];

			public ParticleWrapper[] m_presentParticle  = new ParticleWrapper[2];
			public TweenPosition[]   m_presentTween     = new TweenPosition[2];

			/// <summary>
			/// Switches all particle variants on or off together. The present tweens are switched
			/// off when hiding, but are not switched on when showing.
			/// </summary>
			public void SetVisibleEffect(bool v)
			{
				foreach(var es in this.m_particleSystem)
				{
					es.gameObject.SetActive(v);
				}
				if (!v)
				{
					this.m_presentTween[0].gameObject.SetActive(false);
					this.m_presentTween[1].gameObject.SetActive(false);
				}
			}
		}
	}
}
