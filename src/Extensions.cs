using UnityEngine;
using Dorbetor;
/// <summary>
/// Provides C# friendly alternative functions for commonly used Unity functions.
/// </summary>

public static class Extensions
{
	/// <summary>
	/// Convenience function that lets us throw an informative error message when something expected to exist doesn't
	/// exist.
	/// </summary>
	public static T GetSafeComponent<T>(this GameObject obj) where T : MonoBehaviour
	{
		// Logs instead of throwing, so callers can still get null and must check it.
		T newComponent = obj.GetComponent<T>();
		if (newComponent == null)
		{
			Log.e("Expected to find component of type " + typeof(T) + " but found none at " + obj);
		}
		return newComponent;
	}

	public static T GetSafeComponent<T>(this Transform obj) where T : MonoBehaviour
	{
		T newComponent = obj.GetComponent<T>();
		if (newComponent == null)
		{
			Log.e("Expected to find component of type " + typeof(T) + " but found none at " + obj);
		}
		return newComponent;
	}

	/// <summary>
	/// Logs and returns null when no child matches the name or path.
	/// </summary>
	public static Transform SafeFind(this Transform obj , string _name)
	{
		Transform	t	=	obj.Find(_name);
		if (t == null)
		{
			Log.e("Can't find transform " + _name + " in " + obj);
		}
		return t;
	}

}
