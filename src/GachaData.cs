/*
 * Holds one gacha entry's settings and decides, before a draw, which cost condition applies,
 * whether the player can pay and may draw, and what confirmation text to show. A caller picks a
 * CONDITIONTYPE with GetConditionType and passes it to CheckGachaExec. That method checks currency
 * or tickets first, then draw-count and period limits, then card and present-box space, and builds
 * dialog text only when every check passes. Most failing paths instead write an error type, title
 * and message into the shared CheckResultData. Draw-count checks read settingDataOnce for one draw
 * and settingDataTimes for more; player balances and the current time come from the UserStatus
 * singleton.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ガチャデータ.
/// </summary>
public class GachaData {
	/// <summary>
	/// Indexed by TabType value, so the order must match Default/Recommended 0, Selection 1, Ticket
	/// 2, Friend 3; TabType.Max (4) equals the array length.
	/// </summary>
	private static readonly string[] gachaName_ = {"オススメガチャ", "選抜ガチャ", "チケットガチャ", "フレンドガチャ"};
	/// <summary>
	/// Returned by GetJewelName and spliced into dialog and balance text.
	/// </summary>
	private const string jewelName = "夢石";
	private const string jewelTollName = "有償夢石";

	/// <summary>
	/// ガチャタイプ.
	/// </summary>
	public enum TYPE {
		NONE = 0,	//!< 未定始
		FREE,				//!< 無料
		JEWEL,			//!< 夢石
		TOLL_JEWEL,	//!< 有料夢石
		MAX,				//!< 未定終
		FIRSTSET = 999999999,	//!< 仮決め用のダミー(ガチャの全１回目のみ、2回目からは無料ガチャと変更)
	};

	/// <summary>
	/// ガチャ引く回数のパターン.
	/// </summary>
	public enum DRAWTYPE {
		NONE = 0,	//!< 未定始
		ONCE,		//!< 1回
		TIMES,		//!< 10回
		MULTI,		//!< マルチガチャタイプ
		MAX,		//!< 未定義
	}

	/// <summary>
	/// 条件タイプ.
	/// </summary>
	public enum CONDITIONTYPE {
		NONE = 0,	//!< 未定始
		NOMAL,		//!< 通常消費
		SALE,		//!< 割引
		MARKUP,		//!< 割増
		TICKET,		//!< チケット消費
		TICKET_ONLY,	//!< チケットのみ
		SP_TICKET_ONLY,	//!< スペシャルチケットのみ
		MAX,		//!< 未定義
	}

	/// <summary>
	/// エラーメッセージ用区分.
	/// </summary>
	public enum ERROR_TYPE {
		NONE = 0,	//!< 未定始
		SHORTAGE_JEWEL,			//!< 夢石不足
		SHORTAGE_TOLL_JEWEL,	//!< 有料夢石不足
		SHORTAGE_POINT,			//!< ポイント不足
		SHORTAGE_TICKET,		//!< チケット不足
		LIMIT_NUMBER,			//!< 回数制限
		LIMIT_TIME,				//!< 期間制限
		LIMIT_CARD,				//!< 所持キャスト制限
		LIMIT_BOX,				//!< プレゼントボックス制限
		UNKNOWN,	//!< 不明エラー
		MAX,		//!< 未定義
	}

	/// <summary>
	/// タブ種別
	/// </summary>
	public enum TAB_TYPE {
		TAB_TYPE_NONE = 0,	//!< 未定義
		TAB_TYPE_RECOMM,	//!< オススメ
		TAB_TYPE_PUCKUP,	//!< 選抜
		TAB_TYPE_TICKET,	//!< チケット
		TAB_TYPE_FRIEND,	//!< フレンド
	}

    /// <summary>
    /// タブ種類.
    /// </summary>
    public enum TabType {
		/// <summary>
		/// Default and Recommended share the value 0, so both index the first tab name and compare
		/// equal to each other.
		/// </summary>
		Default = 0,	//!< オススメ
		Recommended = 0,
		Selection = 1,	//!< 選抜
		Ticket = 2,		//!< チケット
		Friend = 3,		//!< フレンド
		/// <summary>
		/// Max doubles as the no-tab value: GachaTabType returns it for unmapped tab_type, the
		/// GachaTabInfoData constructor starts from it, and GetGachaName rejects it.
		/// </summary>
		Max = 4,		//!< 未定義
    }

	/// <summary>
	/// タブ名.
	/// </summary>
	/// <returns>タブ名.</returns>
	/// <param name="_tabType">タブ種類.</param>
	public static string GetGachaName(TabType _tabType) {
		// Values from 0 to 3 index the name array; Max or anything larger returns an empty string.
		if (_tabType < TabType.Max) {
			return gachaName_[(int)_tabType];
		}

		return string.Empty;
	}

	/// <summary>
	/// タブ表示種別からタブ種類を取得.
	/// </summary>
	/// <value>タブ種類.</value>
	public TabType GachaTabType {
		get {
			// Preset to Max so TAB_TYPE_NONE, or any value without a case, comes back as Max.
			TabType ret = TabType.Max;

			switch (tab_type) {
			case TAB_TYPE.TAB_TYPE_RECOMM:
				ret = TabType.Default;
				break;
			case TAB_TYPE.TAB_TYPE_PUCKUP:
				ret = TabType.Selection;
				break;
			case TAB_TYPE.TAB_TYPE_TICKET:
				ret = TabType.Ticket;
				break;
			case TAB_TYPE.TAB_TYPE_FRIEND:
				ret = TabType.Friend;
				break;
			}

			return ret;
		}
	}

    /// <summary>
	/// ガチャ毎の基本チケットＩＤ.
	/// </summary>
	/// <value>The default rare ticket identifier.</value>
    public int DEFAULTRARETICKETID{
        get {
			// Fixed fallback ticket ID: IsPossibleTicketGacha and IsPossibleTicketGachaResult use
			// it when no setting names a ticket, and CheckGachaExec counts it for
			// CONDITIONTYPE.TICKET.
			return 3001;
        }
    }

	/// <summary>
	/// レアチケットのみかどうか
	/// </summary>
	/// <value><c>true</c> if is use rare ticket only; otherwise, <c>false</c>.</value>
	public bool IsUseRareTicketOnly {
		get {
			// Any nonzero value reads as true, not only 3.
			return (use_rare_ticket != 0);
		}
	}

	/// <summary>
	/// ガチャタイプ.
	/// </summary>
	public int gachaID;							//!< ガチャ管理ID
	public string bannerImage;					//!< banner
	public string title;						//!< title
	/// <summary>
	/// Selects the payment rules: FREE checks costP against gacha points, JEWEL and TOLL_JEWEL
	/// check jewel costs against the balance GetJewelNum returns.
	/// </summary>
	public TYPE type;							//!< ガチャ形態
	public int costP;							//!< ガチャｐｔ
	/// <summary>
	/// Base per-draw jewel cost; under NOMAL it is multiplied by the draw count, while a
	/// SettingData.costCP is charged once as the whole price.
	/// </summary>
	public int costCP;							//!< 夢石
	public DRAWTYPE drawType;					//!< 回数パターン
	public SettingData settingDataOnce;			//!< 1回引いた時の設定
    public SettingData settingDataTimes;		//!< 10回引いた時の設定(フレンドガチャのみ設定がある)
	public TAB_TYPE tab_type;					//!< タブ表示種別
	public List<int> cardList;					//!< 選抜ガチャ封入予定キャストID
    public List<RateData> defaultRateList;		//!< 既定料率一覧
	public List<RateData> specialRateList;		//!< 上昇中料率一覧
	/// <summary>
	/// When set, a FREE gacha skips the point balance check and shows the one-play free text
	/// whatever the draw count.
	/// </summary>
	public bool isFirst;						//!< 初回フレンドガチャ
	public ulong startTime;						//!< 開始設定された時間
	public ulong endTime;						//!< 終了設定された時間
	/// <summary>
	/// Filled by ResetSettingId with the gachaSettingId of the setting that matches the draw count,
	/// or 0.
	/// </summary>
	public int selectGachaSettingId;			//!< 選択中のガチャ設定ID(実行後の告知で使用)
    /// <summary>
    /// Within this class it is only ever cleared, by ResetSettingId.
    /// </summary>
    public bool used_rare_ticket;				//!< ガチャ対決時、ガチャチケットが足らない場合true.(新様式の確認)

	/// <summary>
	/// 0: レアガチャチケットがなければ 夢石、3: レアガチャチケットを使用する.
	/// </summary>
	public int use_rare_ticket;					//!< 新様式用サーバデータ　ガチャ対象：0:false, 3:true
	public string banner_asset_name;

    /// <summary>
	/// 日時変換.
	/// </summary>
	/// <returns>日時.</returns>
	/// <param name="seconds">変換秒数</param>
    public DateTime GetTimeToLong(ulong seconds) {
        // Reads the value as seconds since the Unix epoch and returns a UTC DateTime; 0 returns
        // the epoch itself.
        DateTime gachaTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        gachaTime = gachaTime.AddSeconds(seconds);
        return gachaTime;
    }

    /// <summary>
	/// 1回時に設定があるかどうか.
	/// </summary>
	/// <returns><c>true</c>設定あり, <c>false</c> 設定なし.</returns>
    public bool isSettingDataOnce() {
		// A setting counts as present only if it exists and has a nonzero gachaSettingId; an
		// object whose ID is 0 is treated as absent by every check here.
		if (settingDataOnce != null && settingDataOnce.gachaSettingId != 0) {
			return true;
		}

		return false;
    }

    /// <summary>
	/// 10回時に設定があるかどうか.
    /// </summary>
    /// <returns><c>true</c>設定あり, <c>false</c> 設定なし.</returns>
    public bool isSettingDataTimes() {
		if (settingDataTimes != null && settingDataTimes.gachaSettingId != 0) {
			return true;
		}

		return false;
    }

    /// <summary>
	/// スペシャルチケットガチャかどうか(1回時).
    /// </summary>
    /// <returns><c>true</c>スペチケガチャ, <c>false</c>そうじゃないガチャ.</returns>
    public bool isSpecialTicketGacha() {
		// Both a nonzero ticket cost and a nonzero ticket ID are required; either being 0 makes
		// this false.
		if (isSettingDataOnce()
			&& settingDataOnce.costTicket != 0
			&& settingDataOnce.ticketId != 0) {
			return true;
		}

		return false;
    }

    /// <summary>
	/// スペシャルチケットガチャかどうか(10回時).
    /// </summary>
    /// <returns><c>true</c>スペチケガチャ, <c>false</c>そうじゃないガチャ.</returns>
    public bool isSpecialTicketGachaTimes() {
        if (isSettingDataTimes()
            && settingDataTimes.costTicket != 0
            && settingDataTimes.ticketId != 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// チケットか夢石どちらかでガチャもできるかどうか(1回時)
    /// </summary>
    /// <returns><c>true</c> can use or <c>false</c> can't use.</returns>
    public bool isTicketOnlyGacha() {
        // True only when the special-ticket check passes and the setting sets no jewel price
        // (costCP 0), so a ticket is the only listed payment.
        if (isSpecialTicketGacha()
            && settingDataOnce.costCP == 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// チケットのみしか使用できないかどうか(10回時).
    /// </summary>
    /// <returns><c>true</c> can use or <c>false</c> can't use.</returns>
    public bool isTicketOnlyGachaTimes() {
        if (isSpecialTicketGachaTimes()
            && settingDataTimes.costCP == 0) {
            return true;
        }

        return false;
    }

	/// <summary>
	/// 有効な期間かどうか(1回時)
	/// </summary>
	/// <returns><c>true</c> 有効, <c>false</c> 無効</returns>
    public bool IsEnableTimeOnce() {
		// No setting, or a start or end of 0, means no period limit, so the draw is allowed.
		if (!isSettingDataOnce()
			|| settingDataOnce.startTime == 0
			|| settingDataOnce.endTime == 0) {
			return true;
		}

		// Both bounds are inclusive: with start 100 and end 200, a now of 100 or 200 is valid and
		// 201 is not.
		int basicNow = Singleton<UserStatus>.GetInstance().playerBasic.now();

		int start = Utility.DateTime2UnixTime(GetTimeToLong(settingDataOnce.startTime));
        int end = Utility.DateTime2UnixTime(GetTimeToLong(settingDataOnce.endTime));

        // 順序
        if (start > basicNow || basicNow > end) {
			return false;
        }

        return true;
    }

    /// <summary>
	/// 有効な期間かどうか(10回時)
    /// </summary>
    /// <returns><c>true</c> 有効, <c>false</c> 無効</returns>
	public bool IsEnableTimeTimes() {
		// Same rule as IsEnableTimeOnce, applied to settingDataTimes.
		if (!isSettingDataTimes()
			|| settingDataTimes.startTime == 0
			|| settingDataTimes.endTime == 0) {
			return true;
		}

		int basicNow = Singleton<UserStatus>.GetInstance().playerBasic.now();

		int start = Utility.DateTime2UnixTime(GetTimeToLong(settingDataTimes.startTime));
		int end = Utility.DateTime2UnixTime(GetTimeToLong(settingDataTimes.endTime));

		// 順序
		if (start > basicNow || basicNow > end) {
			return false;
		}

		return true;
    }

	/// <summary>
	/// 夢石ガチャかどうか取得
	/// </summary>
	/// <returns><c>true</c>, if jewel gacha was ised, <c>false</c> otherwise.</returns>
    public bool IsJewelGacha() {
		// Only JEWEL and TOLL_JEWEL return true; FREE, NONE, MAX and FIRSTSET all return false.
		bool ret = false;

		switch (type) {
		case TYPE.JEWEL:
		case TYPE.TOLL_JEWEL:
			ret = true;
			break;
		}

		return ret;
    }

	/// <summary>
	/// 現在の無償・有償夢石取得
	/// </summary>
	/// <returns>所持している夢石</returns>
	public int GetJewelNum() {
		// Starts from the jewel balance and switches to jewelBuy only for TOLL_JEWEL, so FREE and
		// every other type also get the jewel balance.
		int jewelNum = Singleton<UserStatus>.GetInstance().playerState.jewel;

		if (type == TYPE.TOLL_JEWEL) {
			jewelNum = Singleton<UserStatus>.GetInstance().playerState.jewelBuy;
		}

		return jewelNum;
	}

	/// <summary>
	/// 夢石タイプ名
	/// </summary>
	/// <returns>夢石名</returns>
    public string GetJewelName() {
        // Any type other than JEWEL or TOLL_JEWEL returns null.
        string jewelName_tmp = null;

        if (type == TYPE.JEWEL) {
			jewelName_tmp = jewelName;
        } else if(type == TYPE.TOLL_JEWEL){
			jewelName_tmp = jewelTollName;
        }

        return jewelName_tmp;
    }

	/// <summary>
	/// 夢石タイプ名(短縮)
	/// </summary>
	/// <returns>夢石名(短縮)</returns>
    public string GetJewelShortName() {
        // JEWEL gets an empty prefix, TOLL_JEWEL a labelled prefix ending in a colon, and any
        // other type null.
        string jewelShortName = null;

        if (type == TYPE.JEWEL) {
            jewelShortName = "";
        } else if(type == TYPE.TOLL_JEWEL){
			jewelShortName = "有償夢石:";
        }

        return jewelShortName;
    }

	/// <summary>
	/// 選択中のガチャ設定IDを再設定
	/// </summary>
	/// <param name="_drawCount">引く回数.</param>
	public void ResetSettingId(int _drawCount) {
		// Both fields are cleared first, so a draw count of 0 or a missing matching setting leaves
		// the ID at 0.
		used_rare_ticket = false;
		selectGachaSettingId = 0;

		// Exactly one draw uses settingDataOnce; any larger count, such as 10, uses
		// settingDataTimes.
		if (_drawCount == 1 && isSettingDataOnce()) {
			selectGachaSettingId = settingDataOnce.gachaSettingId;
		} else if (_drawCount > 1 && isSettingDataTimes()) {
			selectGachaSettingId = settingDataTimes.gachaSettingId;
		}
	}

	/// <summary>
	/// 使用する条件を取得
	/// </summary>
	/// <returns>条件タイプ.</returns>
	/// <param name="_drawCount">引く回数.</param>
	/// <param name="_isTicketGacha">チケットで引くかどうか.</param>
	public CONDITIONTYPE GetConditionType(int _drawCount, bool _isTicketGacha) {
		// Example: a JEWEL gacha, 10 draws by ticket, settingDataTimes with ticketId 5 and
		// costTicket 10. It gives TICKET_ONLY when that setting's costCP is 0, SP_TICKET_ONLY when
		// costCP is 300, and TICKET when no setting names a ticket. A FREE gacha drawn by ticket
		// stays NONE.
		CONDITIONTYPE ret = CONDITIONTYPE.NONE;

		if (_isTicketGacha) {
			if (IsJewelGacha()) {
				ret = CONDITIONTYPE.TICKET;

				if (_drawCount == 1) {
					// isTicketOnlyGacha implies isSpecialTicketGacha, so TICKET_ONLY must be
					// tested first or it would never be chosen.
					if (isTicketOnlyGacha()) {
						ret = CONDITIONTYPE.TICKET_ONLY;
					} else if (isSpecialTicketGacha()) {
						ret = CONDITIONTYPE.SP_TICKET_ONLY;
					}
				} else if (_drawCount > 1) {
					if (isTicketOnlyGachaTimes()) {
						ret = CONDITIONTYPE.TICKET_ONLY;
					} else if (isSpecialTicketGachaTimes()) {
						ret = CONDITIONTYPE.SP_TICKET_ONLY;
					}
				}
			}
		} else {
			switch (type) {
			case TYPE.FREE:
				ret = CONDITIONTYPE.NOMAL;
				break;
			case TYPE.JEWEL:
			case TYPE.TOLL_JEWEL:
				ret = CONDITIONTYPE.NOMAL;

				// 設定の消費数と基本の消費数を比較
				if (_drawCount == 1) {
					// The setting price wins only if it is nonzero. Base 300 with setting 250
					// gives SALE; setting 300 or 350 gives MARKUP, because only a strictly lower
					// setting counts as a sale.
					if (isSettingDataOnce() && settingDataOnce.costCP != 0) {
						if (costCP > settingDataOnce.costCP) {
							ret = CONDITIONTYPE.SALE;
						} else {
							ret = CONDITIONTYPE.MARKUP;
						}
					}
				} else if (_drawCount > 1 && isSettingDataTimes() && settingDataTimes.costCP != 0) {
					if (costCP > settingDataTimes.costCP) {
						ret = CONDITIONTYPE.SALE;
					} else {
						ret = CONDITIONTYPE.MARKUP;
					}
				}
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// 所持ガチャチケット数を取得
	/// </summary>
	/// <returns>ガチャチケット数</returns>
	/// <param name="_ticketId">ガチャチケットＩＤ.</param>
	/// <param name="_ticketName">ガチャチケット名(マスタから取得).</param>
	private int GetGachaTicketCount(int _ticketId, ref string _ticketName)
	{
		// Adds num across every gacha-ticket item whose mstId matches, so separate stacks of one
		// ticket are summed; no match gives 0. The name is written only when the master lookup
		// finds the asset, otherwise the caller's string is kept.
		int ret = 0;

		List<ItemData> ticketList = Singleton<UserStatus>.GetInstance().GetItemType(ItemData.TYPE.GACHA_TICKET);

		MasterData.AssetMst ticketData1 = Singleton<MasterStatus>.GetInstance().GetAssetMst(_ticketId);
		if (ticketData1 != null) {
			_ticketName = ticketData1.name;
		}

		foreach (ItemData data in ticketList) {
			if (data.mstId == _ticketId) {
				ret += data.num;
			}
		}

		return ret;
	}

	/// <summary>
	/// 上限判定
	/// </summary>
	/// <returns><c>true</c>, if gacha limit was checked, <c>false</c> otherwise.</returns>
	/// <param name="_drawCount">引く数</param>
	/// <param name="_resultData">エラーなどの結果</param>
	private bool CheckGachaLimit(int _drawCount, ref CheckResultData _resultData)
	{
		// canPlayCounts of -1 means unlimited, and 0 or any other negative value blocks. The count
		// check runs before the period check, so only one error is reported. A missing setting, or
		// a draw count of 0 or less, never aborts.
		bool isAbort = false;

		if (_drawCount == 1) {
			if (isSettingDataOnce()) {
				if (settingDataOnce.canPlayCounts != -1 && settingDataOnce.canPlayCounts <= 0) {
					_resultData.errType = ERROR_TYPE.LIMIT_NUMBER;
					isAbort = true;
				} else if (!IsEnableTimeOnce()) {
					_resultData.errType = ERROR_TYPE.LIMIT_TIME;
					isAbort = true;
				}
			}
		} else if (_drawCount > 1) {
			if (isSettingDataTimes()) {
				if (settingDataTimes.canPlayCounts != -1 && settingDataTimes.canPlayCounts <= 0) {
					_resultData.errType = ERROR_TYPE.LIMIT_NUMBER;
					isAbort = true;
				} else if (!IsEnableTimeTimes()) {
					_resultData.errType = ERROR_TYPE.LIMIT_TIME;
					isAbort = true;
				}
			}
		}

		// Title and message are filled only for the two limit errors set above.
		if (isAbort) {
			switch (_resultData.errType) {
			case ERROR_TYPE.LIMIT_NUMBER:
				_resultData.dialogTitle = "ガチャ回数上限";
				_resultData.dialogMsg = "\nガチャ回数が上限に達したため\nこれ以上ガチャを引けません。";
				break;
			case ERROR_TYPE.LIMIT_TIME:
				_resultData.dialogTitle = "期間限定";
				_resultData.dialogMsg = "\nガチャ期間が終了したため\nこれ以上ガチャを引けません。";
				break;
			}
		}

		return isAbort;
	}

	/// <summary>
	/// 上限判定
	/// </summary>
	/// <returns><c>true</c>, if present box limit was checked, <c>false</c> otherwise.</returns>
	/// <param name="_drawCount">引く数</param>
	/// <param name="_resultData">エラーなどの結果</param>
	private bool CheckPresentBoxLimit(int _drawCount, ref CheckResultData _resultData)
	{
		bool isAbort = false;

		// Free card slots and free present-box slots, both read fresh from UserStatus on every
		// call.
		int cardStock = Singleton<UserStatus>.GetInstance().GetVacantCardStock();
		int presentBox = Singleton<UserStatus>.GetInstance().GetVacantPresentBox();
		int addCnt = 0;

		// 確認ゲーム側
		switch (type) {
		case TYPE.FREE:
			// 0回のケースがあるので< にしておく
			if (cardStock < _drawCount) {
				isAbort = true;
				_resultData.errType = ERROR_TYPE.LIMIT_CARD;
                _resultData.dialogTitle = "注意";
                _resultData.dialogMsg = "\n所持キャストがいっぱいでガチャを\nプレイできません。\nキャストを整理してください";
            }

			break;
		case TYPE.JEWEL:
		case TYPE.TOLL_JEWEL:
			if (_drawCount == 1) {
				if (isSettingDataOnce()) {
					// For jewel types the extra item kinds from the matching setting also need
					// space; with no setting addCnt stays 0.
					addCnt = settingDataOnce.addItemKinds;
				}
			} else if (_drawCount > 1) {
				if (isSettingDataTimes()) {
					addCnt = settingDataTimes.addItemKinds;
				}
			}

			// The present box must fit all extra kinds, and cards plus box together must fit draws
			// plus extras. Example: 2 card slots, 5 box slots, 10 draws, 1 extra kind gives 7 <
			// 11, so LIMIT_BOX. Types other than FREE and the jewel types never abort.
			if (presentBox < addCnt || ((cardStock + presentBox) < (_drawCount + addCnt))) {
				isAbort = true;
				_resultData.errType = ERROR_TYPE.LIMIT_BOX;
                _resultData.dialogTitle = "注意";
                _resultData.dialogMsg = "\nプレゼントＢＯＸがいっぱいでガチャを\nプレイできません。\nプレゼントＢＯＸを整理してください";
			}
			break;
		}

		return isAbort;
	}

	/// <summary>
	/// 説明テキスト作成
	/// </summary>
	/// <param name="_drawCount">引く数</param>
	/// <param name="_resultData">エラーなどの結果</param>
	private void SetDialogText(int _drawCount, ref CheckResultData _resultData)
	{
		// Runs only after CheckGachaExec has passed, and relies on the conditionType, ticketName
		// and ticketNum that method already stored in _resultData.
		int current_gp = 0;
		int currentJewel = 0;

		switch (type) {
		case TYPE.FREE:
			// The first free play gets fixed single-play text even when drawCount is larger.
			if (isFirst == true) {
				_resultData.dialogTitle = "フレンドガチャ 1回";
				_resultData.dialogMsg = Utility.ColorDefaultTextStr + "\n1日1回無料ガチャを\nプレイしますか？";
			} else {
				current_gp = Singleton<UserStatus>.GetInstance().playerState.gacha;
				_resultData.dialogTitle = "フレンドガチャ " + _drawCount + "回";
				_resultData.dialogMsg = Utility.ColorDefaultTextStr + "ガチャptを消費してフレンドガチャを\n" + _drawCount + "回プレイしますか？\n\n";
				// Shows the balance after paying costP per draw: 500 points, costP 200 and 2 draws
				// display 500 → 100.
				_resultData.dialogMsg += "ガチャpt : " + current_gp + " → " + Utility.ColorParameterDownStr + (current_gp - (costP * _drawCount));
			}
			break;
		case TYPE.JEWEL:
		case TYPE.TOLL_JEWEL:
			currentJewel = GetJewelNum();

			_resultData.dialogTitle = "選抜ガチャ " + _drawCount + "回";
			_resultData.dialogMsg = Utility.ColorDefaultTextStr + GetJewelName() + "を消費して選抜ガチャを\n" + _drawCount + "回プレイしますか？\n\n";
			// The line ends with the colour prefix; the condition branch below appends the
			// projected balance after it.
			_resultData.dialogMsg += GetJewelName() + " : " + currentJewel + " → " + Utility.ColorParameterDownStr;

			switch (_resultData.conditionType) {
			case CONDITIONTYPE.NOMAL:
				// NOMAL multiplies the base cost by the draw count: 3000 jewels, costCP 300 and 10
				// draws project 0.
				_resultData.dialogMsg += (currentJewel - (costCP * _drawCount));
                break;
			case CONDITIONTYPE.SALE:
            case CONDITIONTYPE.MARKUP:
				// SALE and MARKUP subtract the setting price once as a whole. If neither branch
				// matches, no number follows the prefix.
				if (_drawCount == 1 && isSettingDataOnce() && settingDataOnce.costCP != 0) {
					_resultData.dialogMsg += (currentJewel - settingDataOnce.costCP);
				} else if (_drawCount > 1 && isSettingDataTimes() && settingDataTimes.costCP != 0) {
					_resultData.dialogMsg += (currentJewel - settingDataTimes.costCP);
				}
				break;
			case CONDITIONTYPE.TICKET:
			case CONDITIONTYPE.TICKET_ONLY:
            case CONDITIONTYPE.SP_TICKET_ONLY:
				// Ticket conditions replace the jewel message built above entirely.
				_resultData.dialogMsg = Utility.ColorDefaultTextStr + _resultData.ticketName + "を消費して選抜ガチャを\n" + _drawCount + "回プレイしますか？\n\n";
				_resultData.dialogMsg += _resultData.ticketName + " : " + _resultData.ticketNum + " → " + Utility.ColorParameterDownStr;

				if (_drawCount == 1 && isSettingDataOnce() && settingDataOnce.ticketId != 0) {
					_resultData.dialogMsg += (_resultData.ticketNum - settingDataOnce.costTicket);
				} else if (_drawCount > 1 && isSettingDataTimes() && settingDataTimes.ticketId != 0) {
					_resultData.dialogMsg += (_resultData.ticketNum - settingDataTimes.costTicket);
				} else {
					// With no setting ticket, one ticket is assumed per draw.
					_resultData.dialogMsg += (_resultData.ticketNum - _drawCount);
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// チケットガチャの場合使用できるか
	/// </summary>
	/// <returns><c>true</c>, if possible ticket gacha was ised, <c>false</c> otherwise.</returns>
	/// <param name="_ticketInfoData">使用するチケット情報.</param>
	public bool IsPossibleTicketGacha(ref TicketInfoData _ticketInfoData)
	{
		// The setting is chosen without a draw count: settingDataOnce if it names a ticket,
		// otherwise settingDataTimes. The ticket ID, cost, message, name and held count are
		// written into _ticketInfoData for display. In the fallback ticketCost is not assigned, so
		// it keeps its earlier value, which is 1 for a new TicketInfoData.
		bool isPossible = true;
		bool hitFlg = false;

		_ticketInfoData.ticketId = DEFAULTRARETICKETID;
		_ticketInfoData.ticketMessage = null;

		// 表示設定にチケットＩＤ指定がある場合はそちらを所持数表示
		if (isSettingDataOnce() && settingDataOnce.ticketId != 0) {
			_ticketInfoData.ticketId = settingDataOnce.ticketId;
			_ticketInfoData.ticketCost = settingDataOnce.costTicket;
			_ticketInfoData.ticketMessage = settingDataOnce.ticketMessage;
			hitFlg = true;

		} else if (isSettingDataTimes() && settingDataTimes.ticketId != 0) {
			_ticketInfoData.ticketId = settingDataTimes.ticketId;
			_ticketInfoData.ticketCost = settingDataTimes.costTicket;
			_ticketInfoData.ticketMessage = settingDataTimes.ticketMessage;
			hitFlg = true;

		}

		_ticketInfoData.ticketNum = GetGachaTicketCount(_ticketInfoData.ticketId, ref _ticketInfoData.ticketName);

		// 設定がデフォルトのレアチケットで 使用できない場合はガチャ実行できない
		if (!hitFlg && _ticketInfoData.ticketId == DEFAULTRARETICKETID && use_rare_ticket == 0) {
			isPossible = false;
		}

		return isPossible;
	}

	/// <summary>
	/// チケットか否かの判定
	/// </summary>
	/// <returns><c>true</c>, if possible ticket gacha result was ised, <c>false</c> otherwise.</returns>
	/// <param name="_ticketInfoData">使用するチケット情報.</param>
	/// <param name="_drawCount">引く回数.</param>
	public bool IsPossibleTicketGachaResult(ref TicketInfoData _ticketInfoData, int _drawCount)
	{
		// Same as IsPossibleTicketGacha, except that the setting follows the draw count, so a
		// one-draw request never falls back to settingDataTimes.
		bool isPossible = true;
		bool hitFlg = false;

		_ticketInfoData.ticketId = DEFAULTRARETICKETID;
		_ticketInfoData.ticketMessage = null;

		// 表示設定にチケットＩＤ指定がある場合はそちらを所持数表示
		if (_drawCount == 1 && isSettingDataOnce() && settingDataOnce.ticketId != 0) {
			_ticketInfoData.ticketId = settingDataOnce.ticketId;
			_ticketInfoData.ticketCost = settingDataOnce.costTicket;
			_ticketInfoData.ticketMessage = settingDataOnce.ticketMessage;
			hitFlg = true;

		} else if (_drawCount > 1 && isSettingDataTimes() && settingDataTimes.ticketId != 0) {
			_ticketInfoData.ticketId = settingDataTimes.ticketId;
			_ticketInfoData.ticketCost = settingDataTimes.costTicket;
			_ticketInfoData.ticketMessage = settingDataTimes.ticketMessage;
			hitFlg = true;

		}

		_ticketInfoData.ticketNum = GetGachaTicketCount(_ticketInfoData.ticketId, ref _ticketInfoData.ticketName);

		// 設定がデフォルトのレアチケットで 使用できない場合はガチャ実行できない
		if (!hitFlg && _ticketInfoData.ticketId == DEFAULTRARETICKETID && use_rare_ticket == 0) {
			isPossible = false;
		}

		return isPossible;
	}

	/// <summary>
	/// 条件判定
	/// </summary>
	/// <returns><c>true</c>, if gacha exec was checked, <c>false</c> otherwise.</returns>
	/// <param name="_drawCount">引く回数.</param>
	/// <param name="_conditionType">使用する条件.</param>
	/// <param name="_resultData">説明テキストなど.</param>
	public bool CheckGachaExec(int _drawCount, CONDITIONTYPE _conditionType, ref CheckResultData _resultData) {
		bool ret = false;

		// Stored first so SetDialogText can later branch on the chosen condition.
		_resultData.conditionType = _conditionType;
		// Read for every condition, though only the jewel branches use it.
		int currentJewel = GetJewelNum();

		// 条件
		switch (_conditionType) {
		case CONDITIONTYPE.NOMAL:
			switch (type) {
			case TYPE.FREE:
				// isFirst skips the balance check; otherwise points must cover costP per draw, so
				// 1000 points with costP 200 allows exactly 5 draws.
				if (isFirst || (Singleton<UserStatus>.GetInstance().playerState.gacha >= (costP * _drawCount))) {
					ret = true;
				} else {
					_resultData.errType = ERROR_TYPE.SHORTAGE_POINT;
					// ダイアログ用メッセージ設定
					_resultData.dialogTitle = "ポイント不足";
					_resultData.dialogMsg = "\nガチャptが不足しているためガチャを引けません。";
				}
				break;
			case TYPE.JEWEL:
			case TYPE.TOLL_JEWEL:
				if (currentJewel >= (costCP * _drawCount)) {
					ret = true;
				} else {
					_resultData.SetJewelErrMsg(type == TYPE.TOLL_JEWEL);
				}
				break;
			}
			break;
		case CONDITIONTYPE.SALE:
		case CONDITIONTYPE.MARKUP:
			// ガチャ設定に1回・10回毎に消費数値のチェック
			if (_drawCount == 1) {
				// The setting price is checked as a whole against the balance, not per draw; a
				// missing setting or a price of 0 fails with the jewel error.
				if (isSettingDataOnce() && settingDataOnce.costCP != 0
                    && currentJewel >= settingDataOnce.costCP) {
					ret = true;
				}
			} else if (_drawCount > 1) {
				if (isSettingDataTimes() && settingDataTimes.costCP != 0
                    && currentJewel >= settingDataTimes.costCP) {
					ret = true;
				}
			}
			if (ret == false) {
				_resultData.SetJewelErrMsg(type == TYPE.TOLL_JEWEL);
			}
			break;
		case CONDITIONTYPE.TICKET:
			// 基本ティケットＩＤを所持確認
			_resultData.ticketId = DEFAULTRARETICKETID;
			_resultData.ticketNum = GetGachaTicketCount(_resultData.ticketId, ref _resultData.ticketName);
			if (_resultData.ticketNum >= _drawCount) {
				ret = true;
			} else {
				_resultData.SetTicketErrMsg();
			}
			break;
		case CONDITIONTYPE.TICKET_ONLY:
		case CONDITIONTYPE.SP_TICKET_ONLY:
			if (_drawCount == 1) {
				if (isSpecialTicketGacha()) {
					_resultData.ticketId = settingDataOnce.ticketId;
					_resultData.ticketNum = GetGachaTicketCount(_resultData.ticketId, ref _resultData.ticketName);
					// Both the draw count and costTicket must be covered: holding 5 tickets for 10
					// draws with costTicket 1 fails the first test and keeps ret false.
					if (_resultData.ticketNum >= _drawCount) {
						ret = (_resultData.ticketNum >= settingDataOnce.costTicket);
					}
				}
			} else if (_drawCount > 1) {
				if (isSpecialTicketGachaTimes()) {
					_resultData.ticketId = settingDataTimes.ticketId;
					_resultData.ticketNum = GetGachaTicketCount(_resultData.ticketId, ref _resultData.ticketName);
					if (_resultData.ticketNum >= _drawCount) {
						ret = (_resultData.ticketNum >= settingDataTimes.costTicket);
					}
				}
			}
			if (ret == false) {
				_resultData.SetTicketErrMsg();
			}
			break;
		}

		// Limits are checked only after payment passes. Short-circuiting skips the present-box
		// check when the draw limit aborts, and each check writes its own error over the fields.
		if (ret) {
			if (CheckGachaLimit(_drawCount, ref _resultData) || CheckPresentBoxLimit(_drawCount, ref _resultData)) {
				ret = false;
			}
		}

		// Because the dialog text is built only here, a failed check leaves the error title and
		// message in _resultData instead.
		if (ret) {
			// 説明テキスト作成
			SetDialogText(_drawCount, ref _resultData);
		}

		return ret;
	}

	/// <summary>
	/// チケットガチャ時、お知らせ表示用情報
	/// </summary>
	public class TicketInfoData {
		public int ticketId;
		public int ticketCost;
		public int ticketNum;
		public string ticketName;
		public string ticketMessage;
		public TicketInfoData()
		{
			ticketId = 0;
			ticketCost = 1;
			ticketNum = 0;
			ticketName = string.Empty;
			ticketMessage = null;
		}
	}

	/// <summary>
	/// ガチャ実行前の条件判定時の返り値.
	/// 注意メッセージ、エラーメッセージ等.
	/// </summary>
	public class CheckResultData {
		/// <summary>
		/// A single instance is passed by ref through CheckGachaExec and its helpers, each adding
		/// or overwriting fields as the checks proceed.
		/// </summary>
		public CONDITIONTYPE conditionType;
		public ERROR_TYPE errType;
		public int ticketId;
		public int ticketNum;
		public string ticketName;
		public string dialogTitle;
		public string dialogMsg;

		public CheckResultData()
		{
			conditionType = CONDITIONTYPE.NONE;
			errType = ERROR_TYPE.NONE;
			ticketId = 0;
			ticketNum = 0;
			ticketName = null;
			dialogTitle = null;
			dialogMsg = null;
		}

		public void SetJewelErrMsg(bool isToll)
		{
			// Picks the TOLL_JEWEL wording and error type when true, otherwise the ordinary jewel
			// ones.
			if (isToll) {
				errType = ERROR_TYPE.SHORTAGE_TOLL_JEWEL;
				dialogTitle = "有償夢石不足";
				dialogMsg = "\n有償夢石が不足しているためガチャを引けません。";
			} else {
				errType = ERROR_TYPE.SHORTAGE_JEWEL;
				dialogTitle = "夢石不足";
				dialogMsg = "\n夢石が不足しているためガチャを引けません。";
			}
		}

		public void SetTicketErrMsg()
		{
			errType = ERROR_TYPE.SHORTAGE_TICKET;
			dialogTitle = "チケット不足";
			dialogMsg = "\nチケットが不足しているためガチャを引けません。";
		}
	}

	/// <summary>
	/// 既定料率判定用.
	/// </summary>
	public class RateData {
		public CardData.RARITY rarity;	//!< レア度
		public float rate;				//!< 料率
	}

	/// <summary>
	/// 1回・10回時の判定基準
	/// </summary>
	public class SettingData {
        /// <summary>
        /// A nonzero ID is what makes this setting count as present.
        /// </summary>
        public int gachaSettingId;	//!< ガチャ設定ID
		public int costCP;			//!< 消費ガチャ夢石
		public int drawCounts;		//!< マルチが使用、引く回数
		/// <summary>
		/// -1 means unlimited; 0 or below blocks further draws.
		/// </summary>
		public int canPlayCounts;	//!< 実行制限数
		public int addItemCounts;	//!< 追加キャスト数
		/// <summary>
		/// Each extra kind needs a free present-box slot before a jewel draw.
		/// </summary>
		public int addItemKinds;	//!< 追加アイテム種類
		public int ticketId;		//!< 使用ガチャチケットＩＤ
		public int costTicket;		//!< 消費枚数
		/// <summary>
		/// Unix seconds; a 0 in either this or endTime turns the period check off.
		/// </summary>
		public ulong startTime;		//!< 表示開始時間
		public ulong endTime;		//!< 表示終了時間
		public string message;		//!< 表示する注意文
		public string ticketMessage;		//!< チケット時のみ表示する注意文
	}

	/// <summary>
	/// タブ情報
	/// </summary>
	public class GachaTabInfoData {
		/// <summary>
		/// Max means no tab has been assigned yet.
		/// </summary>
		public TabType tabType;				//!< タブ種類
		public int index;					//!< 選択中ガチャIndex
		public int gachaID;					//!< 選択中ガチャID(スクロール即反映でないため)
		public List<GachaData> gachaList;	//!< ガチャ一覧

		public GachaTabInfoData() {
			tabType = TabType.Max;
			index = 0;
			gachaID = 0;
			gachaList = new List<GachaData>();
		}
		/// <summary>
		/// Keeps the same list instance and empties it, so outside references to gachaList see the
		/// cleared list.
		/// </summary>
		public void Init(TabType _tabType) {
			tabType = _tabType;
			index = 0;
			gachaID = 0;
			gachaList.Clear();
		}
	}

    /// <summary>
    /// 企画バナー
    /// </summary>
    public class Banner {
        public int gachaID;			//!< ガチャID
        public int costP;			//!< ガチャ消費ｐｔ
        public int costCP;			//!< ガチャ消費夢石
        public string bannerImage;	//!< バナー画像asset名
        public string title;		//!< 説明文
	}

    /// <summary>
    /// ガチャ演出
    /// </summary>
    public class Commercial {
        public int gachaID;		//!< ガチャID
        public int cardMstID;	//!< キャストマスターID
        public int index;		//!< 確率上昇対象キャストごとのidx
        public string img;		//!< キャスト立ち絵asset名
        public string text;		//!< 演出テキスト
    }
}
