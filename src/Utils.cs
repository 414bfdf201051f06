using UnityEngine;
using System;
using System.Globalization;
using System.IO;

/// <summary>
/// Parsing of the data tables, time and string formats, files.
/// Colours are written "r,g,b,a" and vectors "x,y", floats in invariant culture.
/// </summary>
public class Utils
{
	public static bool isNull(string s)
	{
		return s == null || s.Trim().Length == 0;
	}

	/// <summary>
	/// Text that is not a number gives 0.
	/// </summary>
	public static int parseInt(string s)
	{
		int value = 0;
		if (s != null)
		{
			int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}
		return value;
	}

	public static float parseFloat(string s)
	{
		float value = 0;
		if (s != null)
		{
			float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}
		return value;
	}

	/// <summary>
	/// A table cell as display text: trimmed, with a written "\n" turned into a line break.
	/// </summary>
	public static string formatString(string s)
	{
		if (s == null)
		{
			return string.Empty;
		}
		return s.Trim().Replace("\\n", "\n");
	}

	/// <summary>
	/// Maps value from [fromMin, fromMax] onto [toMin, toMax], held inside the target range.
	/// </summary>
	public static float ClampScale(float value, float fromMin, float fromMax, float toMin, float toMax)
	{
		return Mathf.Lerp(toMin, toMax, Mathf.Clamp01((value - fromMin) / (fromMax - fromMin)));
	}

	/// <summary>
	/// The same linear map without the hold, so values outside the source range go past the target.
	/// </summary>
	public static float ClampScaleX(float value, float fromMin, float fromMax, float toMin, float toMax)
	{
		return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
	}

	/// <summary>
	/// hh:mm:ss
	/// </summary>
	public static string FormatTimeWithHour(long seconds)
	{
		return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	/// <summary>
	/// mm:ss
	/// </summary>
	public static string FormatTimeWithMinute(int seconds)
	{
		return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
	}

	/// <summary>
	/// Seconds since 1970-01-01 UTC.
	/// </summary>
	public static long GetTimeNow()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static void DeleteFile(string path)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	public static Color StringToColor(string s)
	{
		string[] items = s.Split(',');
		return new Color(parseFloat(items[0]), parseFloat(items[1]), parseFloat(items[2]), parseFloat(items[3]));
	}

	public static string ColorToString(Color c)
	{
		return FloatToString(c.r) + "," + FloatToString(c.g) + "," + FloatToString(c.b) + "," + FloatToString(c.a);
	}

	public static Vector2 StringToVector2(string s)
	{
		string[] items = s.Split(',');
		return new Vector2(parseFloat(items[0]), parseFloat(items[1]));
	}

	public static string Vector2ToString(Vector2 v)
	{
		return FloatToString(v.x) + "," + FloatToString(v.y);
	}

	static string FloatToString(float f)
	{
		return f.ToString(CultureInfo.InvariantCulture);
	}

	public static string GetStreamingAssetsWWWURL()
	{
		return "file://" + Application.streamingAssetsPath + "/";
	}
}
