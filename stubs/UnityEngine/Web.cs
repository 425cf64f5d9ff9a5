// Stand-in for the Unity engine: WWW (a real HTTP GET, or a file:// read, done in the background) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly Task<byte[]> m_task;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			System.Threading.Interlocked.Increment(ref s_loading);
			m_task = Fetch(url, postData, headers);
			m_task.ContinueWith(_ => System.Threading.Interlocked.Decrement(ref s_loading));
		}

		// how many are on their way (Host.Loading)
		internal static int s_loading;

		static async Task<byte[]> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			if (url.StartsWith("file://")) return await File.ReadAllBytesAsync(new Uri(url).LocalPath);
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			HttpResponseMessage response = await s_client.SendAsync(request);
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsByteArrayAsync();
		}

		public bool isDone
		{
			get { return m_task.IsCompleted; }
		}

		public float progress
		{
			// Reports only 0 before the task completes and 1 after, unlike Unity's WWW, whose
			// progress climbs through fractions as data arrives.
			get { return isDone ? 1f : 0f; }
		}

		// null until done, then null on success or the failure's message
		public string error
		{
			get
			{
				if (!m_task.IsCompleted || m_task.IsCompletedSuccessfully) return null;
				Exception e = m_task.Exception?.GetBaseException();
				return e != null ? e.Message : "cancelled";
			}
		}

		public byte[] bytes
		{
			get { return m_task.IsCompletedSuccessfully ? m_task.Result : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public int size
		{
			get { return bytes.Length; }
		}

		/// <summary>
		/// The body is empty, so nothing is cancelled or freed, unlike Unity, where Dispose aborts
		/// an unfinished download and releases it.
		/// </summary>
		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		// form encoding: a space becomes "+"
		public static string EscapeURL(string s, Encoding e)
		{
			return System.Web.HttpUtility.UrlEncode(s, e);
		}

		public static string UnEscapeURL(string s)
		{
			return System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
		}
	}

	public class WWWForm
	{
		readonly List<(string, byte[], string)> m_fields = new List<(string, byte[], string)>();

		public void AddField(string fieldName, string value)
		{
			m_fields.Add((fieldName, Encoding.UTF8.GetBytes(value), null));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			m_fields.Add((fieldName, contents, fileName));
		}
	}
}
