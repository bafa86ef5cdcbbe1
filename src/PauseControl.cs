/*
 * Runs the pause menu and the win, lose, ready and go overlays for the main model. Pause toggles
 * between paused and running, swaps the pause button for the menu and focuses the reset button.
 * Reset clears the paused flag, hides the menu and restarts the game. Start subscribes the overlay
 * changes to the model's output events and wires the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TetrisModel;

class PauseControl : MonoBehaviour
{
    public Game m_game;

    public GameObject m_win;
    public GameObject m_lose;

    public GameObject m_ready;
    public GameObject m_go;

    public Button m_pause;

    public GameObject m_pauseMenu;
    public Button m_resume;
    public Button m_reset;
    public Button m_quit;

    bool m_paused;

    public void Pause()
    {
        // XOR with true flips the flag.
        m_paused ^= true;
        if (m_paused)
        {
            // Focus reset
            m_reset.Select();
            m_reset.OnSelect(null);

            PauseActive(true);
            m_game.Pause();
        }
        else
        {
            PauseActive(false);
            m_game.Resume();
        }
    }

    public void Reset()
    {
        m_paused = false;

        PauseActive(false);
        m_game.Reset();
    }

    void PauseActive(bool flag)
    {
        m_pause.gameObject.SetActive(!flag);
        m_pauseMenu.SetActive(flag);
    }

    void Start()
    {
        var output = m_game.m_game.m_modelMain.m_output;

        output.m_onInit += () =>
            {
                m_win.SetActive(false);
                m_lose.SetActive(false);

                m_ready.SetActive(false);
                m_go.SetActive(false);

                m_pause.gameObject.SetActive(true);
            };
        output.m_onWin += () =>
            {
                m_ready.SetActive(false);
                m_go.SetActive(false);
                m_win.SetActive(true);
            };
        output.m_onLose += () =>
            {
                m_ready.SetActive(false);
                m_go.SetActive(false);
                m_lose.SetActive(true);
            };

        output.m_onGo += (double remain) =>
            {
                // remain above 1 shows ready, and between 0 and 1 shows go. At exactly 1.0, or at
                // 0 and below, both are hidden. For example, 1.5 shows ready and 0.5 shows go.
                m_ready.SetActive(remain > 1.0);
                m_go.SetActive(0 < remain && remain < 1.0);
            };

        m_pause.onClick.AddListener(Pause);
        // Resume shares Pause's toggle. The resume button sits in the pause menu, which is shown
        // only while paused, so the toggle always resumes.
        m_resume.onClick.AddListener(Pause);
        m_reset.onClick.AddListener(Reset);

        m_quit.onClick.AddListener(() =>
            {
                m_game.Quit();
            });
    }
}
