/*
 * Turns each attack event from the field's model output into one localized status line and passes
 * it to the field's message callback. Start subscribes Message to the output's attack event, so
 * m_field and its model must be assigned before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Localize;
using Common;

class AttackMessage : MonoBehaviour
{
    public Field m_field;

    // Use this for initialization
    void Start()
    {
        var output = m_field.m_model.m_output;
        output.m_onAttack += Message;
    }

    void Message(TetrisModel.Attacker attacker)
    {
        LocalizeMgr localize = LocalizeMgr.Instance;

        var msgs = new System.Collections.Generic.List<string>();

        msgs.Add(localize.Translate(attacker.m_attackType.ToString()));

        if (attacker.m_allClear)
        {
            msgs.Add(localize.Translate("AllClear"));
        }

        // A combo of 0 or 1 adds nothing; a combo of 3 adds "3" followed by the translated "Combo"
        // text.
        if (1 < attacker.m_combo)
        {
            string msg = string.Format("{0}{1}", attacker.m_combo, localize.Translate("Combo"));
            msgs.Add(msg);
        }

        if (0 < attacker.m_attack)
        {
            msgs.Add(string.Format("+{0}", attacker.m_attack));
        }

        // The parts are joined with single spaces, for example attack type, all-clear text, combo
        // text and "+4".
        m_field.m_onMessage.SafeApply(string.Join(" ", msgs.ToArray()));
    }
}
