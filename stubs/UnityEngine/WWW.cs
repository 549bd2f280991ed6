// Stand-in for UnityEngine.WWW (Unity engine): real HTTP with System.Net.Http, GET or POST with headers; isDone turns true
// when the response has arrived, without blocking the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : IDisposable {
		static readonly HttpClient http = new HttpClient();
		static readonly List<Task> pending = new List<Task>();
		readonly Task task;
		volatile bool done;
		byte[] data;

		public WWW(string url) : this(url, null, null) {}
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			task = Fetch(postData, headers ?? new Dictionary<string, string>());
			lock (pending) pending.Add(task);
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public string error { get; private set; }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

		async Task Fetch(byte[] postData, Dictionary<string, string> headers) {
			try {
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) {
					req.Content = new ByteArrayContent(postData);
					if (!headers.Keys.Any(k => k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
						req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (var h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var res = await http.SendAsync(req).ConfigureAwait(false)) {
					data = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
			done = true;
		}

		// A frame with requests in flight waits for them up to a second of real time, so that an answer lands in the same
		// simulated frame however busy the machine is, and runs stay repeatable.
		internal static void Wait() {
			Task[] tasks;
			lock (pending) {
				pending.RemoveAll(t => t.IsCompleted);
				tasks = pending.ToArray();
			}
			if (tasks.Length > 0) Task.WaitAll(tasks, 1000);
		}

		public void Dispose() {}
	}
}
