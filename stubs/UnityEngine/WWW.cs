// Part of a headless stand-in of the Unity engine: WWW and WWWForm as a real HTTP request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
	}

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<HttpResponseMessage> request;
		string m_Text, m_Error;
		byte[] m_Bytes;

		public WWW(string url, WWWForm form)
		{
			request = form == null ? client.GetAsync(url) : client.PostAsync(url, form.Content());
		}
		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { Finish(); return m_Text; } }
		public string error { get { Finish(); return m_Error; } }
		void Finish()
		{
			if (m_Bytes != null || m_Error != null) return;
			try
			{
				HttpResponseMessage r = request.Result;
				m_Bytes = r.Content.ReadAsByteArrayAsync().Result;
				if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (AggregateException e)
			{
				m_Error = e.InnerException.Message;
				m_Bytes = new byte[0];
			}
			m_Text = System.Text.Encoding.UTF8.GetString(m_Bytes);
		}
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
