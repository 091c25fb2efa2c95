/*
 * Holds sprites and materials assigned in the inspector for the rhythm scene; panels find it on
 * the RhythmController object and index into its arrays.
 */
using UnityEngine;

namespace Rhythm {
	public class RhythmReferenceData : MonoBehaviour
	{
		// ノーツ　マテリアル
		public Material[] m_spriteNoteMaterial = new Material[3] ;
		// ノーツ
		public Sprite[] m_spriteNote = new Sprite[3] ;
		// シャッターデータ
		public Sprite[] m_spriteShutter = new Sprite[3] ;
		public Sprite[] m_spriteSkillShutter = new Sprite[3] ;
		// スキルパネルデータ
		public Sprite[] m_spriteSkill = new Sprite[5] ;

		/// <summary>
		/// One sprite per decimal digit, indexed 0–9 by the card's love-level display.
		/// </summary>
		public Sprite[] m_spriteLoveNum = new Sprite[10] ;

		// 判定エフェクト
		public Sprite[] m_spriteResultEffect = new Sprite[5] ;

		/// <summary>
		/// Maps BRAVO through BOO to indices 0–4; any other value falls back to the BOO sprite at
		/// index 4.
		/// </summary>
		public Sprite GetTapResultEffect( MusicalData.NoteResult result ){
			switch( result ){
			case MusicalData.NoteResult.BRAVO:
				return m_spriteResultEffect[ 0 ] ;
			case MusicalData.NoteResult.GREAT:
				return m_spriteResultEffect[ 1 ] ;
			case MusicalData.NoteResult.SAFE:
				return m_spriteResultEffect[ 2 ] ;
			case MusicalData.NoteResult.BAD:
				return m_spriteResultEffect[ 3 ] ;
			case MusicalData.NoteResult.BOO:
				return m_spriteResultEffect[ 4 ] ;
			}
			return m_spriteResultEffect[ 4 ] ;
		}
	}
}
