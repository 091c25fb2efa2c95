/*
 * Serializable holder for a name string and an int m_lv.
 */
using UnityEngine;

[System.Serializable]
public class TheaterParam
{
	public string m_name;
	public int m_lv;
}
