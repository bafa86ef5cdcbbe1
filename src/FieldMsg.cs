/*
 * Shows a temporary text bar. Add instantiates the bar prefab under this object, sets its text and
 * destroys it after time seconds, two by default.
 */
using UnityEngine;
using UnityEngine.UI;


class FieldMsg : MonoBehaviour
{
    public GameObject m_fieldMsgBarPrefab;

    public void Add(string s, float time = 2)
    {
        GameObject fieldMsg = Instantiate(m_fieldMsgBarPrefab);
        Text text = fieldMsg.GetComponent<Text>();
        text.text = s;
        fieldMsg.transform.SetParent(transform, false);
        Destroy(fieldMsg, time);
    }
}
