// Stands in for Unity's engine: UnityEngine.WWW (a GET, or a file read for file:// addresses).
using System;
using System.IO;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		readonly UnityWebRequest m_Request;
		readonly byte[] m_FileBytes;

		public WWW(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = new Uri(url).LocalPath;
				m_FileBytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
				return;
			}
			m_Request = UnityWebRequest.Get(url);
			m_Request.SendWebRequest();
		}

		public bool isDone { get { return m_Request == null || m_Request.isDone; } }

		public byte[] bytes
		{
			get
			{
				if (m_Request == null)
					return m_FileBytes;
				return isDone && m_Request.downloadHandler.data != null ? m_Request.downloadHandler.data : new byte[0];
			}
		}

		public override bool keepWaiting { get { return !isDone; } }
	}
}
