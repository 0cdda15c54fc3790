using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 게임과 함께 배포되는 파일(데이터 테이블, 이미지)을 Application.streamingAssetsPath 에서 읽는다.
/// </summary>
public class ResourceManager
{
	const string RAW_IMAGE_PATH = "raw/img/";

	private static ResourceManager m_Inst = null;
	public static ResourceManager Inst
	{
		get
		{
			if (m_Inst == null)
			{
				m_Inst = new ResourceManager();
			}
			return m_Inst;
		}
	}

	private Dictionary<string, string> m_ResFiles = null;

	/// <summary>
	/// 리소스 파일 목록: 데이터 폴더 기준 경로("raw/img/loading.en/tip_01.png") -> 전체 경로
	/// </summary>
	public IDictionary resfiles
	{
		get
		{
			if (m_ResFiles == null)
			{
				m_ResFiles = new Dictionary<string, string>();
				string root = Application.streamingAssetsPath;
				if (Directory.Exists(root))
				{
					foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
					{
						m_ResFiles[Path.GetRelativePath(root, file).Replace('\\', '/')] = file;
					}
				}
			}
			return m_ResFiles;
		}
	}

	private string GetFullPath(string path)
	{
		return Path.Combine(Application.streamingAssetsPath, path);
	}

	/// <summary>
	/// 작업 스레드에서 json 파일을 읽고, 메인 스레드에서 결과를 넘긴다. 파일이 없으면 null.
	/// </summary>
	public void LoadJsonFileByThread(string path, Action<object> cb)
	{
		string fullPath = GetFullPath(path);
		Global.Inst.PushThreadTask(() => {
			object json = null;
			if (File.Exists(fullPath))
			{
				json = AL.Util.JsonDecode(File.ReadAllText(fullPath));
			}
			Global.Inst.PushTask(() => {
				cb(json);
			});
		});
	}

	/// <summary>
	/// raw/img/ 아래의 이미지로 텍스처를 만든다. 아트는 배포되지 않으므로 그 이름을 가진 빈 텍스처를 다음 프레임에 넘긴다.
	/// </summary>
	public void AsyncLoadTextureInFile(string path, Action<Texture2D> cb)
	{
		Global.Inst.PushTask(() => {
			Texture2D tex = new Texture2D(2, 2);
			tex.name = RAW_IMAGE_PATH + path;
			cb(tex);
		});
	}

	public void UnloadTexture(Texture tex)
	{
		UnityEngine.Object.Destroy(tex);
	}
}
