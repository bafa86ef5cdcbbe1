/*
 * Owns the shared Config and a stack of panels. Awake loads the config from persistent JSON,
 * falling back to defaults, applies the language and theme settings from it, and creates the
 * stack; Start then pushes the main panel. Other panels navigate through Push, Pop, PanelButton
 * and BackButton, which keep only the top panel active, and they save through StoreConfig.
 * GameStart loads the Game scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Common;
using Common.Theme;
using Common.Localize;
using UnityEngine.UI;

//顶层菜单
class Menu : MonoBehaviour
{
	public GameObject m_mainPanel;

	//主题设置
	public string[] m_themeNames;
	//主题界面root节点
	public GameObject[] m_themeRoots;
	//主题的主颜色
	public Color[] m_themeColors;

	public Config m_c;
	private UJsonData<Config> m_configData;
	/// <summary>
	/// The top entry is the visible panel; Push hides the old top, and Pop reveals the entry
	/// beneath.
	/// </summary>
	private Stack<GameObject> m_panelPath;

	public void StoreConfig()
	{
		try
		{
			// Failures are logged instead of thrown, so a failed save doesn't break the button
			// that called it.
			m_configData.StorePersist(Global.g_gameConfigDataPath, Singleton<Config>.Instance);
		}
		catch (Exception)
		{
			UTools.P("Store Config Failed");
		}
	}

	public void LoadConfig()
	{
		try
		{
			Singleton<Config>.Instance = m_configData.LoadPersist(Global.g_gameConfigDataPath);
		}
		catch (Exception)
		{
			// Any load exception falls back to a fresh default Config.
			UTools.P("Load Config Failed, using default");
			Singleton<Config>.Instance = new Config();
		}
		// After this, m_c and the singleton are the same object, so edits through either are seen
		// by both until the singleton is replaced.
		m_c = Singleton<Config>.Instance;
	}

	public void GameStart()
	{
		CameraRotation.SetAngle();
		Application.LoadLevel("Game");
	}

	public void PanelButton(GameObject panel, Button button)
	{
		button.onClick.AddListener(delegate()
		{
			Push(panel);
		});
	}

	public void BackButton(Button back)
	{
		back.onClick.AddListener(delegate()
		{
			Pop();
		});
	}

	public void Push(GameObject canvas)
	{
		if (m_panelPath.Count != 0)
			m_panelPath.Peek().SetActive(false);

		canvas.SetActive(true);
		m_panelPath.Push(canvas);
	}

	public void Pop()
	{
		// Needs at least two entries: with only the main panel left, Pop succeeds but Peek throws
		// on the now-empty stack.
		m_panelPath.Pop().SetActive(false);
		m_panelPath.Peek().SetActive(true);
	}

	private void ScreenRotation()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
	}

	void Awake()
	{
		Application.targetFrameRate = 60;
		ScreenRotation();

		m_configData = new UJsonData<Config>();
		LoadConfig();

		LocalizeMgr.LocalizeDataPath = Global.g_localizeDataPath;
		Singleton<LocalizeMgr>.Instance.LanguageIndex = Singleton<Config>.Instance.m_languageIndex;

		ThemeMgr themeMgr = Singleton<ThemeMgr>.Instance;
		themeMgr.ThemeIndex = Singleton<Config>.Instance.m_display.m_themeIndex;
		themeMgr.Names = m_themeNames;
		themeMgr.Roots = m_themeRoots;
		themeMgr.Colors = m_themeColors;

		// Created in Awake so that Start's first Push finds it ready.
		m_panelPath = new Stack<GameObject>();
	}

	void Start()
	{
		Push(m_mainPanel);
	}
}
