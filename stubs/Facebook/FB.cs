// Stand-in for the Facebook Unity SDK (FB, FBResult, Facebook.HttpMethod): a sign-in service with no
// network. Init succeeds; Login signs in the user named by FB_STANDIN_USER (default "standin-user");
// API("me...") answers that user's id and name (FB_STANDIN_NAME, default the user id) as JSON text.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Facebook;

namespace Facebook {
	public enum HttpMethod { GET }
}

public class FBResult {
	public string Text, Error;
}

public static class FB {
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	public static void Init(Action onInitComplete) {
		IsInitialized = true;
		onInitComplete();
	}

	public static void ActivateApp() {}

	public static void Login(string scope, Action<FBResult> callback) {
		UserId = Environment.GetEnvironmentVariable("FB_STANDIN_USER") ?? "standin-user";
		IsLoggedIn = true;
		callback(new FBResult { Text = "{}" });
	}

	public static void API(string query, HttpMethod method, Action<FBResult> callback) {
		FBResult result = new FBResult();
		if (!IsLoggedIn) result.Error = "not logged in";
		else if (query.StartsWith("me")) {
			string name = Environment.GetEnvironmentVariable("FB_STANDIN_NAME") ?? UserId;
			result.Text = JsonSerializer.Serialize(new Dictionary<string, string> { { "id", UserId }, { "name", name } });
		} else result.Error = "unsupported query: " + query;
		callback(result);
	}
}
