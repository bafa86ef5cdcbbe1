/*
 * Fills the info bar with the play time and per-model statistics, showing only the rows whose bits
 * are set in the info mask. Start copies the panel's main model and mask, adds the Sync bit when
 * the model is syncable with a positive sync tuning, and enables the matching rows. It also wires
 * the trigger so that pressing it shows the secondary model and releasing it restores the main
 * one. Update then formats the time and each enabled statistic every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Common;
using TetrisModel;

class Infos : MonoBehaviour
{
    public FieldPanel m_fp;

    public Text m_time;

    public GameObject m_infoTrigger;
    public Text[] m_infoBarValues;

    int m_infoMask;
    Model m_model;

    void ActiveInfo()
    {
        for (int i=0; i!=m_infoBarValues.Length; ++i)
        {
            // Bar value i is controlled by bit i+1, so bit 0 has no row. The object toggled is the
            // text's parent row.
            bool setActive = ((m_infoMask & (1<<(i+1))) != 0);
            m_infoBarValues[i].gameObject.transform.parent.gameObject.SetActive(setActive);
        }
    }

    void Start()
    {
        m_model = m_fp.m_modelMain;
        m_infoMask = m_fp.m_infoMask;

        // Sync is shown whenever the model can sync with a positive tuning, even if the panel's
        // mask leaves it out.
        if (m_model.m_syncable && m_model.m_tuning.m_sync > 0)
        {
            m_infoMask |= (1 << (int)Info.Sync);
        }

        ActiveInfo();

        m_infoTrigger.AddTrigger(EventTriggerType.PointerDown,
            () =>
        {
            Model m = m_fp.m_modelSecondary;
            // With no secondary model, as in single layouts, pressing the trigger changes nothing.
            if (m == null)
                return;
            m_model = m;
        });
        m_infoTrigger.AddTrigger(EventTriggerType.PointerUp,
            () =>
        {
            m_model = m_fp.m_modelMain;
        });
    }

    bool BitSet(int mask, Info bit)
    {
        return ((mask & (1 << (int)bit)) != 0);
    }

    void Update()
    {
        int ms = (int)(m_model.m_playTime * 1000);
        int milli = ms;

        // DivRem splits 83456 ms into 83 s and 456 ms, then 83 s into 1 min and 23 s, shown as
        // 01:23:456.
        int sec = Math.DivRem(milli, 1000, out milli);
        int min = Math.DivRem(sec, 60, out sec);

        m_time.text = string.Format("{0,2:D2}:{1,2:D2}:{2,3:D3}", min, sec, milli);

        if (BitSet(m_infoMask, Info.Win))
        {
            // Each statistic writes to a fixed slot, from 0 for wins to 9 for attack per piece, so
            // the array needs ten entries when the later bits are on.
            m_infoBarValues[0].text = m_model.m_win.ToString();
        }

        if (BitSet(m_infoMask, Info.Sync))
        {
            // Shows the tuned sync value minus the model's current m_sync.
            int sync = m_model.m_tuning.m_sync - m_model.m_sync;
            m_infoBarValues[1].text = sync.ToString();
        }

        if (BitSet(m_infoMask, Info.Piece))
        {
            m_infoBarValues[2].text = m_model.m_piece.ToString();
        }

        if (BitSet(m_infoMask, Info.Line))
        {
            m_infoBarValues[3].text = m_model.m_line.ToString();
        }

        if (BitSet(m_infoMask, Info.Attack))
        {
            m_infoBarValues[4].text = m_model.m_attack.ToString();
        }


        if (BitSet(m_infoMask, Info.PPM))
        {
            // A per-minute rate from milliseconds: 30 pieces in 45000 ms gives 30*60000/45000 =
            // 40. Zero time shows 0 instead of dividing by zero.
            int value = (ms == 0)?0:m_model.m_piece * 60000 / ms;
            m_infoBarValues[5].text = value.ToString();
        }

        if (BitSet(m_infoMask, Info.LPM))
        {
            int value = (ms == 0)?0:m_model.m_line * 60000 / ms;
            m_infoBarValues[6].text = value.ToString();
        }

        if (BitSet(m_infoMask, Info.APM))
        {
            int value = (ms == 0)?0:m_model.m_attack * 60000 / ms;
            m_infoBarValues[7].text = value.ToString();
        }

        if (BitSet(m_infoMask, Info.APL))
        {
            // Ratios use doubles shown with two decimals, so 7 attack over 10 lines shows 0.70,
            // and zero lines shows 0.00.
            double value = (m_model.m_line == 0)?0:(double)m_model.m_attack / (double)m_model.m_line;
            m_infoBarValues[8].text = string.Format("{0:F2}", value);
        }

        if (BitSet(m_infoMask, Info.APP))
        {
            double value = (m_model.m_piece == 0)?0:(double)m_model.m_attack / (double)m_model.m_piece;
            m_infoBarValues[9].text = string.Format("{0:F2}", value);
        }
    }
}
