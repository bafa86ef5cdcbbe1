/*
 * Mirrors the model's 20-row by 10-column board with one pre-made mino object per cell, and spawns
 * break effects for full rows. Start builds the grid and subscribes to the model output. Ready,
 * paste and clear events redraw every cell. The full event spawns a break prefab per cell, but
 * only when the display enables the clear animation. Occupied cells in full rows are hidden on
 * redraw, so those rows show only their break effects.
 */
using System;
using UnityEngine;
using TetrisModel;

class Board : MonoBehaviour
{
    public Field m_field;

    public GameObject m_minoPrefab;
    public GameObject m_breakPrefab;

    /// <summary>
    /// Indexed [row, column], with the row as the local Y position and the column as X.
    /// </summary>
    GameObject[,] m_view;

    public float m_breakAlpha = 0.2f;
    public float m_breakStep = 0.05f;

    public float m_alpha = 0.8f;

    void Start()
    {
        var output = m_field.m_model.m_output;
        output.m_onFull += OnFull;
        output.m_onReady += OnReadyPasteClear;
        output.m_onPaste += OnReadyPasteClear;
        output.m_onClear += OnReadyPasteClear;

        // Create Mino
        m_view = new GameObject[20, 10];
        for (int i=0; i!=20; ++i)
        for (int j=0; j!=10; ++j)
        {
            GameObject obj = Instantiate(m_minoPrefab);
            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = new Vector3(j, i, 0);
            obj.SetActive(false);

            m_view[i, j] = obj;
        }
    }

    void ClearAnim(int y)
    {
        var situation = m_field.m_model.m_situation;
        var display = m_field.m_display;

        TetrisModel.Tetris tetris = situation.m_tetris;
        TetrisModel.Vec2 range = tetris.HoriRange();
        // center is kept in doubled units so it can be compared with x*2 without fractions.
        // Position 3 with a range of (0, 2) gives 3*2+0+2 = 8.
        int center = tetris.m_pos.m_x * 2 + range.m_x + range.m_y;

        for (int x=0; x!=10; ++x)
        {
            var mino = situation.m_boardMino.m_minos[y, x];
            var obj = Instantiate(m_breakPrefab);
            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = new Vector3(x, y, 0);

            UnityEngine.Color color = Global.DVec4ToColor(display.Color(mino, m_alpha));
            color.a = m_breakAlpha;

            Break b = obj.GetComponent<Break>();
            b.m_color = color;
            // Each break waits m_breakStep per doubled column of distance from center, so the
            // cells ripple outward. With step 0.05 and center 8, column 4 waits 0 and column 0
            // waits 0.4 seconds.
            b.m_wait = m_breakStep * Math.Abs(center-x*2);
        }
    }

    void OnFull(FullData fd)
    {
        var display = m_field.m_display;
        // With the clear animation off, no break effects spawn, and full rows just disappear at
        // the next redraw.
        if (!display.m_clearAnim)
        {
            return;
        }

        for (int i=0; i!=20; ++i)
        {
            if (fd.Full(i))
            {
                ClearAnim(i);
            }
        }
    }

    void OnReadyPasteClear()
    {
        var situation = m_field.m_model.m_situation;
        var display = m_field.m_display;

        // Skips events that arrive while the model has no situation yet.
        if (situation == null)
        {
            return;
        }

        for (int i=0; i!=20; ++i)
        for (int j=0; j!=10; ++j)
        {
            Mino mino = situation.m_boardMino.m_minos[i, j];
            GameObject obj = m_view[i, j];
            if (mino == Mino.None)
            {
                obj.SetActive(false);
                continue;
            }

            // Occupied cells in a full row stay hidden so the break effects spawned in OnFull show
            // instead.
            obj.SetActive(!situation.m_fullData.Full(i));

            var c = display.Color(mino, m_alpha);
            var r = obj.GetComponent<MeshRenderer>();
            r.material.color = Global.DVec4ToColor(c);
        }
    }
}
