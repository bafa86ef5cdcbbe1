/*
 * Chooses which field and info panel objects to activate, and which model each shows, based on the
 * game mode and the screen shape. Start reads the Config and the game from the Game component.
 * Single-player modes use one vertical field. Two-player modes use two vertical fields in
 * portrait, or two horizontal fields, each with its own panel, in landscape. Each activated field
 * gets the display and its model, and its panel gets the main and opposing models and the info
 * mask.
 */
using TetrisModel.Game;
using UnityEngine;

class Layout : MonoBehaviour
{
    public GameObject m_fieldPrefab;

    public FieldPanel m_fieldPanel;
    public FieldPanel m_fieldPanelHoriMain;
    public FieldPanel m_fieldPanelHoriSecondary;

    public Field m_fieldVertMain;
    public Field m_fieldVertSecondary;
    public Field m_fieldHoriMain;
    public Field m_fieldHoriSecondary;

    Config m_c;
    Display m_display;

    TetrisModel.Game.Game m_game;

    void Start()
    {
        var m = GetComponent<Game>();
        m_c = m.m_c;
        m_game = m.m_game;

        switch (m_c.m_mode)
        {
            case Mode.SOLO:
            case Mode.LINE:
            case Mode.DIG:
                StartSingle();
                break;
            case Mode.VERSUSROBOT:
            case Mode.NETCLIENT:
            case Mode.NETSERVER:
                StartDouble();
                break;
        }
    }

    void StartSingle()
    {
        Active(m_game.m_modelMain, null,
                m_fieldPanel,
                m_fieldVertMain);
    }

    void StartDouble()
    {
        // The screen counts as portrait when it is taller than wide. In portrait the secondary
        // field gets no panel, so its messages go nowhere.
        if (Screen.width < Screen.height)
        {
            Active(m_game.m_modelMain, m_game.m_modelSecondary,
                   m_fieldPanel,
                   m_fieldVertMain);

            Active(m_game.m_modelSecondary, m_game.m_modelMain,
                   null,
                   m_fieldVertSecondary);
        }
        else
        {
            Active(m_game.m_modelMain, m_game.m_modelSecondary,
                   m_fieldPanelHoriMain,
                   m_fieldHoriMain);

            Active(m_game.m_modelSecondary, m_game.m_modelMain,
                   m_fieldPanelHoriSecondary,
                   m_fieldHoriSecondary);
        }
    }

    void Active(
        TetrisModel.Model mMain, TetrisModel.Model mSec,
        FieldPanel fp, Field f)
    {
        if (fp != null)
        {
            fp.m_modelMain = mMain;
            fp.m_modelSecondary = mSec;
            fp.m_infoMask = m_c.m_attMask;

            fp.gameObject.SetActive(true);
        }

        // The model and display are assigned before the object is activated, so components on it
        // find them when they start.
        f.m_display = m_c.m_display;
        f.m_model = mMain;

        f.gameObject.SetActive(true);

        if (fp != null)
        {
            // Messages from this field, such as attack text, appear on the panel's message area.
            f.m_onMessage += fp.AddMessage;
        }
    }
}
