using UnityEngine;

/// <summary>
/// Where the content files (data tables) are fetched from; the game server names it in /home.
/// </summary>
public class ArchiveProvider
{
	public string contentServer { get; private set; }

	public void setContentServer(string url) {
		contentServer = url;
	}

	/// <summary>
	/// Starts a GET of a content file, e.g. "Data/CardData.json"; yield on it in a coroutine.
	/// </summary>
	public WWW load(string path) {
		return new WWW(contentServer + path);
	}
}
