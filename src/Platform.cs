using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's bridge to the device. The daily bonus calendar, the notification setting, device
/// facts and the network check are real. Ads (full screen, feature view), more games, rating,
/// analytics and notification alarms are native services that are not rebuilt here: each call is
/// only recorded in serviceCalls and logged. Billing answers unpaid.
/// </summary>
public class Platform
{
	static Platform _instance = null;
	public static Platform Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Platform();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Every call to a service that is not rebuilt, e.g. "Billing gift0".
	/// </summary>
	public static List<string> serviceCalls = new List<string>();

	/// <summary>
	/// The full-screen exit view never shows (no ad service), so it never closes to call listener.
	/// </summary>
	public void RegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener listener)
	{
	}

	static void Record(string call)
	{
		serviceCalls.Add(call);
		Debug.Log("platform service: " + call);
	}

	#region daily bonus

	static int Today()
	{
		return (int)(DateTime.Now.Date.Ticks / GamePreferences.DAY);
	}

	/// <summary>
	/// The day to claim today, counted from 0 and growing past 6 while no day is missed, or -1
	/// once today is claimed. A missed day starts again at 0.
	/// </summary>
	public static int GetBonusCount()
	{
		int lastDay = PlayerPrefs.GetInt("BonusLastDay", 0);
		int today = Today();
		if (lastDay == today)
		{
			return -1;
		}
		if (lastDay == today - 1)
		{
			return PlayerPrefs.GetInt("BonusDayCount", 0) + 1;
		}
		return 0;
	}

	/// <summary>
	/// The day claimed last.
	/// </summary>
	public static int GetBonusAlreadyGot()
	{
		return PlayerPrefs.GetInt("BonusDayCount", 0);
	}

	public static void SetBonusCount()
	{
		int count = GetBonusCount();
		if (count < 0)
		{
			return;
		}
		PlayerPrefs.SetInt("BonusDayCount", count);
		PlayerPrefs.SetInt("BonusLastDay", Today());
	}

	#endregion

	#region notifications

	public static bool IsNotificationOn()
	{
		return PlayerPrefs.GetInt("NotificationOn", 1) == 1;
	}

	public static void SetNotificationStatus(bool on)
	{
		PlayerPrefs.SetInt("NotificationOn", on ? 1 : 0);
	}

	public static void SetNotificationAlarm()
	{
		if (IsNotificationOn())
		{
			Record("SetNotificationAlarm");
		}
	}

	#endregion

	#region device

	public static string GetPhoneModel()
	{
		return SystemInfo.deviceModel;
	}

	/// <summary>
	/// Megabytes.
	/// </summary>
	public static long GetPhoneMemory()
	{
		return SystemInfo.systemMemorySize;
	}

	/// <summary>
	/// The Android API level from an OS string such as "Android OS 4.4.2 / API-19 (...)"; 0 when
	/// the system is not Android.
	/// </summary>
	public static int GetAPILevel()
	{
		string os = SystemInfo.operatingSystem;
		int start = os == null ? -1 : os.IndexOf("API-");
		if (start < 0)
		{
			return 0;
		}
		start += 4;
		int end = start;
		while (end < os.Length && char.IsDigit(os[end]))
		{
			end++;
		}
		return Utils.parseInt(os.Substring(start, end - start));
	}

	public static bool CheckNetworkAccess()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	#endregion

	#region services not rebuilt

	public static void FlurryLogEventMap(string eventName, string key, string value)
	{
		Record("FlurryLogEventMap " + eventName + " " + key + " " + value);
	}

	/// <summary>
	/// No ad service, so the small full-screen view is never ready and never showing.
	/// </summary>
	public static bool IsFullScreenSmallReady()
	{
		return false;
	}

	public static bool IsFullScreenSmallShowing()
	{
		return false;
	}

	public static void ShowFullScreenExitSmall()
	{
		Record("ShowFullScreenExitSmall");
	}

	public static void HideFullScreenSmall()
	{
		Record("HideFullScreenSmall");
	}

	public static void ShowFeatureView()
	{
		Record("ShowFeatureView");
	}

	public static void HideFeatureView()
	{
		Record("HideFeatureView");
	}

	public static void ShowMoreGames()
	{
		Record("ShowMoreGames");
	}

	public static void Rating()
	{
		Record("Rating");
	}

	/// <summary>
	/// The store answers unpaid: nothing is granted and no purchase callback fires.
	/// </summary>
	public static void Billing(string sku)
	{
		Record("Billing " + sku);
	}

	#endregion
}
