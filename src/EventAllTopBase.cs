/// <summary>
/// Once the event is no longer enabled, shows the end-of-event texture and background on Awake and
/// starts loading the end image into that texture.
/// </summary>
public class EventAllTopBase : SystemCtrlBase
{
	private void Awake()
	{
		if (!EventDataAccessor.Common.isEventEnable)
		{
			base.transform.SafeFind("EventEndTex").gameObject.SetActive(true);
			UITexture safeComponent = base.transform.SafeFind("EventEndTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref safeComponent, "event_top_end");
			base.transform.SafeFind("EventEndBg").gameObject.SetActive(true);
		}
	}
}
