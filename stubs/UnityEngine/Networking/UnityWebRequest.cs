// Stands in for Unity's engine: UnityEngine.Networking (a real HTTP GET through System.Net.Http, polled by the player loop).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }

		internal virtual void Receive(byte[] bytes) { m_Data = bytes; }
	}

	// The image is not decoded: the texture is blank.
	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D m_Texture;

		public Texture2D texture { get { return m_Texture; } }

		internal override void Receive(byte[] bytes)
		{
			base.Receive(bytes);
			m_Texture = new Texture2D(0, 0);
		}

		public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest m_Request;

		internal override bool IsDone() { return m_Request.isDone; }
	}

	public class UnityWebRequest
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		readonly string m_Url;
		Task<byte[]> m_Task;
		bool m_Done;

		internal UnityWebRequest(string url, DownloadHandler downloadHandler)
		{
			m_Url = url;
			this.downloadHandler = downloadHandler;
		}

		public DownloadHandler downloadHandler { get; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, new DownloadHandler()); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			m_Task = Send(m_Url);
			return new UnityWebRequestAsyncOperation { m_Request = this };
		}

		// The reply's body, whatever its status; null when the host can't be reached.
		static async Task<byte[]> Send(string url)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.GetAsync(url).ConfigureAwait(false))
					return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
			catch (Exception)
			{
				return null;
			}
		}

		// The reply is taken over on the main thread, when the game looks.
		public bool isDone
		{
			get
			{
				if (!m_Done && m_Task != null && m_Task.IsCompleted)
				{
					m_Done = true;
					if (m_Task.Result != null)
						downloadHandler.Receive(m_Task.Result);
				}
				return m_Done;
			}
		}
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, new DownloadHandlerTexture()); }
	}
}
