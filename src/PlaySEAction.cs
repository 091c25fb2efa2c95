/*
 * Plays the set sound effect with the loop flag. It passes the log check flag when that is set and
 * the same-sound count otherwise.
 */
using UnityEngine;

public class PlaySEAction : MonoBehaviour 
{
	public TheaterSound.SE_LABEL seLabel;
	public bool isLogCheck = false;
	public int sameCheckCount = 0;
	public bool isLoop = false;

	public void Play()
	{
		if( isLogCheck )
		{
			MonoSingleton<TheaterSound>.GetInstance().PlaySE( seLabel,isLogCheck,isLoop );
		}
		else
		{
			MonoSingleton<TheaterSound>.GetInstance().PlaySE( seLabel,sameCheckCount,isLoop );
		}
	}
}
