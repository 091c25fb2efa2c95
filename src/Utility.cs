/*
 * Static helpers shared by the UI. There are colour constants, each paired with the same RGBA as
 * an NGUI [RRGGBBAA] tag. There are screen-orientation locking, quaternion rotation and recursive
 * child lookup. The time helpers compare against UserStatus's playerBasic.now() for remaining and
 * elapsed times, build short time strings and convert Unix seconds against a UTC epoch. CRI cue
 * sheets are registered from a fixed folder. Message text has its [br] and named colour tags
 * replaced with NGUI markup.
 */
using System;
using UnityEngine;

public static class Utility
{
	/// <summary>
	/// Kind Utc, so UnixTime2DateTime returns UTC values.
	/// </summary>
	public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	/// <summary>
	/// Each Color32 must match its string twin: 194,4,255,255 is written C2 04 FF FF in the tag.
	/// </summary>
	public static readonly Color32 ColorDefaultText = new Color32(0, 0, 0, byte.MaxValue);
	public static readonly string ColorDefaultTextStr = "[000000FF]";

	public static readonly Color32 ColorStoneText = new Color32(194, 4, 255, 255);
	public static readonly string ColorStoneTextStr = "[C204FFFF]";

	public static readonly Color32 ColorParameterUp = new Color32(240, 140, 0, 255);
	public static readonly string ColorParameterUpStr = "[F08C00FF]";

	public static readonly Color32 ColorParameterDown = new Color32(0, 156, 255, 255);
	public static readonly string ColorParameterDownStr = "[009CFFFF]";

	public static readonly Color32 ColorLevelUp = new Color32(87, 168, 32, 255);
	public static readonly string ColorLevelUpStr = "[57A820FF]";

	public static readonly Color32 ColorMainPink = new Color32(235, 84, 155, 255);
	public static readonly string ColorMainPinkUpStr = "[EB549BFF]";

	public static readonly Color32 ColorEventPointOnBlack = new Color32(0, 255, 75, 255);
	public static readonly string ColorEventPointOnBlackStr = "[00FF4BFF]";

	public static readonly Color32 ColorEventPointOnWhite = new Color32(19, 177, 66, 255);
	public static readonly string ColorEventPointOnWhiteStr = "[13B142FF]";


