// Stand-in for the Unity engine (UnityEngine): WWW (a real HTTP GET or form POST, awaited by a coroutine) and WWWForm.
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	// MoveNext returns !isDone, so `yield return www` in a coroutine waits until the request ends. The first step
	// also waits for it (a few seconds at most): the host runs frames faster than real time, and in Unity a request
	// ends within a few frames.
	public class WWW : IEnumerator
	{
		// The default handler takes its proxy from http_proxy / https_proxy / no_proxy.
		static readonly HttpClient client = new HttpClient();

		volatile bool done;
		Task task;
		string body;
		string failure;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			Start(() => client.GetAsync(url));
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Start(() => client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
		}

		void Start(System.Func<Task<HttpResponseMessage>> send)
		{
			task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await send().ConfigureAwait(false))
					{
						body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
						if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (System.Exception e)
				{
					failure = e.Message;
				}
				finally
				{
					done = true;
				}
			});
		}

		public bool isDone { get { return done; } }
		public string text { get { return done && body != null ? body : ""; } }
		// null when the request succeeded.
		public string error { get { return done ? failure : null; } }

		public object Current { get { return null; } }
		public bool MoveNext()
		{
			if (task != null) task.Wait(System.TimeSpan.FromSeconds(5));
			task = null;
			return !done;
		}
		public void Reset() { }
	}
}
