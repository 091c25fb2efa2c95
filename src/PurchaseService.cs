/*
 * Wraps the purchase and receipt-verification plugins behind one persistent singleton, and passes
 * their callbacks on to every listener registered through init. init creates the hidden
 * GameObject, and its Awake connects cbWrap and pcbWrap to the plugins. On each frame, Update
 * either re-reads the pending transaction or lets PurchaseWrap.update drain the queued payment
 * statuses. PURCHASED or VERIFY statuses send the receipt to PaymentVerify, and OnPaymentVerify
 * then finishes the purchase on success and re-reads the transaction. The static hasTransaction
 * and checkVerifyData are shared by all three classes, and buyProduct is refused until a check has
 * set hasTransaction to No.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dorbetor;

public class PurchaseService : MonoBehaviour
{
    /**
     * @name	CheckTransaction
     * @brief	Purchase.getTransactionの結果を格納する列挙型構造体
     */
    public enum CheckTransaction
    {
        /// <summary>
        /// The last transaction query returned null, so a new purchase may start.
        /// </summary>
        No,						/* 取引はない or NULL */
        /// <summary>
        /// Held only while checkTransaction runs; if it is ever left set, Update runs the check
        /// again.
        /// </summary>
        Checking,				/* チェック中 */
        /// <summary>
        /// Also the start value and the value after destroy, so buying stays blocked until the
        /// first check finishes.
        /// </summary>
        Has,					/* 取引中 */
    }

    /**
     * @name	CallbackPack
     * @brief	初期化登録2連渡し
     */
    class CallbackPack
    {
        /// <summary>
        /// Either member may be null; every dispatch loop skips a null member.
        /// </summary>
        public PurchaseInterface cb;			/* 決済コールバック */
        public PaymentVerifyInterface pcb;		/* 決済検証コールバックデリゲート */
    }

    /**
     * @name	PurchaseWrap
     * @brief	Purchaseクラス型ラップ
     */
    class PurchaseWrap : PurchaseInterface
    {
        /* 通知された決済状態のキュー */
        Queue<Purchase.PAYMENT_TRANSACTION> mTransactionStack  = new Queue<Purchase.PAYMENT_TRANSACTION>();

        private int mGetTransactionTimer = (int)Time.realtimeSinceStartup;
        private readonly int TGetTime = 3;

        /**
         * @fn	void update()
         * @breif	毎フレーム呼んで、取引中なら一定間隔で取引状態を確認し、
         *	溜まった決済状態を処理する。
         */
        public void update()
        {
            // 取引中の決済情報チェック
            if (PurchaseService.hasTransaction == PurchaseService.CheckTransaction.Has)
            {
                // Both times are truncated to whole seconds, so with TGetTime 3 the test passes
                // only once the difference reaches 4: with the timer at 10, it passes at now 14
                // but not at 13.
                int now = (int)Time.realtimeSinceStartup;
                if (now - mGetTransactionTimer > TGetTime)
                {
                    // This may set hasTransaction to No, but the empty-queue handling below still
                    // runs this round.
                    PurchaseService.checkTransaction();
                    mGetTransactionTimer = now;
                    Log("transactionStack size " + mTransactionStack.Count);
                    // With no queued status but a pending transaction, the receipt decides: no
                    // receipt means the transaction can be closed, and a receipt means it still
                    // needs verifying.
                    if (mTransactionStack.Count <= 0)
                    {
                        Log("not transactionStack");
                        string receiptdata = Purchase.getReceiptData();
                        if (receiptdata == null)
                        {
                            Log("finishPurchase");
                            // Closes the transaction, then calls init with no listeners. That
                            // recreates the service object if it is gone and returns key 1 without
                            // registering anything.
                            Purchase.finishPurchase();
                            PurchaseService.init();
                        }
                        else
                        {
                            // checkVerifyData stays true until OnPaymentVerify clears it, so this
                            // periodic path keeps at most one verify request outstanding.
                            if (!checkVerifyData)
                            {
                                checkVerifyData = true;
                                PaymentVerify.verifyData(Singleton<UserStatus>.GetInstance().sKey.sid, receiptdata, Purchase.getSignature());
                            }
                        }
                    }
                }
            }

            // 決済情報チェック
            var retryStack = new Queue<Purchase.PAYMENT_TRANSACTION>();
            // Statuses that cannot be handled yet go to retryStack and are put back only after the
            // loop. Requeuing them inside the loop would spin forever within one frame on a
            // missing receipt.
            while (mTransactionStack.Count > 0)
            {
                Purchase.PAYMENT_TRANSACTION transaction = mTransactionStack.Dequeue();
                Log("calc transaction queue : " + transaction + " : " + hasTransaction);
                Log("calc transaction queue count : " + mTransactionStack.Count);

                // Any status not listed below is dequeued and dropped.
                switch (transaction)
                {
                case Purchase.PAYMENT_TRANSACTION.FAILED:				/* 失敗系は決済を終了するのみ */
                case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
                case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
                case Purchase.PAYMENT_TRANSACTION.CANCELED:				/* キャンセル */
                case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
                    // Failure, cancel and not-allowed statuses only close the transaction, without
                    // any verify request.
                    Purchase.finishPurchase();
                    break;

                case Purchase.PAYMENT_TRANSACTION.PURCHASED:
                case Purchase.PAYMENT_TRANSACTION.VERIFY:
                    string receiptdata = Purchase.getReceiptData();
                    // A missing receipt is retried on the next update call.
                    if (receiptdata == null)
                    {
                        Log("retry GetReceipt");
                        retryStack.Enqueue(transaction);
                    }
                    else
                    {
                        // Set here too, so that the periodic path sends no second request while
                        // this one is pending.
                        checkVerifyData = true;
                        PaymentVerify.verifyData(Singleton<UserStatus>.GetInstance().sKey.sid, receiptdata, Purchase.getSignature());
                    }
                    break;
                }
            }
            while (retryStack.Count > 0) mTransactionStack.Enqueue(retryStack.Dequeue());
        }

        /***********************************************************
         * Purchaseクラス->miboのコールバック関数
         ***********************************************************/

        /**
         * @fn	void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
         * @brief	年齢制限日付取得時のコールバック
         * @param1  処理結果
         * @param2  年
         * @param3  月
         * @param4  エラー時のコード(0はエラーではない)
         */
        public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
        {
            // The try encloses the whole loop, so an exception from one listener is logged and the
            // listeners after it miss this event.
            try {
                // The network code is appended only when it is positive; 0 means no error.
                Log("OnFindAgeLimitRequest: " + status + (neterr_code <= 0 ? string.Empty : "  netstate: " + neterr_code));

                // Listeners must not call init or dest from inside a callback, because changing
                // initKey while it is being enumerated makes the foreach throw.
                foreach (KeyValuePair<int, PurchaseService.CallbackPack> wraps in PurchaseService.initKey)
                {
                    if (wraps.Value == null || wraps.Value.cb == null) continue;
                    wraps.Value.cb.OnFindAgeLimitRequest(status, year, month, neterr_code);
                }
            } catch (Exception e) {
                Debug.Log("OnFindAgeLimitRequest err " + e);
            }
        }

        /**
         * @fn	void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
         * @brief	年齢制限日付更新時のコールバック
         * @param1  処理結果
         * @param2  エラー時のコード(0はエラーではない)
         */
        public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
        {
            try {
                Log("OnUpdateAgeLimitRequest: " + status + (neterr_code <= 0 ? string.Empty : "  netstate: " + neterr_code));

                foreach (KeyValuePair<int, PurchaseService.CallbackPack> wraps in PurchaseService.initKey)
                {
                    if (wraps.Value == null || wraps.Value.cb == null) continue;
                    wraps.Value.cb.OnUpdateAgeLimitRequest(status, neterr_code);
                }
            } catch (Exception e) {
                Debug.Log("OnUpdateAgeLimitRequest err " + e);
            }
        }

        /**
         * @fn	OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code)
         * @brief	課金商品リストリクエスト完了時のコールバック
         * @param1  処理結果
         * @param2  取得した商品情報の配列
         * @param3  エラー時のコード(0はエラーではない)
         */
        public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code)
        {
            // Same forwarding as the age-limit callbacks; data is handed unchanged to every
            // listener.
            try {
                Log("OnProductsListRequest: " + status + (neterr_code <= 0 ? string.Empty : "  netstate: " + neterr_code));

                foreach (KeyValuePair<int, PurchaseService.CallbackPack> wraps in PurchaseService.initKey)
                {
                    if (wraps.Value == null || wraps.Value.cb == null) continue;
                    wraps.Value.cb.OnProductsListRequest(status, data, neterr_code);
                }
            } catch (Exception e) {
                Debug.Log("OnProductsListRequest err " + e);
            }

        }

        /**
         * @fn	OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code)
         * @brief	購入できなかった時の通知
         * @param1  理由
         * @param2  エラー時のコード(0はエラーではない)
         */
        public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code)
        {
            try {
                Log("OnCouldBuyPaymentFailed: " + status + (neterr_code <= 0 ? string.Empty : "  netstate: " + neterr_code));

                foreach (KeyValuePair<int, PurchaseService.CallbackPack> wraps in PurchaseService.initKey)
                {
                    if (wraps.Value == null || wraps.Value.cb == null) continue;
                    wraps.Value.cb.OnCouldBuyPaymentFailed(status, neterr_code);
                }
            } catch (Exception e) {
                Debug.Log("OnCouldBuyPaymentFailed err " + e);
            }

        }

        /**
         * @fn	void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
         * @brief	課金状態の通知。状態はキューに積み、update()で処理する
         * @param1  課金状態
         */
        public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
        {
            try {
                Log("OnPaymentTransaction: " + status);

                foreach (KeyValuePair<int, PurchaseService.CallbackPack> wraps in PurchaseService.initKey)
                {
                    if (wraps.Value == null || wraps.Value.cb == null) continue;
                    wraps.Value.cb.OnPaymentTransaction(status);
                }

                // Listeners see the status before it is queued. If any listener throws, the
                // Enqueue is skipped and update never processes this status.
                mTransactionStack.Enqueue(status);
            } catch (Exception e) {
                Debug.Log("OnPaymentTransaction err " + e);
            }

        }

        /**
         * @fn	void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
         * @name 		SCTL情報取得
         */
        public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
        {
            // This callback has no try, so a listener exception propagates out of OnGetSCTL.
            Log("OnGetSCTL: " + status + (neterr_code <= 0 ? string.Empty : "  netstate: " + neterr_code));

            foreach (KeyValuePair<int, PurchaseService.CallbackPack> wraps in PurchaseService.initKey)
            {
                if (wraps.Value == null || wraps.Value.cb == null) continue;
                wraps.Value.cb.OnGetSCTL(status, url, neterr_code);
            }
        }
    }

    /**
     * @name	PaymentVerifyWrap
     * @brief	PaymentVerifyクラス型ラップ
     */
    class PaymentVerifyWrap : PaymentVerifyInterface
    {
        /**
         * @fn	void OnPaymentVerify(	PaymentVerify.STATUS_CODE status,
                        PaymentVerifyTypeData data,
                        int neterr_code,
                        PaymentVerify.Reconnector recon)
         * @brief	決済検証リクエスト完了時のデリゲート
         * @param1	Status		: 処理結果(SUCCESS, ALREADYで決済完了)
         * @param2	PaymentVerifyTypeData		: 商品情報
         * @param3  エラー時のコード(0はエラーではない)
         * @param4  再接続に利用するreconnectorです。
         */
        public void OnPaymentVerify(	PaymentVerify.STATUS_CODE status,
                                        PaymentVerifyTypeData data,
                                        int neterr_code,
                                        PaymentVerify.Reconnector recon)
        {
            Log("OnPaymentVerify: " + status + (neterr_code <= 0 ? string.Empty : "  netstate: " + neterr_code));
            // Cleared first, whatever the outcome, so that a later periodic check may send a new
            // verify request.
            checkVerifyData = false;

            // Both SUCCESS and ALREADY close the store transaction. Any other status leaves it
            // open, so hasTransaction stays Has and the periodic check in update tries again.
            if (status == PaymentVerify.STATUS_CODE.SUCCESS ||
                status == PaymentVerify.STATUS_CODE.ALREADY)
            {
                Purchase.finishPurchase();
            }

            // call each init
            foreach (KeyValuePair<int, PurchaseService.CallbackPack> wraps in PurchaseService.initKey)
            {
                // Only verify listeners are called here, and null pcb members are skipped.
                if (wraps.Value == null || wraps.Value.pcb == null) continue;
                try {
                    wraps.Value.pcb.OnPaymentVerify(status, data, neterr_code, recon);
                } finally {}
            }

            // Re-reads the transaction so that hasTransaction shows whether finishPurchase closed
            // it.
            PurchaseService.checkTransaction();
        }
    }

    /// <summary>
    /// Guards initSystem so the plugins are initialised once per instance.
    /// </summary>
    private bool mIsInit;
    /// <summary>
    /// True at start and after every pause or resume, which makes the next Update re-read the
    /// transaction.
    /// </summary>
    private bool mIsCheckTransaction = true;

    /// <summary>
    /// Shared by both wrappers: true while a verify request sent from update is waiting for
    /// OnPaymentVerify.
    /// </summary>
    private static bool checkVerifyData = false;

    /// <summary>
    /// Maps the key returned by init to its listeners; destroy replaces the whole dictionary.
    /// </summary>
    private static Dictionary<int, CallbackPack> initKey
        = new Dictionary<int, CallbackPack>();

    private static CheckTransaction hasTransaction = CheckTransaction.Has;

    /* singleton変数 */
    private static PurchaseService instance = null;
    /// <summary>
    /// Static, so the same wrapper and its queued statuses outlive a destroy and are handed to the
    /// plugins again by the next initSystem.
    /// </summary>
    private static PurchaseWrap cbWrap = new PurchaseWrap();
    private static PaymentVerifyWrap pcbWrap = new PaymentVerifyWrap();

    /// <summary>
    /// Set by initSystem so that the first checkTransaction also sends a verify request for a
    /// transaction already pending at startup.
    /// </summary>
    static bool initTranStep = false;

    /**
     * @name	init
     * @brief	Purchaseクラス->miboインスタンス初期化
     */
    public static int init(PurchaseInterface _cb = null, PaymentVerifyInterface _pcb = null) {
        // The returned key is what dest expects; without listeners it is 1 and nothing is
        // registered.
        Log("PurchaseService start");

        // AddComponent runs Awake at once, which stores the singleton and initialises the plugins.
        if (instance == null)
        {
            var gameobject = new GameObject("PurchaseService");
            gameobject.AddComponent<PurchaseService>();
        }

        // Key 1 is tried first. On a collision, random keys from 0 to 1000000 are drawn until a
        // free one is found, so a second registration while 1 is taken might get 482913.
        int key = 1;
        if (_cb != null || _pcb != null)
        {
            var pack = new CallbackPack();
            pack.cb = _cb;
            pack.pcb = _pcb;
            while (initKey.ContainsKey(key))
            {
                key = (int)(UnityEngine.Random.value * 1e6f);
            }
            initKey[key] = pack;
        }

        return key;
    }

    public static void dest(int id) {
        // Unknown or already removed ids are ignored.
        if (initKey.ContainsKey(id)) {
            initKey.Remove(id);
        }
    }

    /**
     * @name	destroy
     * @brief	Purchaseクラス->miboインスタンス破壊
     */
    public static void destroy() {
        // instance compares equal to null once its GameObject is destroyed, so a later init builds
        // a new one.
        if (instance != null)
        {
            GameObject.Destroy(instance.gameObject);
        }
        // Drops every registration, so keys from earlier init calls no longer match anything.
        initKey = new Dictionary<int, CallbackPack>();

        // Back to Has, so buying is blocked until the new instance has checked again.
        hasTransaction = CheckTransaction.Has;
    }

    /**
     * @name	isReady
     * @brief	Purchaseクラス->transaction情報取得可能か否か
     * @return trueでPurchaseService.getTransaction()可能
     */
    public static bool isReady() {
        return (instance != null && hasTransaction == CheckTransaction.No);
    }

    /**
     * @name	getProductsList
     * @brief	Purchaseクラス->miboインスタンスの商品リストを取得
     */
    public static void getProductsList() {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return ;
        }
        Purchase.getProductsList(Singleton< UserStatus >.GetInstance().sKey.sid);
    }

    /**
     * @name	getTransactionState
     * @brief	トランザクション状態を返す。初期化前に呼んだ場合はChecking
     */
    public static CheckTransaction getTransactionState() {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return CheckTransaction.Checking;
        }
        return hasTransaction;
    }

    /**
     * @name	buyProduct
     * @brief	Purchaseクラス->miboインスタンスの商品を購入する
     */
    public static void buyProduct(string products_id) {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return ;
        }
        // One purchase at a time: Checking or Has refuses the request with only a log entry and no
        // callback.
        if (hasTransaction != CheckTransaction.No)
        {
            Log("please wait isReady");
            return;
        }
        Purchase.buyProduct(Singleton<UserStatus>.GetInstance().sKey.sid, products_id);
    }

    /**
     * @name	getAge
     * @brief	Purchaseクラス->年齢課金制限の期限日付取得
     */
    public static void getAge() {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return ;
        }
        Purchase.findAgeLimitUserData(Singleton< UserStatus >.GetInstance().sKey.sid);
    }

    /**
     * @name	setAge(int year,int month)
     * @brief	Purchaseクラス->年齢課金制限の期限日更新
     */
    public static void setAge(int year, int month) {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return ;
        }
        // Year and month are sent as plain decimal strings, so month 3 becomes "3", not "03".
        Purchase.updateAgeLimitUserData(Singleton< UserStatus >.GetInstance().sKey.sid,
                                      string.Empty + year,
                                      string.Empty + month);
    }

    /**
     * @name	checkTransaction
     * @brief	アプリ起動時及びイベント毎に現在の課金情報を取得してくる
     */
    private static void checkTransaction()
    {
        // Re-entry guard while a query is in progress.
        if (hasTransaction == CheckTransaction.Checking)
            return;

        hasTransaction = CheckTransaction.Checking;
        Log("**** start getTransaction ****");

        // Any non-null transaction object counts as Has.
        CheckTransaction dat = (Purchase.getTransaction() != null ? CheckTransaction.Has : CheckTransaction.No);

        // 起動時の1回のみ
        if (initTranStep)
        {
            initTranStep = false;
            if (dat == CheckTransaction.Has)
            {
                PaymentVerify.verifyData(Singleton<UserStatus>.GetInstance().sKey.sid, Purchase.getReceiptData(), Purchase.getSignature());
            }
        }

        // Written last, so hasTransaction reads Checking for the whole query.
        hasTransaction = dat;

        Log(hasTransaction);
        Log("**** end getTransaction ****");
    }

    void Awake() {
        // Only the first instance stays; any duplicate destroys its own GameObject.
        if (instance == null) {
            instance = this;
            Scene.DontDestroyOnLoad(gameObject);
            initSystem();
        } else {
            GameObject.Destroy(gameObject);
        }
    }

    void OnDestroy() {
        // Tears down both plugins with the service object; a later init re-creates them through
        // Awake.
        Purchase.destroy();
        PaymentVerify.destroy();
        return;
    }

    void Update() {
        // A requested or unfinished check takes the frame, and queued statuses are processed only
        // on frames without one.
        if (mIsCheckTransaction || hasTransaction == CheckTransaction.Checking) {
            mIsCheckTransaction = false;
            checkTransaction();
        } else if (cbWrap != null) {
            cbWrap.update();
        }
    }

    void OnApplicationPause(bool pauseStatus) {
        Log("OnApplicationPause:" + ((!pauseStatus) ? "false" : "true"));
        // Both pausing and resuming schedule a fresh transaction check.
        mIsCheckTransaction = true;
    }

    /**
     * @name	initSystem
     * @brief	各クラスインスタンスの初期化
     */
    private void initSystem() {
        if (mIsInit) {
            return;
        }
        mIsInit = true;

        initTranStep = true;

        Purchase.enableSystemDialog(false);
        // Both plugins report to the static wrappers, which pass each event to whatever listeners
        // are in initKey at that moment.
        Purchase.init(gameObject, cbWrap);
        PaymentVerify.init(gameObject, pcbWrap);
    }

    /**
     * @name     Log
     * @brief    ログ関数
     */
    private static void Log(object mes)
    {
        Dorbetor.Log.i(mes);
    }
}
