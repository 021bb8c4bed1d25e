using System;
using UnityEngine;

public static class Device
{
	/// <summary>
	/// The screen's width to height ratio; HorizontalUIScaler compares it with its design ratio.
	/// </summary>
	public static float UIRange
	{
		get { return (float)Screen.width / Screen.height; }
	}

	public static bool IsConnected()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Older single-core devices get the lighter effects.
	/// </summary>
	public static bool IsHardwareDecent()
	{
		return Environment.ProcessorCount >= 2;
	}
}
