// Stand-in for the engine's WWW and WWWForm: HTTP requests over System.Net.Http. A coroutine that
// yields a WWW is resumed once the answer is in.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string name, string value) { m_Fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };

		readonly Task<string> m_Task;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			m_Task = Fetch(url, form);
		}

		static async Task<string> Fetch(string url, WWWForm form)
		{
			HttpResponseMessage answer = form == null
				? await s_Client.GetAsync(url)
				: await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields));
			answer.EnsureSuccessStatusCode();
			return await answer.Content.ReadAsStringAsync();
		}

		internal void Wait()
		{
			try { m_Task.Wait(); } catch (System.AggregateException) { }
		}

		public string text { get { return m_Task.IsCompletedSuccessfully ? m_Task.Result : ""; } }
		// A request that timed out ends cancelled, not faulted: it has an error too.
		public string error { get { return m_Task.IsCompletedSuccessfully ? null : m_Task.IsFaulted ? m_Task.Exception.InnerException.Message : "request timed out"; } }
	}
}
