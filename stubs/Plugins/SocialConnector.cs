// Stand-in for the SocialConnector share plug-in: records and logs what is shared; no share sheet opens.
using System.Collections.Generic;
using UnityEngine;

public static class SocialConnector
{
	public class Shared { public string text, url, imagePath; }

	public static readonly List<Shared> shared = new List<Shared>();

	public static void Share(string text, string url, string imagePath)
	{
		shared.Add(new Shared { text = text, url = url, imagePath = imagePath });
		Debug.Log("SocialConnector.Share: " + text + " " + url + " " + imagePath);
	}
}
