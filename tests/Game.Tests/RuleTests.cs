using System.Collections;
using UnityEngine;
using Xunit;

[Collection("game")]
public class RuleTests
{
	// WebGUI opens its web view on the given URL and rect, answers a page's `dorbetor` call through the handler the game
	// added (quoting the page's callback name), ignores calls it has no handler for, escapes the URLs it loads, and
	// reports the native load state to its end callbacks.
	[Fact]
	public void WebGuiLoadsItsUrlAndAnswersThePage()
	{
		WebGUI.Destroy();   // a news window an earlier screen opened
		Program.Frames(1);
		WebGUI.Init("http://127.0.0.1/GUI/index.html", new Rect(10, 20, 300, 400));
		Program.Frames(1);
		WebViewObject view = Object.FindObjectOfType<WebViewObject>();
		try {
			Assert.Equal("http://127.0.0.1/GUI/index.html", view.url);
			Assert.Equal(new[] { 10, 20, Screen.width - 310, Screen.height - 420 }, new[] { view.marginLeft, view.marginTop, view.marginRight, view.marginBottom });
			Assert.True(view.visibility);

			WebGUI.addFunction("Echo", args => new Hashtable { { "v", args[0] } });
			view.callback(WWW.EscapeURL("{\"f\":\"Echo\",\"a\":[\"x\"],\"h\":\"cb'1\"}"));
			Assert.Equal("dorbetor.callback('cb\\'1',{\"v\":\"x\"});", view.evaluated[view.evaluated.Count - 1]);
			int count = view.evaluated.Count;
			view.callback(WWW.EscapeURL("{\"f\":\"Missing\",\"a\":[],\"h\":\"cb2\"}"));
			view.callback(WWW.EscapeURL("Browser?http://127.0.0.1/help"));
			Assert.Equal(count, view.evaluated.Count);

			WebGUI.load("page'2.html");
			Assert.Equal("dorbetor.load('page\\'2.html');", view.evaluated[view.evaluated.Count - 1]);

			int ended = 0;
			WebGUI.addOnEnd(code => ended = code);
			Assert.False(WebGUI.isReady() || WebGUI.isError());
			Object.FindObjectOfType<WebGUI>().setLoadedStateFromNative("-3");
			Assert.True(WebGUI.isError());
			Assert.Equal(-3, ended);
		} finally {
			WebGUI.Destroy();
			Program.Frames(1);
		}
		Assert.Null(Object.FindObjectOfType<WebViewObject>());
	}

	class Waiter : MonoBehaviour
	{
		public bool done;
		public IEnumerator Start() { yield return MonoSingleton<RequestManager>.GetInstance().WaitForRequesting(this); done = true; }
	}

	// A coroutine waiting on RequestManager.WaitForRequesting goes on only once every request flag is down; and
	// Dorbetor.Scene.LoadLevel with a buffer scene shows the buffer first and loads the asked scene only on its second update.
	[Fact]
	public void WaitsHoldUntilRequestsEndAndSceneLoadsThroughTheBuffer()
	{
		Scene.Booted();
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();
		rm.setRequest("RuleTests", true);
		Waiter waiter = new GameObject("Waiter").AddComponent<Waiter>();
		try {
			Program.Frames(5);
			Assert.False(waiter.done);
		} finally {
			rm.setRequest("RuleTests", false);
		}
		Program.Frames(2);
		Assert.True(waiter.done);
		Object.Destroy(waiter.gameObject);

		Dorbetor.Scene.Init("Sample");
		try {
			Dorbetor.Scene.LoadLevel("Title");
			Program.Frames(1);
			Assert.Equal("Sample", Application.loadedLevelName);
			Assert.NotNull(Object.FindObjectOfType<Dorbetor.Scene>());
			Program.Frames(1);
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.Null(Object.FindObjectOfType<Dorbetor.Scene>());
		} finally {
			Dorbetor.Scene.Init(null);
		}
	}

