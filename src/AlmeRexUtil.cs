using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Platform services: request signature, device id, clipboard and running on the main loop.
/// </summary>
public static class AlmeRexUtil
{
	/// <summary>
	/// The text last put on the clipboard; the host reads it.
	/// </summary>
	public static string clipboard { get; private set; }

	/// <summary>
	/// Sent with login and transfer: the device's id as the engine reports it.
	/// </summary>
	public static string deviceInfo {
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	public static string sign(string json) {
		return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(json ?? ""))).ToLowerInvariant();
	}

	public static void setClipboard(string text) {
		clipboard = text;
	}

	public static void runOnUiThread(Action action) {
		App.runAtNextFrame(action);
	}
}
