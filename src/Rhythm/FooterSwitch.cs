/*
 * Caches references to a footer button's parts: icon sprite, icon texture, info label, particle,
 * NG label and switch controller. Each is found by a fixed child path under the given transform,
 * and the constructor also sets the switch's sound cue.
 */
using UnityEngine;

namespace Rhythm
{
	internal class FooterSwitch
	{
		public GameObject	m_root;
		public UISprite		m_SpriteIcon;
		public UITexture	m_TextureIcon;
		public UILabel		m_LabelInfo;
		public GameObject	m_particle;
		public GameObject	m_ObjectNg;
		public ContainerSwitchCtrl	m_swtchCtrl; 

		public FooterSwitch( Transform tr )
		{
			m_root 			= tr.gameObject;
			// The sprite and texture come from the same MainIcon object, and either is null if
			// that component is absent.
			m_SpriteIcon 	= tr.FindChild("Container/SpriteBase/MainIcon").GetComponent<UISprite>();
			m_TextureIcon 	= tr.FindChild("Container/SpriteBase/MainIcon").GetComponent<UITexture>();
			m_LabelInfo 	= tr.FindChild("Container/SpriteBase/MainIcon/LabelInfo").GetComponent<UILabel>();
			m_particle 		= tr.FindChild("Container/SpriteBase/MainIcon/particle").gameObject;
			m_ObjectNg 		= tr.FindChild("Container/LabelNg").gameObject;
			m_swtchCtrl 	= tr.FindChild("Container/SpriteBase/ContainerSwitch").GetComponent<ContainerSwitchCtrl>();

			m_swtchCtrl.m_onSeName = "yt_80";
		}
	}
}
