/*
 * Runs the tutorial intro. Setting loads idol model 1 unflipped, activates the object and fades
 * the panel in. OnFinishedStartAlpha then fills and shows the greeting bubble and switches the
 * mode to START.
 */
using UnityEngine;

public class FooterTutorialMain : MonoBehaviour
{
	private enum MODE
	{
		FADE_IN,
		START
	}

	private MODE m_mode;

	public void Setting()
	{
		base.transform.SafeFind("UIPanel/SDCharaPanel/SDChara").GetSafeComponent<SDCharaCtrl>()
			.ChangeIdolModel(1, false);
		base.gameObject.SetActive(true);
		base.transform.SafeFind("UIPanel").GetSafeComponent<TweenAlpha>()
			.PlayForward();
	}

	public void OnFinishedStartAlpha()
	{
		base.transform.SafeFind("UIPanel/SDCharaPanel/Comment/Board/Message").GetSafeComponent<UILabel>().text = "[000000]ようこそ！\nここがキミの劇場だよ！";
		base.transform.SafeFind("UIPanel/SDCharaPanel/Comment").gameObject.SetActive(true);
		m_mode = MODE.START;
	}

	public void OnTap()
	{
		MODE mode = m_mode;
		if (mode != MODE.FADE_IN && mode == MODE.START)
		{
			return;
		}
	}
}
