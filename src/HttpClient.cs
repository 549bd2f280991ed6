using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// One POST to the game's servers over the engine's WWW, run as a coroutine; the callback gets the finished
/// client unless it was cancelled.
/// </summary>
public class HttpClient : IDisposable
{
	WWW www;
	bool cancelled;
	object parsed;

	public static void post(string host, string api, byte[] data, Dictionary<string, string> headers, Action<HttpClient> callback) {
		HttpClient client = new HttpClient();
		client.www = new WWW(host.TrimEnd('/') + api, data ?? new byte[0], headers);
		App.startCoroutine(client.wait(callback));
	}

	IEnumerator wait(Action<HttpClient> callback) {
		yield return www;
		if (!cancelled) Util.trigger(callback, this);
	}

	public string error { get { return www == null ? null : www.error; } }

	public string text { get { return www == null || www.error != null ? null : www.text; } }

	public object json {
		get {
			if (parsed == null && !string.IsNullOrEmpty(text)) parsed = Json.Deserialize(text);
			return parsed;
		}
	}

	public Result getLastError() {
		string e = error;
		if (e == null) return Result.Success;
		return e.IndexOf("timed out", StringComparison.OrdinalIgnoreCase) >= 0 ? Result.ERR_TIMEOUT : Result.ERR_NOT_FOUND;
	}

	public void cancel() {
		cancelled = true;
	}

	public void Dispose() {
		www = null;
	}
}
