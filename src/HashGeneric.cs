/*
 * A Hashtable with a typed getter: a missing key gives null, and a stored value of another type
 * throws InvalidCastException.
 */
using System.Collections;
using UnityEngine;

public class HashGeneric : Hashtable {

	public T Get<T>( object key_ ) where T : class
	{
		return (T)this[key_];
	}
}
