/*
 * Thin static wrappers that send exception details or error text to Unity's console.
 */
using UnityEngine;
using System;
public class LogUtils
{
	
	
	public static void w(Exception e)
	{
		String msg = e.Message +"\n"+e.StackTrace;
		Debug.Log(msg);
	}
	
	public static void error(String s)
	{
		Debug.LogError(s);
	}
	
}
