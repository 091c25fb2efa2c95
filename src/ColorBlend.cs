/*
 * Cycles a SpriteRenderer's color with coroutines. Update starts BlendOut first, then alternates
 * with BlendIn; each lerps over duration seconds, and BlendOut then waits delay seconds. The
 * fading flag keeps Update from starting a second blend while one runs. Without loop, finished
 * stops new blends once the first BlendOut ends.
 */
using UnityEngine;
using System.Collections;

public class ColorBlend : MonoBehaviour
{
		public SpriteRenderer m_spriteRenderer;
		public Color to_color;
		public Color from_color;
		public float duration = 0.5f;
		public float delay = 0.5f;
		public bool loop;
		
		enum BLENDTYPE
		{
				BLEND_IN,
				BLEND_OUT
		};
		
		private BLENDTYPE fadeType;
		private bool fading;
		private bool finished;
		
		void OnEnable ()
		{
				fadeType = BLENDTYPE.BLEND_OUT;
				fading = false;
				finished = false;
		}
		
		void Update ()
		{
				
				if (loop || (!loop && !finished)) {
						if (fadeType == BLENDTYPE.BLEND_IN && !fading) {
				
								StartCoroutine ("BlendIn");
						} else if (fadeType == BLENDTYPE.BLEND_OUT && !fading) {
				
								StartCoroutine ("BlendOut");
						}
				}
		}

		IEnumerator BlendIn ()
		{
				fading = true;
				finished = false;
				// The last sample lerps just under 1. For example, duration 0.5 with 0.2-second
				// frames samples t = 0, 0.4 and 0.8.
				for (float i = 0; i < duration; i += Time.deltaTime) {
						m_spriteRenderer.color = Color.Lerp (from_color, to_color, i / duration);
						yield return null;
				}
				fading = false;
				finished = true;
		 		fadeType = BLENDTYPE.BLEND_OUT;
		}

		IEnumerator BlendOut ()
		{
				fading = true;
				finished = false;
				for (float i = 0; i < duration; i += Time.deltaTime) {
						m_spriteRenderer.color = Color.Lerp (to_color, from_color, i / duration);
						yield return null;
				}
				yield return new WaitForSeconds (delay);
				fading = false;
				finished = true;
				fadeType = BLENDTYPE.BLEND_IN;
		}
		
}
