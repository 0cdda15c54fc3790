// Stands in for Unity's engine: UnityEngine.WWW (a GET).
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW
	{
		readonly UnityWebRequest m_Request;

		public WWW(string url)
		{
			m_Request = UnityWebRequest.Get(url);
			m_Request.SendWebRequest();
		}

		public bool isDone { get { return m_Request.isDone; } }

		// Empty until done, or when nothing came back.
		public byte[] bytes { get { return m_Request.downloadHandler.data ?? new byte[0]; } }
	}
}
