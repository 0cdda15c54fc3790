// Stands in for Unity's engine: UnityEngine.Networking (real HTTP through System.Net.Http, polled by the player loop).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }

		public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }

		internal virtual void Receive(byte[] bytes) { m_Data = bytes; }

		public void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	// The image is not decoded: the texture is blank.
	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D m_Texture;

		public DownloadHandlerTexture() { }

		public Texture2D texture { get { return m_Texture; } }

		internal override void Receive(byte[] bytes)
		{
			base.Receive(bytes);
			m_Texture = new Texture2D(0, 0);
		}

		public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }

		public string contentType { get; set; }

		public void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest m_Request;

		internal override bool IsDone() { return m_Request.isDone; }
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result
		{
			InProgress,
			Success,
			ConnectionError,
			ProtocolError,
			DataProcessingError,
		}

		sealed class Reply
		{
			internal long status;
			internal byte[] body;
			internal string error;
		}

		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Task<Reply> m_Task;
		bool m_Done;
		Result m_Result = Result.InProgress;
		long m_ResponseCode;
		string m_Error;

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; } = "GET";
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		// Seconds; 0 waits for ever.
		public int timeout { get; set; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }

		// A text body sent as a url-encoded form, as Unity does.
		public static UnityWebRequest Post(string uri, string postData)
		{
			UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? ""));
			upload.contentType = "application/x-www-form-urlencoded";
			return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), upload);
		}

		public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler != null && uploadHandler.data != null)
			{
				message.Content = new ByteArrayContent(uploadHandler.data);
				if (uploadHandler.contentType != null)
					message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
			}
			foreach (KeyValuePair<string, string> h in m_Headers)
			{
				if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
				{
					message.Content.Headers.Remove(h.Key);
					message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			m_Task = Send(message, timeout);
			return new UnityWebRequestAsyncOperation { m_Request = this };
		}

		static async Task<Reply> Send(HttpRequestMessage message, int timeoutSeconds)
		{
			Reply reply = new Reply();
			using (CancellationTokenSource cts = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource())
			{
				try
				{
					using (HttpResponseMessage response = await s_Client.SendAsync(message, cts.Token).ConfigureAwait(false))
					{
						reply.status = (long)response.StatusCode;
						reply.body = await response.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
						if (!response.IsSuccessStatusCode)
							reply.error = "HTTP/1.1 " + reply.status + " " + response.ReasonPhrase;
					}
				}
				catch (OperationCanceledException)
				{
					reply.error = "Request timeout";
				}
				catch (Exception e)
				{
					reply.error = "Cannot connect to destination host (" + e.Message + ")";
				}
			}
			return reply;
		}

		// The reply is taken over on the main thread, when the game looks.
		public bool isDone
		{
			get
			{
				if (!m_Done && m_Task != null && m_Task.IsCompleted)
				{
					Reply reply = m_Task.Result;
					m_Done = true;
					m_ResponseCode = reply.status;
					m_Error = reply.error;
					m_Result = reply.error == null ? Result.Success : reply.status == 0 ? Result.ConnectionError : Result.ProtocolError;
					if (downloadHandler != null && reply.body != null)
						downloadHandler.Receive(reply.body);
				}
				return m_Done;
			}
		}

		public Result result { get { return isDone ? m_Result : Result.InProgress; } }
		public string error { get { return isDone ? m_Error : null; } }
		public long responseCode { get { return isDone ? m_ResponseCode : 0; } }

		public void Dispose() { }
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null); }
	}
}
