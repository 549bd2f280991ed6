using UnityEngine;

/// <summary>
/// Settings kept on the device (PlayerPrefs, one key per member, named after it).
/// </summary>
public static class Preferences
{
	/// <summary>
	/// The LoginType of the last login; -1 on a device that never logged in.
	/// </summary>
	public static int loginType {
		get { return PlayerPrefs.GetInt(nameof(loginType), -1); }
		set { PlayerPrefs.SetInt(nameof(loginType), value); }
	}

	public static bool termsOfUseAgreed {
		get { return PlayerPrefs.GetInt(nameof(termsOfUseAgreed), 0) != 0; }
		set { PlayerPrefs.SetInt(nameof(termsOfUseAgreed), value ? 1 : 0); }
	}

	/// <summary>
	/// The id of the game server chosen last; -1 for none.
	/// </summary>
	public static int lastServerIndex {
		get { return PlayerPrefs.GetInt(nameof(lastServerIndex), -1); }
		set { PlayerPrefs.SetInt(nameof(lastServerIndex), value); }
	}

	public static int playSpeedIndex {
		get { return PlayerPrefs.GetInt(nameof(playSpeedIndex), 0); }
		set { PlayerPrefs.SetInt(nameof(playSpeedIndex), value); }
	}

	public static bool isNotificationApOn {
		get { return PlayerPrefs.GetInt(nameof(isNotificationApOn), 1) != 0; }
		set { PlayerPrefs.SetInt(nameof(isNotificationApOn), value ? 1 : 0); }
	}

	public static bool isNotificationEpOn {
		get { return PlayerPrefs.GetInt(nameof(isNotificationEpOn), 1) != 0; }
		set { PlayerPrefs.SetInt(nameof(isNotificationEpOn), value ? 1 : 0); }
	}

	/// <summary>
	/// The creation time and the author of the newest PvP report seen (empty before any).
	/// </summary>
	public static string pvpReportTime {
		get { return PlayerPrefs.GetString(nameof(pvpReportTime), string.Empty); }
		set { PlayerPrefs.SetString(nameof(pvpReportTime), value); }
	}

	public static string pvpReportAcc {
		get { return PlayerPrefs.GetString(nameof(pvpReportAcc), string.Empty); }
		set { PlayerPrefs.SetString(nameof(pvpReportAcc), value); }
	}
}
