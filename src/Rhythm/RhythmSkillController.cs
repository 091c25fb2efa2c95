/*
 * Tracks card skills during a rhythm game and decides when each one activates. Init builds one
 * SkillData per card slot, plus an optional tension bonus skill. UpdateActiveSkillFirst expires
 * running skills, drops partial progress and checks time, life, mode and segment conditions.
 * UpdateActiveSkillTapAfter checks conditions on each judged note. Both send each met proc term to
 * LotteryActiveSkill, which counts met terms on the SkillData and rolls the lottery once all are
 * met. Partial counts last only until the next UpdateActiveSkillFirst, so all of a skill's terms
 * must be met between two of those calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	public class RhythmSkillController
	{
		/// <summary>
		/// Runtime state for one skill: its effect, the proc terms that must all be met, the
		/// activation chance, the remaining uses and the counters that the update methods read and
		/// reset.
		/// </summary>
		public class SkillData
		{
			public SkillEffectType m_effectType;

			public int m_effectValue;

			public SkillContinueTerms m_continue;

			public int m_lotteryValue;

			/// <summary>
			/// Percentage scale that lotteryValue applies to m_lotteryValue; 100 leaves the chance
			/// unchanged.
			/// </summary>
			public int m_lotteryModValue = 100;

			/// <summary>
			/// Remaining activations. At 0, both update loops skip the skill; -1 never reaches 0 by
			/// decrement, so the skill stays eligible.
			/// </summary>
			public int m_activeLimit;

			public bool m_isReserve;

			/// <summary>
			/// Number of proc terms met since the last reset; reaching m_proc.Count means the skill
			/// is active.
			/// </summary>
			public int isActiveCount;

			public bool isActiveTrigger;

			public long m_startTime;

			public int m_useCount;

			public bool m_useByTurn;

			/// <summary>
			/// Run length for the consecutive-result procs, shared by all of this skill's terms.
			/// </summary>
			public int m_continuityCount;

			public bool m_reserveOffFlag;

			public List<int> m_panelIndex = new List<int>();

			public List<SkillProcTerms> m_proc = new List<SkillProcTerms>();

			/// <summary>
			/// Reads true once every term is met; with an empty m_proc it reads true even at count
			/// 0. Setting true pins the count at m_proc.Count, and setting false zeroes it.
			/// </summary>
			public bool isActive
			{
				get
				{
					return this.isActiveCount >= this.m_proc.Count;
				}
				set
				{
					this.isActiveCount = ((!value) ? 0 : this.m_proc.Count);
				}
			}

			/// <summary>
			/// Chance in percent, scaled and capped with integer math: 40 * 150 / 100 = 60, while
			/// 80 * 150 / 100 = 120 is capped to 100.
			/// </summary>
			public int lotteryValue
			{
				get
				{
					return Mathf.Min(new int[]
					{
						this.m_lotteryValue * this.m_lotteryModValue / 100,
						100
					});
				}
			}

			public SkillData()
			{
			}

			/// <summary>
			/// Builds runtime data from a server skill. An SPT_001 term is not stored as a proc;
			/// its value becomes the lottery chance. growValueAdd goes to the effect value for
			/// SET_03 and to the lottery chance otherwise, the latter only if an SPT_001 term
			/// exists.
			/// </summary>
			public SkillData(List<int> panelIndex, CardData.Skill serverSkill)
			{
				this.m_panelIndex = panelIndex;
				this.m_effectType = serverSkill.type;
				this.m_effectValue = (int)serverSkill.value;
				if (serverSkill.type == SkillEffectType.SET_03)
				{
					this.m_effectValue += serverSkill.growValueAdd;
				}
				foreach (SkillProcTerms current in serverSkill.procTerms)
				{
					// SPT_0NONE terms are dropped, so they never count toward m_proc.Count.
					if (current.type != SkillProcType.SPT_0NONE)
					{
						if (current.type == SkillProcType.SPT_001)
						{
							this.m_lotteryValue = current.value;
							if (serverSkill.type != SkillEffectType.SET_03)
							{
								this.m_lotteryValue += serverSkill.growValueAdd;
							}
						}
						else
						{
							this.m_proc.Add(current);
							if (current.type == SkillProcType.SPT_017)
							{
								this.m_isReserve = true;
							}
						}
					}
				}
				// Only the first continue term is used. SkillContinueTerms is a class, so
				// replacing SCT_NONE below also changes the server skill's own term object.
				this.m_continue = serverSkill.continueTerms[0];
				if (this.m_continue.type == SkillContinueType.SCT_NONE)
				{
					this.m_continue.type = SkillContinueType.SCT_10;
					this.m_continue.value = 1;
				}
				// A server count of 0 becomes -1, so the != 0 checks keep the skill eligible after
				// every decrement.
				this.m_activeLimit = ((serverSkill.count != 0) ? serverSkill.count : -1);
			}

			/// <summary>
			/// Copies only the effect type and value. m_activeLimit and m_lotteryValue stay 0, so
			/// the proc loops skip the copy and an unforced roll can never succeed; isForce is its
			/// only way to activate.
			/// </summary>
			public static RhythmSkillController.SkillData MakeSkillDataByReserve(RhythmSkillController.SkillData skillData)
			{
				return new RhythmSkillController.SkillData
				{
					m_effectType = skillData.m_effectType,
					m_effectValue = skillData.m_effectValue,
					m_proc = 
					{
						new SkillProcTerms
						{
							type = SkillProcType.SPT_102,
							value = 0
						}
					},
					m_continue = new SkillContinueTerms
					{
						type = SkillContinueType.SCT_10,
						value = 1
					}
				};
			}

			/// <summary>
			/// Logs the skill's fields as one multi-line Debug.Log message; it reads
			/// m_panelIndex[0], so the panel list must not be empty.
			/// </summary>
			public void TraceMine()
			{
				string text = "panelIndex:" + this.m_panelIndex[0] + "\n";
				string text2 = text;
				text = string.Concat(new object[]
				{
					text2,
					"m_effectType:",
					this.m_effectType,
					"\n"
				});
				text2 = text;
				text = string.Concat(new object[]
				{
					text2,
					"m_effectValue:",
					this.m_effectValue,
					"\n"
				});
				text2 = text;
				text = string.Concat(new object[]
				{
					text2,
					"m_lotteryValue:",
					this.m_lotteryValue,
					"\n"
				});
				for (int i = 0; i < this.m_proc.Count; i++)
				{
					text2 = text;
					text = string.Concat(new string[]
					{
						text2,
						"spt",
						i.ToString(),
						":",
						this.m_proc[i].type.ToString(),
						":",
						this.m_proc[i].value.ToString(),
						"\n"
					});
				}
				text2 = text;
				text = string.Concat(new object[]
				{
					text2,
					"m_continue:",
					this.m_continue.type,
					":",
					this.m_continue.value,
					"\n"
				});
				text = text + "m_activeLimit:" + this.m_activeLimit;
				Debug.Log(text);
			}
		}

		/// <summary>
		/// Maps proc types to the note result they test. SPT_035 to SPT_064 run in groups of five:
		/// BOO, BAD, SAFE, GREAT, BRAVO. Looking up a type that is missing here throws
		/// KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<SkillProcType, MusicalData.NoteResult> m_skillProcToResult = new Dictionary<SkillProcType, MusicalData.NoteResult>
		{
			{
				SkillProcType.SPT_035,
				MusicalData.NoteResult.BOO
			},
			{
				SkillProcType.SPT_036,
				MusicalData.NoteResult.BAD
			},
			{
				SkillProcType.SPT_037,
				MusicalData.NoteResult.SAFE
			},
			{
				SkillProcType.SPT_038,
				MusicalData.NoteResult.GREAT
			},
			{
				SkillProcType.SPT_039,
				MusicalData.NoteResult.BRAVO
			},
			{
				SkillProcType.SPT_040,
				MusicalData.NoteResult.BOO
			},
			{
				SkillProcType.SPT_041,
				MusicalData.NoteResult.BAD
			},
			{
				SkillProcType.SPT_042,
				MusicalData.NoteResult.SAFE
			},
			{
				SkillProcType.SPT_043,
				MusicalData.NoteResult.GREAT
			},
			{
				SkillProcType.SPT_044,
				MusicalData.NoteResult.BRAVO
			},
			{
				SkillProcType.SPT_045,
				MusicalData.NoteResult.BOO
			},
			{
				SkillProcType.SPT_046,
				MusicalData.NoteResult.BAD
			},
			{
				SkillProcType.SPT_047,
				MusicalData.NoteResult.SAFE
			},
			{
				SkillProcType.SPT_048,
				MusicalData.NoteResult.GREAT
			},
			{
				SkillProcType.SPT_049,
				MusicalData.NoteResult.BRAVO
			},
			{
				SkillProcType.SPT_050,
				MusicalData.NoteResult.BOO
			},
			{
				SkillProcType.SPT_051,
				MusicalData.NoteResult.BAD
			},
			{
				SkillProcType.SPT_052,
				MusicalData.NoteResult.SAFE
			},
			{
				SkillProcType.SPT_053,
				MusicalData.NoteResult.GREAT
			},
			{
				SkillProcType.SPT_054,
				MusicalData.NoteResult.BRAVO
			},
			{
				SkillProcType.SPT_055,
				MusicalData.NoteResult.BOO
			},
			{
				SkillProcType.SPT_056,
				MusicalData.NoteResult.BAD
			},
			{
				SkillProcType.SPT_057,
				MusicalData.NoteResult.SAFE
			},
			{
				SkillProcType.SPT_058,
				MusicalData.NoteResult.GREAT
			},
			{
				SkillProcType.SPT_059,
				MusicalData.NoteResult.BRAVO
			},
			{
				SkillProcType.SPT_060,
				MusicalData.NoteResult.BOO
			},
			{
				SkillProcType.SPT_061,
				MusicalData.NoteResult.BAD
			},
			{
				SkillProcType.SPT_062,
				MusicalData.NoteResult.SAFE
			},
			{
				SkillProcType.SPT_063,
				MusicalData.NoteResult.GREAT
			},
			{
				SkillProcType.SPT_064,
				MusicalData.NoteResult.BRAVO
			},
			{
				SkillProcType.SPT_026,
				MusicalData.NoteResult.BAD
			},
			{
				SkillProcType.SPT_027,
				MusicalData.NoteResult.BOO
			}
		};

		/// <summary>
		/// Proc and continue values are given in seconds while times are in milliseconds, so values
		/// are multiplied by this.
		/// </summary>
		private static readonly int SECOND = 1000;

		/// <summary>
		/// Time of the previous UpdateActiveSkillFirst. It is 0 after Init, which blocks the
		/// time-based procs on the first update.
		/// </summary>
		private long m_oldTime;

		private List<RhythmSkillController.SkillData> m_stockSkillList;

		public List<RhythmSkillController.SkillData> reserveSkillList;

		public List<RhythmSkillController.SkillData> stockSkillList
		{
			get
			{
				return this.m_stockSkillList;
			}
		}

		/// <summary>
		/// Chooses a voice id by effect type; any type without a case returns 301.
		/// </summary>
		public static int EffectType2VoiceId(SkillEffectType set)
		{
			int result = 301;
			SkillEffectType skillEffectType = set;
			switch (skillEffectType)
			{
			case SkillEffectType.SET_01:
			case SkillEffectType.SET_11:
				result = 304;
				break;
			case SkillEffectType.SET_02:
			case SkillEffectType.SET_10:
				result = 301;
				break;
			case SkillEffectType.SET_03:
			case SkillEffectType.SET_07:
				result = 303;
				break;
			default:
				if (skillEffectType != SkillEffectType.SET_05)
				{
					if (skillEffectType != SkillEffectType.SET_06)
					{
						switch (skillEffectType)
						{
						case SkillEffectType.SET_08:
							result = 302;
							break;
						case SkillEffectType.SET_09:
							result = 306;
							break;
						}
					}
					else
					{
						result = 305;
					}
				}
				else
				{
					result = 305;
				}
				break;
			}
			return result;
		}

		public RhythmSkillController()
		{
			this.m_stockSkillList = new List<RhythmSkillController.SkillData>();
			this.reserveSkillList = new List<RhythmSkillController.SkillData>();
		}

		public void Init(RhythmGameData rgd, bool isFeverMode)
		{
			this.m_stockSkillList.Clear();
			this.m_oldTime = 0L;
			// Card slots read for skills. Slot 6 is not read on its own but is added as a second
			// panel of slot 2's skill.
			int[] array = new int[]
			{
				0,
				1,
				2,
				3,
				4,
				5,
				7
			};
			for (int i = 0; i < array.Length; i++)
			{
				CardData cardDataByRhythmIndex = rgd.GetCardDataByRhythmIndex(array[i]);
				if (cardDataByRhythmIndex != null)
				{
					List<int> list = new List<int>();
					list.Add(array[i]);
					if (array[i] == 2)
					{
						list.Add(6);
					}
					if (cardDataByRhythmIndex.skill != null)
					{
						// Only the card's first skill is used.
						RhythmSkillController.SkillData item = new RhythmSkillController.SkillData(list, cardDataByRhythmIndex.skill[0]);
						this.m_stockSkillList.Add(item);
					}
				}
			}
			// With no host, the card skills are discarded and replaced by test data; the tension
			// bonus skill below is still appended.
			if (MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				this.m_stockSkillList = RhythmSkillController.GetTestData();
			}
			if (rgd.m_personal.md_tensionBonusResult != null && rgd.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.SKILL)
			{
				// The tension bonus skill has no panels, so SPT_030 can never match it.
				RhythmSkillController.SkillData item2 = new RhythmSkillController.SkillData(new List<int>(), rgd.m_personal.md_tensionBonusResult.lotterySkillData);
				this.m_stockSkillList.Add(item2);
			}
			// Tutorial mode 1 or any calibration mode runs with no skills at all.
			if (rgd.m_tutorialMode == 1 || rgd.m_calibrationMode != 0)
			{
				this.m_stockSkillList.Clear();
			}
		}

		public void UpdateActiveSkillFirst(long time, RhythmGameData rgd, MusicalData.Segment segment, bool isMcMode)
		{
			// First pass: ends active skills whose duration or use count is spent, and drops the
			// partial progress of inactive ones.
			for (int i = 0; i < this.m_stockSkillList.Count; i++)
			{
				RhythmSkillController.SkillData skillData = this.m_stockSkillList[i];
				if (skillData.isActive)
				{
					skillData.isActiveTrigger = false;
					skillData.m_useByTurn = false;
					switch (skillData.m_continue.type)
					{
					case SkillContinueType.SCT_01:
						// SCT_01 lasts value seconds: with value 5 and a start at 10000, the skill
						// ends on the first update after 15000.
						if ((long)skillData.m_continue.value * (long)RhythmSkillController.SECOND < time - skillData.m_startTime)
						{
							skillData.isActiveCount = 0;
						}
						break;
					// Ends once m_useCount reaches value, so SCT_10 with value 1 ends after one
					// use.
					case SkillContinueType.SCT_02:
					case SkillContinueType.SCT_10:
						if (skillData.m_useCount >= skillData.m_continue.value)
						{
							skillData.isActiveCount = 0;
						}
						break;
					}
				}
				else
				{
					skillData.isActiveCount = 0;
				}
			}
			// Second pass: each met condition adds one count through LotteryActiveSkill.
			for (int j = 0; j < this.m_stockSkillList.Count; j++)
			{
				RhythmSkillController.SkillData skillData2 = this.m_stockSkillList[j];
				if (skillData2.m_activeLimit != 0)
				{
					foreach (SkillProcTerms current in skillData2.m_proc)
					{
						switch (current.type)
						{
						// Fires once, on the update where the value-second mark falls in
						// (m_oldTime, time]: value 30 fires when the old time is 29900 and time is
						// 30016.
						case SkillProcType.SPT_006:
							if ((long)current.value * (long)RhythmSkillController.SECOND <= time && time != 0L && this.m_oldTime != 0L && (long)current.value * (long)RhythmSkillController.SECOND > this.m_oldTime)
							{
								this.LotteryActiveSkill(skillData2, time, false, false);
							}
							break;
						// Fires on every update at or after value seconds.
						case SkillProcType.SPT_007:
							if ((long)current.value * (long)RhythmSkillController.SECOND <= time && time != 0L && this.m_oldTime != 0L)
							{
								this.LotteryActiveSkill(skillData2, time, false, false);
							}
							break;
						// Fires on every update up to value seconds.
						case SkillProcType.SPT_008:
							if ((long)current.value * (long)RhythmSkillController.SECOND >= time && time != 0L && this.m_oldTime != 0L)
							{
								this.LotteryActiveSkill(skillData2, time, false, false);
							}
							break;
						// Fires when time enters a new value-second interval: with value 10, an
						// old time of 19500 and a time of 20100 give intervals 1 then 2.
						case SkillProcType.SPT_009:
							if (time != 0L && this.m_oldTime != 0L && time / ((long)current.value * (long)RhythmSkillController.SECOND) > this.m_oldTime / ((long)current.value * (long)RhythmSkillController.SECOND))
							{
								this.LotteryActiveSkill(skillData2, time, false, false);
							}
							break;
						case SkillProcType.SPT_022:
							// Fires when remaining life is at most value percent of total
							// toughness: life 30 of 200 is 15, which meets value 20. A total of 0
							// skips the check.
							if (rgd.m_totalToughness != 0 && rgd.m_life * 100 / rgd.m_totalToughness <= current.value)
							{
								this.LotteryActiveSkill(skillData2, time, false, false);
							}
							break;
						case SkillProcType.SPT_031:
							// Value 2 fires only in Mc mode; any other value fires only outside
							// it.
							if (isMcMode == (current.value == 2))
							{
								this.LotteryActiveSkill(skillData2, time, false, false);
							}
							break;
						// Value is a segment bitmask where 1 is PART_A, 2 is PART_B and 4 is
						// PART_C, so 5 fires in A and C; other segments never fire.
						case SkillProcType.SPT_101:
						{
							bool flag = false;
							switch (segment)
							{
							case MusicalData.Segment.PART_A:
								flag = ((current.value & 1) != 0);
								break;
							case MusicalData.Segment.PART_B:
								flag = ((current.value & 2) != 0);
								break;
							case MusicalData.Segment.PART_C:
								flag = ((current.value & 4) != 0);
								break;
							}
							if (flag)
							{
								this.LotteryActiveSkill(skillData2, time, false, false);
							}
							break;
						}
						}
					}
				}
			}
			this.m_oldTime = time;
		}

		public void UpdateActiveSkillTapBefore(int noteIndex, long time)
		{
		}

		/// <summary>
		/// Checks note-judgement procs for one judged note, then handles the caller's tapSkill
		/// list.
		/// </summary>
		public void UpdateActiveSkillTapAfter(bool isHoldStart, RhythmGameData rgd, MusicalData.NoteResult noteResult, MusicalData.NoteResult holdNoteResult, int panelIndex, int crsNum, int combo, long time, bool isMcMode, List<RhythmSkillController.SkillData> tapSkill)
		{
			for (int i = 0; i < this.m_stockSkillList.Count; i++)
			{
				RhythmSkillController.SkillData skillData = this.m_stockSkillList[i];
				if (skillData.m_activeLimit != 0)
				{
					foreach (SkillProcTerms current in skillData.m_proc)
					{
						switch (current.type)
						{
						case SkillProcType.SPT_017:
							// Counts this note by using combo + 1: value 50 fires on the 50th,
							// 100th and later notes, as long as neither the note nor its hold
							// result breaks the combo. Hold starts never fire.
							if (!isHoldStart && RhythmGameData.ChipResultState2ComboEnable(noteResult) && (holdNoteResult == MusicalData.NoteResult.NO || RhythmGameData.ChipResultState2ComboEnable(holdNoteResult)))
							{
								int num = combo + 1;
								if (num % current.value == 0)
								{
									this.LotteryActiveSkill(skillData, time, isHoldStart, false);
								}
							}
							break;
						case SkillProcType.SPT_026:
						case SkillProcType.SPT_027:
						case SkillProcType.SPT_065:
							// Fires outside Mc mode when adding this result's toughness change
							// would leave life at 0 or below: life 5 plus -10 gives -5. SPT_065
							// accepts any result and skips the map lookup, which has no entry for
							// it.
							if (current.type == SkillProcType.SPT_065 || noteResult == this.m_skillProcToResult[current.type])
							{
								ConfigData instance = ConfigData.GetInstance();
								int[] addToughness = instance.m_addToughness;
								int num2 = rgd.m_life + addToughness[(int)noteResult];
								if (num2 <= 0 && !isMcMode)
								{
									this.LotteryActiveSkill(skillData, time, isHoldStart, false);
								}
							}
							break;
						case SkillProcType.SPT_032:
							if (noteResult == (MusicalData.NoteResult)current.value)
							{
								this.LotteryActiveSkill(skillData, time, isHoldStart, false);
							}
							break;
						case SkillProcType.SPT_033:
							// Results are compared by enum order.
							if (noteResult >= (MusicalData.NoteResult)current.value)
							{
								this.LotteryActiveSkill(skillData, time, isHoldStart, false);
							}
							break;
						case SkillProcType.SPT_034:
							if (noteResult <= (MusicalData.NoteResult)current.value)
							{
								this.LotteryActiveSkill(skillData, time, isHoldStart, false);
							}
							break;
						case SkillProcType.SPT_035:
						case SkillProcType.SPT_036:
						case SkillProcType.SPT_037:
						case SkillProcType.SPT_038:
						case SkillProcType.SPT_039:
							if (noteResult == this.m_skillProcToResult[current.type])
							{
								// Fires only on exactly the value-th occurrence of the result.
								int num3 = crsNum + 1;
								if (num3 == current.value)
								{
									this.LotteryActiveSkill(skillData, time, isHoldStart, false);
								}
							}
							break;
						case SkillProcType.SPT_050:
						case SkillProcType.SPT_051:
						case SkillProcType.SPT_052:
						case SkillProcType.SPT_053:
						case SkillProcType.SPT_054:
							if (noteResult == this.m_skillProcToResult[current.type])
							{
								// Fires on every value-th occurrence: value 3 fires at 3, 6 and 9.
								int num4 = crsNum + 1;
								if (num4 % current.value == 0)
								{
									this.LotteryActiveSkill(skillData, time, isHoldStart, false);
								}
							}
							break;
						case SkillProcType.SPT_055:
						case SkillProcType.SPT_056:
						case SkillProcType.SPT_057:
						case SkillProcType.SPT_058:
						case SkillProcType.SPT_059:
							if (noteResult == this.m_skillProcToResult[current.type])
							{
								// Counts a consecutive run of exactly this result, and any other
								// result resets it. Once the run reaches value, it fires again on
								// each further match.
								skillData.m_continuityCount++;
								if (skillData.m_continuityCount >= current.value)
								{
									this.LotteryActiveSkill(skillData, time, isHoldStart, false);
								}
							}
							else
							{
								skillData.m_continuityCount = 0;
							}
							break;
						case SkillProcType.SPT_060:
						case SkillProcType.SPT_061:
						case SkillProcType.SPT_062:
						case SkillProcType.SPT_063:
						case SkillProcType.SPT_064:
							// Works like the case above, but any result at or below the mapped one
							// in enum order continues the run.
							if (noteResult <= this.m_skillProcToResult[current.type])
							{
								skillData.m_continuityCount++;
								if (skillData.m_continuityCount >= current.value)
								{
									this.LotteryActiveSkill(skillData, time, isHoldStart, false);
								}
							}
							else
							{
								skillData.m_continuityCount = 0;
							}
							break;
						case SkillProcType.SPT_030:
							// Only value 128 is handled: it fires when the judged panel is one of
							// the skill's panels.
							if (current.value == 128)
							{
								using (List<int>.Enumerator enumerator = skillData.m_panelIndex.GetEnumerator())
								{
									while (enumerator.MoveNext())
									{
										int current2 = enumerator.Current;
										if (panelIndex == current2)
										{
											this.LotteryActiveSkill(skillData, time, isHoldStart, false);
										}
									}
								}
							}
							break;
						case SkillProcType.SPT_019:
							// Fires when the next reward note is within value of the combo; a
							// reward index of 0 means there is no reward note.
							if (rgd.m_nextRewardNoteIndex != 0 && rgd.m_nextRewardNoteIndex - combo <= current.value)
							{
								this.LotteryActiveSkill(skillData, time, isHoldStart, false);
							}
							break;
						}
					}
				}
			}
			foreach (RhythmSkillController.SkillData current3 in tapSkill)
			{
				// Results that cast to 2 or above force activation, skipping the lottery and the
				// proc count; lower results clear the reserve-off flag.
				if ((int)noteResult >= 2)
				{
					this.LotteryActiveSkill(current3, time, isHoldStart, true);
				}
				else
				{
					current3.m_reserveOffFlag = false;
				}
			}
		}

		/// <summary>
		/// Handles one met proc term, and active skills are ignored. On a hold start, only SET_02
		/// and SET_10 pass. An inactive skill gains one count; once all terms are met, or when
		/// forced, it rolls Random.Range(0, 100) against lotteryValue, so 100 always wins and 0
		/// never does. A win starts the skill and uses one activation; a loss zeroes the count.
		/// Example: with two terms, the first call leaves count 1 and no roll, and the second
		/// reaches 2 and rolls.
		/// </summary>
		private void LotteryActiveSkill(RhythmSkillController.SkillData sd, long time, bool isHoldStart, bool isForce = false)
		{
			if (isHoldStart)
			{
				SkillEffectType effectType = sd.m_effectType;
				if (effectType != SkillEffectType.SET_02 && effectType != SkillEffectType.SET_10)
				{
					return;
				}
			}
			if (!sd.isActive)
			{
				sd.isActiveCount++;
				if (sd.isActive || isForce)
				{
					if (isForce || UnityEngine.Random.Range(0, 100) < sd.lotteryValue)
					{
						sd.m_useCount = 0;
						sd.m_startTime = time;
						sd.isActiveTrigger = true;
						sd.m_useByTurn = false;
						sd.m_activeLimit--;
						sd.isActive = true;
						return;
					}
					sd.isActive = false;
				}
			}
		}

		/// <summary>
		/// One unlimited test skill on panel 1 with a chance of 100, used when there is no host.
		/// </summary>
		public static List<RhythmSkillController.SkillData> GetTestData()
		{
			return new List<RhythmSkillController.SkillData>
			{
				new RhythmSkillController.SkillData
				{
					m_panelIndex = 
					{
						1
					},
					m_effectType = SkillEffectType.SET_08,
					m_effectValue = 8,
					m_proc = 
					{
						new SkillProcTerms
						{
							type = SkillProcType.SPT_008,
							value = 8
						},
						new SkillProcTerms
						{
							type = SkillProcType.SPT_102,
							value = 0
						}
					},
					m_continue = new SkillContinueTerms
					{
						type = SkillContinueType.SCT_10,
						value = 1
					},
					m_lotteryValue = 100,
					m_isReserve = true,
					m_activeLimit = -1
				}
			};
		}
	}
}
