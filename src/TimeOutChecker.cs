/*
 * Counts down a set number of seconds in Update, then disables itself and invokes a callback once
 * when the time reaches zero.
 */
using UnityEngine;

public class TimeOutChecker : MonoBehaviour
{
	private float			mTime;
	private EventDelegate.Callback	mCallback;

	private void Start()
	{
		// Disables the component at start when no check has been started, so Update does not count
		// down.
		if( mCallback == null && mTime <= 0f )
		{
			enabled = false;
		}
	}

	public void	StartCheck( float sec_, EventDelegate.Callback cb_ )
	{
		mTime		= sec_;
		mCallback	= cb_;
		enabled		= true;
	}

	public void	CancelCheck()
	{
		mTime		= 0f;
		mCallback	= null;
		enabled		= false;
	}

	public bool IsCheck()
	{
		return ( mTime > 0f );
	}

	private void Update()
	{
		// mTime drops by the frame time each Update, so 1.5 seconds at 60 fps fires on about the
		// 90th frame. The callback is cleared and the component disabled before cb runs, so cb may
		// call StartCheck again without its new state being overwritten.
		mTime -= Time.deltaTime;
		if( mTime > 0f )
		{
			return;
		}

		mTime = 0f;
		EventDelegate.Callback cb = mCallback;
		mCallback = null;
		enabled = false;
		if( cb != null )
		{
			cb();
		}
	}
}
