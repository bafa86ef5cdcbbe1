/*
 * Scene root that builds the game logic from the global Config and advances it every frame. Awake
 * fixes the screen orientation, assigns theme roots, creates a fallback Config if none exists,
 * re-enables the network message queue and builds a game class chosen by mode. Update then
 * advances that game by the frame time. In network modes the game sends packages through Send,
 * which serializes them and calls the Recv RPC on the peer, and Recv hands the decoded package
 * back to the game.
 */
using UnityEngine;
using TetrisModel.Net;
using System.IO;
using Common.Theme;
using Common.Localize;

class Game : MonoBehaviour
{
    public GameObject[] m_themeRoots;

    NetworkView m_view;
    public Config m_c;

    public TetrisModel.Game.Game m_game;

    public void Pause()
    {
        m_game.Pause();
    }

    public void Resume()
    {
        m_game.Resume();
    }

    public void Reset()
    {
        m_game.Reset();
    }

    public void Quit()
    {
        // Quit disconnects, resets the camera angle and then loads the Menu scene.
        Network.Disconnect();

        CameraRotation.SetAngle();
        Application.LoadLevel("Menu");
    }

    void ScreenRotation()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;

        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

    void Awake()
    {
        ScreenRotation();

        ThemeMgr.Instance.Roots = m_themeRoots;

        // for debug
        if (Config.g_instance == null)
        {
            // The fallback only sets localization to English and the theme to a single white
            // color, and returns a default Config.
            Config.g_instance = Fallback();
        }

        Network.isMessageQueueRunning = true;

        m_view = GetComponent<NetworkView>();

        m_c = Config.Instance;

        if (m_c.m_mode == Mode.NETCLIENT || m_c.m_mode == Mode.NETSERVER)
        {
            m_c = Config.Instance;
        }

        // Built in Awake so that other components can read m_c and m_game in their own Start.
        m_game = CreateGame();
    }

    Config Fallback()
    {
        // デバッグ用のConfigをつくる．

        var c = new Config();

        LocalizeMgr.LocalizeDataPath = Global.g_localizeDataPath;
        LocalizeMgr.Instance.Language = "English";

        ThemeMgr.Instance.ThemeIndex = 0;
        ThemeMgr.Instance.Colors = new[] { UnityEngine.Color.white };

        return c;
    }

    TetrisModel.Game.Game CreateGame()
    {
        switch (m_c.m_mode)
        {
            case Mode.SOLO:
                return new TetrisModel.Game.Solo(m_c.m_gc);
            case Mode.LINE:
                return new TetrisModel.Game.Line(m_c.m_gc);
            case Mode.DIG:
                return new TetrisModel.Game.Dig(m_c.m_gc);

            case Mode.VERSUSROBOT:
                return new TetrisModel.Game.VersusAI(m_c.m_gc);
            case Mode.NETCLIENT:
                return new TetrisModel.Game.NetClient(m_c.m_gc, Send);
            case Mode.NETSERVER:
                return new TetrisModel.Game.NetServer(m_c.m_gc, Send);
        }
        // Returns null for any mode not listed above.
        return null;
    }

    void Send(Pkg p)
    {
        // A server sends to every other peer, while a client sends only to the server.
        if (Network.isServer)
        {
            m_view.RPC("Recv", RPCMode.Others, Pkg.ToBytes(p));
        }
        if (Network.isClient)
        {
            m_view.RPC("Recv", RPCMode.Server, Pkg.ToBytes(p));
        }
    }

    [RPC] void Recv(byte[] buf)
    {
        var ms = new MemoryStream(buf);
        var br = new BinaryReader(ms);
        // Recv casts the game to NetVersus, so it expects one of the network modes.
        var p = Pkg.Read(br);

        (m_game as TetrisModel.Game.NetVersus).Recv(p);
    }

    void Start()
    {
    }

    void Update()
    {
        m_game.Update(Time.deltaTime);
    }
}
