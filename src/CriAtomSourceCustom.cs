/*
 * Plays chosen cues from one cue sheet when the object starts, is clicked or is enabled. An empty
 * cue name turns that trigger off.
 */
using UnityEngine;



[AddComponentMenu("CRIWARE/CRI Atom Source Custom")]
public class CriAtomSourceCustom : MonoBehaviour
{

		[SerializeField]
		AdxSoundManager.CueSheetType m_cueSheet;
		
		[SerializeField]
		string m_onStartCueName = string.Empty;
		
		[SerializeField]
		string m_onClickCueName = string.Empty;
		
		[SerializeField]
		string m_onEnableCueName = string.Empty;
		
		void Awake ()
		{
				
		}

		void Start ()
		{
				
				if (m_onStartCueName != string.Empty) {
						AdxSoundManager.GetInstance().PlayAdx(m_cueSheet,m_onStartCueName);
				}
		}

		void Update ()
		{
				
		}

		void OnClick ()
		{
				if (m_onClickCueName == string.Empty)
				{
						return;
				}

				// A click plays its cue only while this component is enabled and a UIButton on the
				// same object reports isEnabled. With no UIButton, the click stays silent.
				if (!enabled)
				{
						return;	
				}
				
				UIButton btn = GetComponent<UIButton>();
				
				if (btn == null)
				{
						return;
				}
				
				if (!btn.isEnabled)
				{
						return;	
				}
				
				AdxSoundManager.GetInstance().PlayAdx(m_cueSheet,m_onClickCueName);
		}

		void OnEnable ()
		{
				// OnEnable runs before Start on the first activation, so both of those cues can
				// play at that moment.
				if (m_onEnableCueName == string.Empty) {
						return;
				}
	
				AdxSoundManager.GetInstance().PlayAdx(m_cueSheet,m_onEnableCueName);
		}
}
