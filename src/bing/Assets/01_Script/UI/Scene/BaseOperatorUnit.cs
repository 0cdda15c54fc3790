using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// 타이틀에서 만들어져 앱이 끝날 때까지 남는 오브젝트 (자식으로 전역 매니저들을 가진다)
/// 씬 전환은 SceneLoadingHandler를 거친다.
/// </summary>
public class BaseOperatorUnit : MonoBehaviour
{
	[SerializeField] private SceneLoadingHandler m_SceneLoadingHandler;

	public static BaseOperatorUnit instance { get; private set; }

	public PlaySceneType sceneType { get; private set; }
	public PlaySceneType prevSceneType { get; private set; }

	private bool m_IsInitSceneLoadingHandler;
	private bool m_IsLoaded = true;

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void LoadLevel_Async(PlaySceneType type, bool isHold = false, UnityAction<Scene, LoadSceneMode> cbSceneLoaded = null, bool visibleLoadingScene = true)
	{
		prevSceneType = sceneType;
		sceneType = type;

		StartCoroutine(LoadProcess(GetSceneName(type), isHold, cbSceneLoaded, visibleLoadingScene));
	}

	/// <summary>
	/// 에셋번들에 들어 있는 씬(전투 맵)을 불러온다. 불러올 수 없는 씬이면 cbFailed.
	/// </summary>
	public void LoadLevelFromAssetBundle_Async(string bundleName, string sceneName, bool isHold, UnityAction<Scene, LoadSceneMode> cbSceneLoaded, Action cbFailed)
	{
		if (Application.CanStreamedLevelBeLoaded(sceneName) == false)
		{
			cbFailed();
			return;
		}

		StartCoroutine(LoadProcess(sceneName, isHold, cbSceneLoaded, true));
	}

	/// <summary>
	/// isHold로 불러온 씬의 로딩 화면을 닫는다.
	/// </summary>
	public void FinishLoadProgress()
	{
		m_SceneLoadingHandler.FinishLoadProgress();
		m_IsLoaded = true;
	}

	public bool IsLoaded()
	{
		return m_IsLoaded;
	}

	/// <param name="isRestart">true : 게임을 처음(스플래시)부터 다시 시작, false : 앱 종료</param>
	public void ExitGame(bool isRestart)
	{
		if (isRestart)
			RestartApp();
		else
			Application.Quit();
	}

	/// <summary>
	/// 스플래시 씬부터 다시 시작한다. (스플래시가 이 오브젝트를 지운다)
	/// </summary>
	public void RestartApp()
	{
		SceneManager.LoadSceneAsync(SceneName.Splash);
	}

	private IEnumerator LoadProcess(string sceneName, bool isHold, UnityAction<Scene, LoadSceneMode> cbSceneLoaded, bool visibleLoadingScene)
	{
		m_IsLoaded = false;

		if (m_IsInitSceneLoadingHandler == false)
		{
			m_IsInitSceneLoadingHandler = true;
			m_SceneLoadingHandler.Init();
		}

		yield return m_SceneLoadingHandler.Load(sceneName, isHold, cbSceneLoaded, visibleLoadingScene);

		if (isHold == false)
			m_IsLoaded = true;
	}

	private string GetSceneName(PlaySceneType type)
	{
		switch (type)
		{
			case PlaySceneType.Lobby: return SceneName.Lobby;
			case PlaySceneType.Base: return SceneName.Base;
			case PlaySceneType.PreGame: return SceneName.PreGame;
			case PlaySceneType.GuildBase: return SceneName.GuildBase;
		}
		return SceneName.Title;
	}
}
