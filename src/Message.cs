/*
 * Shows a text bar under m_msgBarParent that destroys itself after time seconds, two by default.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

class Message : USingleton<Message> {

    public Transform m_msgBarParent;

    public GameObject m_msgBarPrefab;

    public void Add(string s, float time = 2.0f) {
        var go = (GameObject)Instantiate(m_msgBarPrefab);
        go.GetComponent<Text>().text = s;
        go.transform.SetParent(m_msgBarParent, false);
        Destroy(go, time);
    }
}
