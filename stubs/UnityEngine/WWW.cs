// Stand-in for UnityEngine.WWW: a real HTTP GET (the first look at isDone waits for it, so runs are repeatable), its address mapped through Engine.UrlMap; not the real library.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A coroutine yielding it waits until isDone. error is null on success.</summary>
	public class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		readonly Task fetch;
		byte[] data;
		string failure;

		public WWW(string url) {
			this.url = url;
			var address = Engine.MapUrl(url);
			fetch = Task.Run(() => Fetch(address));
		}

		async Task Fetch(string address) {
			try {
				using (var response = await client.GetAsync(address, cancel.Token)) {
					var body = await response.Content.ReadAsByteArrayAsync();
					if (response.IsSuccessStatusCode) data = body;
					else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception ex) {
				failure = ex.Message;
			}
			done = true;
		}

		public string url { get; private set; }
		public bool isDone { get { if (!done) fetch.Wait(TimeSpan.FromSeconds(10)); return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose() { cancel.Cancel(); }

		internal override bool keepWaiting { get { return !isDone; } }
	}
}
