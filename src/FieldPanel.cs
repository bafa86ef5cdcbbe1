/*
 * Holds a panel's main and secondary models and its info mask, and forwards messages to its
 * FieldMsg.
 */
using UnityEngine;
using TetrisModel;

class FieldPanel : MonoBehaviour
{
    public Model m_modelMain;
    public Model m_modelSecondary;
    public int m_infoMask;
    public FieldMsg m_msg;

    public void AddMessage(string s)
    {
        m_msg.Add(s);
    }
}