	public static void ScreenAutoRotateEnable(bool _enable)
	{
		if (_enable) {
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		else{
			// Locking sets the orientation to the value just read. Values other than these four
			// are left as they are.
			switch(Screen.orientation){
			case ScreenOrientation.Portrait:
				Screen.orientation = ScreenOrientation.Portrait;
				break;
			case ScreenOrientation.PortraitUpsideDown:
				Screen.orientation = ScreenOrientation.PortraitUpsideDown;
				break;
			case ScreenOrientation.LandscapeLeft:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;
			case ScreenOrientation.LandscapeRight:
				Screen.orientation = ScreenOrientation.LandscapeRight;
				break;
			}
		}
	}
	
	public static Vector3 rotateVector( Vector3 v, Quaternion q )
	{
		// num..num4 form the quaternion product q·(v,0), with num4 = -(q.xyz·v). The second step
		// multiplies by the conjugate of q. That equals q * v only when q is normalized.
		float num = q.w * v.x + q.y * v.z - q.z * v.y;
		float num2 = q.w * v.y + q.z * v.x - q.x * v.z;
		float num3 = q.w * v.z + q.x * v.y - q.y * v.x;
		float num4 = -q.x * v.x - q.y * v.y - q.z * v.z;
		Vector3 result;
		result.x = num4 * -q.x + num * q.w - num2 * q.z +
			num3 * q.y;
		result.y = num4 * -q.y + num2 * q.w - num3 * q.x +
			num * q.z;
		result.z = num4 * -q.z + num3 * q.w - num * q.y +
			num2 * q.x;
		return result;
	}
	
	
	
	public static Transform FindChild(Transform t, string name)
	{
		// Direct children are checked first. Then each child's subtree is searched depth first in
		// child order, so the first match in that order wins, and null means no match anywhere.
		Transform ret = t.FindChild(name);
		if (ret == null) {
			int num = t.childCount;
			for (int i = 0; i < num; i++) {
				ret = FindChild(t.GetChild(i), name);
				if (ret)
					break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// 残り時間を文字列で返す
	/// </summary>
	/// <returns><c>true</c>, if remain time was gotten, <c>false</c> otherwise.</returns>
	/// <param name="_endTime">_end time.</param>
	/// <param name="_remainTime">_remain time.</param>
	public static bool GetRemainTime(int _endTime, out string _remainTime)
	{
		// rem is in the same seconds base as playerBasic.now(). For example, 3725 gives "1:02:05"
		// and 125 gives "2:05".
		int rem = _endTime - Singleton<UserStatus>.GetInstance().playerBasic.now();
		
		if (rem > 3600) {
			_remainTime = string.Format ("{0}:{1:D2}:{2:D2}", rem / 3600, (rem / 60) % 60, rem % 60);
		} else {
			_remainTime = string.Format ("{0}:{1:D2}", (rem / 60) % 60, rem % 60);
		}
		
		// Returns true only when the end time is already past; rem of exactly 0 gives "0:00" and
		// false.
		if (rem < 0) {
			_remainTime = "0:00";
			return true;
		}
		return false;
	}
	
	public static int DateTime2UnixTime(DateTime dateTime)
	{
		// Subtract ignores DateTimeKind, so a local DateTime is counted as if it were UTC.
		// Fractional seconds are truncated toward zero.
		return (int)dateTime.Subtract(UnixEpoch).TotalSeconds;
	}
	
	public static DateTime UnixTime2DateTime(int unixTime)
	{
		return UnixEpoch.AddSeconds(unixTime);
	}
	
	public static DateTime UnixTime2LocalDateTime(int unixTime)
	{
		// ToUniversalTime leaves the UTC epoch unchanged, and ToLocalTime then shifts the result
		// to the device's time zone.
		return UnixEpoch.ToUniversalTime().AddSeconds(unixTime).ToLocalTime();
	}
	
	/// <summary>
	/// APRGタイムを渡す
	/// 経過時間を返す
	/// </summary>
	/// <returns>The elap sec.</returns>
	/// <param name="_beginTime">_begin time.</param>
	public static int GetElapSec(int _beginTime)
	{
		// _beginTime must use the same base as playerBasic.now(); a future begin gives a negative
		// result.
		return Singleton<UserStatus>.GetInstance().playerBasic.now() - _beginTime;
	}

	public static void GetElapTime(int _beginTime, out string _elapTime)
	{
		int elapSec = GetElapSec(_beginTime);
		_elapTime = MakeLimitTimeString(elapSec);
	}

	/// <summary>
	/// 時間制限の時間文字列を作る
	/// </summary>
	/// <param name="unixTimeSec">Unix time sec.</param>
	public static string MakeLimitTimeString(int unixTimeSec)
	{
		string str = string.Empty;
		// Only the largest unit is shown, truncated, and the thresholds are strict. 90000 gives
		// "1日", 86400 gives "24時間", 3600 gives "60分", 60 gives "60秒", and zero or negative gives
		// "0秒".
		if (unixTimeSec > 86400){
			str = (unixTimeSec / 86400) + "日";
		}
		else if (unixTimeSec > 3600){
			str = (unixTimeSec / 3600) + "時間";
		}
		else if (unixTimeSec > 60){
			str = (unixTimeSec / 60) + "分";
		}
		else if(unixTimeSec > 0){
			str = unixTimeSec + "秒";
		}
		else{
			str = "0秒";
		}
		
		return str;
	}
	

	/// <summary>
	/// ローカルのファイルを追加
	/// </summary>
	/// <param name="name">CueSheetのキー名.</param>
	/// <param name="acbFile">Acb file.</param>
	/// <param name="awbFile">Awb file.</param>
	/// <param name="binder">Binder.</param>
	public static void CriAtomAddCueSheetByLocal(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		// デフォルトのパスとファイル名を挿入
		string defaultPath = "CriSound/";
		// Both names get the same folder prefix, so "bgm.acb" becomes "CriSound/bgm.acb"; the
		// binder is passed through as is.
		acbFile = defaultPath + acbFile;
		awbFile = defaultPath + awbFile;

		CriAtom.AddCueSheet(name, acbFile, awbFile, binder);
	}

	/// <summary>
	/// Unitで改行は「\n」だがテキストファイルでは
	/// 利便性の観点から「[br]」にしている。
	/// ・UI上での利用可能な色をまとめたもの
	/// </summary>
	/// <returns>The mes string.</returns>
	public static string ConvMesString(string _src)
	{
		string work = _src;
		// Replace is case-sensitive and matches exact strings only, so "[Red]" and unknown names
		// stay as they are. Colour names become six-digit NGUI tags with no alpha.
		work = work.Replace("[br]","\n");
		work = work.Replace ("[white]", "[FFFFFF]");
		work = work.Replace ("[black]", "[000000]");
		work = work.Replace ("[gray]", "[969696]");
		work = work.Replace ("[red]", "[FA5064]");
		work = work.Replace ("[green]", "[14C800]");
		work = work.Replace ("[blue]", "[00AFFF]");
		work = work.Replace ("[yellow]", "[EBEB00]");
		return work;
	}
}
