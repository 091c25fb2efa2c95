/*
 * Loads one of six textures from Resources for a visitor type and facing, sizes the texture widget
 * to match it and sets its depth.
 */
using System;
using UnityEngine;

/// <summary>
/// 人間描画用helper
/// </summary>
public class AulaCtrl : MonoBehaviour {

	const string currentPath = "DORVELIO/Theater/";

	static String[] resName = {"aula_a_angle_normal_normal","aula_a_back_normal_normal","aula_b_angle_normal_normal","aula_b_back_normal_normal","aula_c_angle_normal_normal","aula_c_back_normal_normal"};
	
	UITexture m_tex;

	public void SetTexture( VisitorMain.VISITOR_TYPE type_, VisitorMain.VISITOR_DIRE dire_, int depth_ )
	{
		if( m_tex == null )
		{
			m_tex = transform.GetSafeComponent<UITexture>();
		}
		
		// Each type has two facings, so type 1 with facing 1 gives index 3.
		int idx = (int)type_ * 2 + (int)dire_;
		Texture tex = (Texture)Resources.Load( currentPath + resName[ idx ] );

		m_tex.mainTexture = tex;
		m_tex.width = tex.width;
		m_tex.height = tex.height;
		m_tex.depth = depth_;
	}
}
