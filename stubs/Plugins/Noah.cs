// Stand-in for the Noah ad/offer SDK (NoahUnity): no ad service here; calls do nothing and it answers that there is no ad.
using UnityEngine;

namespace NoahUnity
{
	public class Noah
	{
		public enum ResultState { NONE, COMPLETE, DONE, Success, RUNNING, TIME_OUT, ERROR, CANCEL, NETWORK_ERROR, MISSING_PARAM, WITHOUT_GUID, NO_AD }
		public enum BannerSize { ADV1_BANNER, BANNER_468x60 }
		public enum BannerEffect { NONE, RESPONSIVE_COMPACT }
		public enum Orientation { Portrait, Landscape }

		static readonly Noah instance = new Noah();
		public static Noah Instance { get { return instance; } }

		public static ResultState ConvertResultState(int value)
		{
			return System.Enum.IsDefined(typeof(ResultState), value) ? (ResultState)value : ResultState.NONE;
		}

		bool debug;
		string guid;

		public void SetDebugMode(bool on) { debug = on; }
		public string GetVersion() { return "stand-in"; }
		public void Connect(string consumerKey, string secretKey, string actionId) { }
		public void Commit(string actionId) { }
		public void SetGUID(string id) { guid = id; }
		public string GetNoahID() { return null; }
		public bool GetOfferFlag() { return false; }
		public void Offer(string publicId, Orientation orientation) { }
		public int GetRewardNum() { return 0; }
		public void GetRewardView(int index, int count) { }
		public bool GetBannerFlag() { return false; }
		public Vector2 GetBannerSize(BannerSize size) { return Vector2.zero; }
		public void ShowBannerView(BannerSize size, float x, float y) { }
		public void SetBannerEffect(BannerEffect effect) { }
		public void CloseBanner() { }
		public void Suspend() { }
		public void Resume() { }
		public void Close() { }
	}
}

public interface NoahHandlerInterface
{
	void OnCommit(string arg);
	void OnConnect(string arg);
	void OnDelete(string arg);
	void OnGetPoint(string arg);
	void OnGUID(string arg);
	void OnPurchased(string arg);
	void OnUsedPoint(string arg);
	void OnBannerView(string arg);
	void OnReview(string arg);
	void OnRewardView(string arg);
	void OnOffer(string arg);
	void OnShop(string arg);
	void NoahBannerWallViewControllerDidFnish(string arg);
	void NoahOfferViewControllerDidDisappear(string arg);
}
