using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// 게임 설정(StreamingAssets/config.json), 메인 스레드 작업 큐, 데이터 테이블 로딩
/// </summary>
public class Global : MonoBehaviour
{
	public class Config
	{
		private IDictionary m_Values;

		public Config(IDictionary values)
		{
			m_Values = values;
		}

		public string GetString(string key, string defaultValue)
		{
			if (m_Values.Contains(key) == false || m_Values[key] == null)
				return defaultValue;
			return m_Values[key].ToString();
		}

		// 호스트가 실행 환경에 맞춰 값(서버 주소 등)을 바꿀 때 쓴다.
		public void SetString(string key, string value)
		{
			m_Values[key] = value;
		}
	}

	const string CONFIG_FILE_NAME = "config.json";

	private static Config s_Cfg;
	public static Config cfg
	{
		get
		{
			if (s_Cfg == null)
				s_Cfg = LoadConfig();
			return s_Cfg;
		}
	}

	private static Global m_Inst;
	public static Global Inst { get { return m_Inst; } }

	public Action evtGlobalInitialized;
	public Action evtLoadingStart;
	public Action evtLoadingEnd;

	private List<Action> m_Tasks = new List<Action>();
	private List<Action> m_LateTasks = new List<Action>();
	private List<Action> m_FastTasks = new List<Action>();

	private static Config LoadConfig()
	{
		string path = Path.Combine(Application.streamingAssetsPath, CONFIG_FILE_NAME);
		return new Config((IDictionary)AL.Util.JsonDecode(File.ReadAllText(path)));
	}

	private void Awake()
	{
		m_Inst = this;
	}

	private IEnumerator Start()
	{
		// 다른 오브젝트들이 Start에서 이벤트를 등록한 다음에 시작한다.
		yield return null;

		if (evtLoadingStart != null)
			evtLoadingStart();

		Datatable.Inst.Load(cfg.GetString("defaultLanguage", ""), DeviceSaveManager.Inst.GetLanguage(), (isFailure) =>
		{
			if (evtLoadingEnd != null)
				evtLoadingEnd();

			if (isFailure)
			{
				// 데이터를 다 읽지 못했다: 내장 문구(BuiltInText)로 알린다
				SuperOverlayPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetUIText(UITextEnum.SERVER_ERROR_UNKNOWN));
				return;
			}

			if (evtGlobalInitialized != null)
				evtGlobalInitialized();
		});
	}

	private void Update()
	{
		RunTasks(m_FastTasks);
		RunTasks(m_Tasks);
	}

	private void LateUpdate()
	{
		RunTasks(m_FastTasks);
		RunTasks(m_LateTasks);
	}

	private void RunTasks(List<Action> tasks)
	{
		Action[] runTasks;
		lock (tasks)
		{
			if (tasks.Count == 0)
				return;

			runTasks = tasks.ToArray();
			tasks.Clear();
		}

		for (int i = 0; i < runTasks.Length; i++)
		{
			runTasks[i]();
		}
	}

	private void AddTask(List<Action> tasks, Action task)
	{
		lock (tasks)
		{
			tasks.Add(task);
		}
	}

	/// <summary>
	/// 메인 스레드의 다음 Update에서 실행 (다른 스레드에서도 호출 가능)
	/// </summary>
	public void PushTask(Action task)
	{
		AddTask(m_Tasks, task);
	}

	/// <summary>
	/// 메인 스레드의 LateUpdate에서 실행
	/// </summary>
	public void PushLateTask(Action task)
	{
		AddTask(m_LateTasks, task);
	}

	/// <summary>
	/// 메인 스레드에서 가장 먼저 오는 LateUpdate 또는 Update에서 실행
	/// </summary>
	public void PushFastTask(Action task)
	{
		AddTask(m_FastTasks, task);
	}

	/// <summary>
	/// 작업 스레드에서 실행
	/// </summary>
	public void PushThreadTask(Action task)
	{
		ThreadPool.QueueUserWorkItem((state) => { task(); });
	}

	/// <summary>
	/// milliseconds 뒤 메인 스레드에서 실행
	/// </summary>
	public void PushTimeout(int milliseconds, Action task)
	{
		StartCoroutine(Timeout(milliseconds, task));
	}

	private IEnumerator Timeout(int milliseconds, Action task)
	{
		yield return new WaitForSecondsRealtime(milliseconds * 0.001f);
		task();
	}

	/// <summary>
	/// 저장된 언어로 텍스트 테이블을 다시 읽는다.
	/// </summary>
	public void ChangeLanguage(Action cb)
	{
		Datatable.Inst.LoadLanguage(cfg.GetString("defaultLanguage", ""), DeviceSaveManager.Inst.GetLanguage(), cb);
	}
}
