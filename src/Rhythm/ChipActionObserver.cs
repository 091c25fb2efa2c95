/*
 * Supplies a corner position by index and whether an action is active.
 */
using UnityEngine;

namespace Rhythm
{
	public interface ChipActionObserver
	{
		Vector3 GetCornerPos( int index );
		bool IsAction();
	}
}