	// A story script run by StorySceneView: a "text" line shows its text a letter every `speed` seconds (a colour tag at once),
	// SkipText shows the rest, and "move" lines read positions as names (L, C, R in any case) or "x y", one or two of them.
	[Fact]
	public void StoryScriptShowsTextLetterByLetterAndMovesToScriptPositions()
	{
		Scene.Booted();
		Program.Open("Sample");
		StorySceneView view = Object.FindObjectOfType<SampleController>().transform.SafeFind("RuleStory").GetSafeComponent<StorySceneView>();
		view.SetScript("0\r\ntext\t\t0.1\t\tAB[ff0000]CD\r\nmove\ttext\tlinear\t0\t0.1\tr\t\r\n"
			+ "1\r\ntext\t\t0.1\t\tlong line\r\nmove\ttext\tlinear\t0\t0.1\tL\t-10\t20\t\r\n");
		view.SetScene(0);
		UILabel label = view.TextAreaAnim.GetComponent<UILabel>();
		var shown = new System.Collections.Generic.List<string> { label.text };
		Assert.True(GameFixture.RunUntil(() => {
			if (shown[shown.Count - 1] != label.text) shown.Add(label.text);
			return !view.isTextActive();
		}, 120));
		string head = view.TextAreaAnim.head;
		Assert.Equal(new[] { "", "A", "AB", "AB[ff0000]C", "AB[ff0000]CD" }, shown.ConvertAll(t => t.Substring(head.Length)));
		Assert.True((new Vector3(289, 0, 0) - view.TextAreaBase.transform.localPosition).magnitude < 0.01f);

		view.SetScene(1);
		Assert.True((new Vector3(-289, 0, 0) - view.TextAreaBase.transform.localPosition).magnitude < 0.01f);
		Program.Frames(7);
		Assert.Equal(head + "l", label.text);
		view.SkipText();
		Assert.Equal(head + "long line", label.text);
		Assert.False(view.isTextActive());
		Program.Frames(10);
		Assert.True((new Vector3(-10, 20, 0) - view.TextAreaBase.transform.localPosition).magnitude < 0.01f);
		Program.Open("Title");
	}

	// TweenDispCtrl on the project's TweenBase: Show runs from -> to over its duration and then runs its show callback once and
	// turns its colliders on; Hide turns them off at once, runs back, runs its hide callback and hides the object.
	[Fact]
	public void TweenDispCtrlShowsAndHidesOverItsDuration()
	{
		var go = new GameObject("RuleDisp");
		go.SetActive(false);
		TweenDispCtrl disp = go.AddComponent<TweenDispCtrl>();
		int shown = 0, hidden = 0;
		disp.duration = 0.5f;
		disp.from = new Vector3(0, -100, 0);
		disp.to = Vector3.zero;
		disp.onFinishedShow = new EventDelegate(() => shown++);
		disp.onFinishedHide = new EventDelegate(() => hidden++);
		disp.ctrlColliderList = new[] { go.AddComponent<BoxCollider>() };
		try {
			disp.Show();
			Program.Frames(15);
			Assert.InRange(go.transform.localPosition.y, -55f, -45f);
			Assert.Equal(0, shown);
			Program.Frames(20);
			Assert.True(disp.IsShow());
			Assert.Equal(1, shown);
			Assert.True(disp.ctrlColliderList[0].enabled);

			disp.Hide();
			Assert.False(disp.ctrlColliderList[0].enabled);
			Program.Frames(15);
			Assert.True(go.activeSelf);
			Program.Frames(20);
			Assert.True(disp.IsHide());
			Assert.False(go.activeSelf);
			Assert.Equal(new[] { 1, 1 }, new[] { shown, hidden });
		} finally {
			Object.Destroy(go);
		}
	}

	// ItemShop's banner pager (ScrollViewLoopCtrl over the ad copies, not their inactive template): with two ads the game adds two
	// more copies; it turns a page itself after a while, and turning back from the first page wraps to the last. The ad the game
	// names (GetPageNo() % ads, its page dot) is the one shown at the pager's start.
	[Fact]
	public void ItemShopBannerPagerTurnsAndWrapsAround()
	{
		ItemShopMainBaseMain shop = Jobs.Open<ItemShopMainBaseMain>("ItemShop", m => m.isActiveAndEnabled && Jobs.Idle());
		Transform panel = shop.transform.Find("RimitedBase/BaseFrame/ItemBase/BgBase/ClipPanel");
		Transform dots = shop.transform.Find("RimitedBase/BaseFrame/PagePositionFrame2");
		ScrollViewLoopCtrl pager = panel.GetComponent<ScrollViewLoopCtrl>();
		var seen = new System.Collections.Generic.List<string>();
		System.Action turned = () => {
			int from = pager.GetPageNo();
			Assert.True(GameFixture.RunUntil(() => !pager.IsWorking() && pager.GetPageNo() != from, 400));
			string shown = "", dot = "";
			for (int i = 0; i < panel.childCount; i++) {
				Transform c = panel.GetChild(i);
				if (c.gameObject.activeSelf && Mathf.Abs(c.localPosition.x) < 1f) shown += c.name[0];
			}
			for (int i = 0; i < dots.childCount; i++) if (dots.GetChild(i).GetComponent<UISprite>().spriteName == "musical_active") dot += i;
			seen.Add(pager.GetPageNo() + ":" + shown + ":" + dot);
		};
		turned();
		pager.OnClickPageScrollBack();   // the left arrow, as the scene wires it
		turned();
		pager.OnClickPageScrollBack();
		turned();
		Assert.Equal(new[] { "1:1:1", "0:0:0", "3:1:1" }, seen);
	}
}
