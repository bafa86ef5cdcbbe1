/*
 * Lists hosts from the master server and joins one. Each time the panel is enabled, Refresh clears
 * the bars and requests hosts of this game type. Update polls the received list every frame and
 * adds a bar per host, wired to Connect, then clears the list so the same reply is not added
 * twice. Connect pushes the room panel once the attempt starts without error.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

class MSClient : MonoBehaviour
{
	public Menu m_menu;
	public GameObject m_msServerPanel;
	public GameObject m_roomPanel;
	public GameObject m_connectBarList;
	public GameObject m_connectBarPrefab;

	public Button m_host;
	public Button m_refresh;
	public Button m_back;

	// Use this for initialization
	void Start()
	{
		m_refresh.onClick.AddListener(Refresh);
		m_menu.PanelButton(m_msServerPanel, m_host);
		m_menu.BackButton(m_back);
	}

	void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		// Old bars are destroyed before the new request, so stale hosts don't stay listed.
		UTools.DestroyAllChildren(m_connectBarList);
		MasterServer.ClearHostList();
		MasterServer.RequestHostList(Global.g_gameType);
	}

	private void Connect(HostData data)
	{
		NetworkConnectionError err = Network.Connect(data);
		if (err != NetworkConnectionError.NoError)
		{
			USingleton<Message>.InstanceComponent.Add(err.ToString(), 2.0f);
			return;
		}
		m_menu.Push(m_roomPanel);
	}

	// Update is called once per frame
	void Update()
	{
		HostData[] hostData = MasterServer.PollHostList();

		foreach (HostData host in hostData)
		{
			// Copy, so each bar's callback captures its own host rather than the loop variable.
			HostData data = host;
			GameObject go = Instantiate(m_connectBarPrefab) as GameObject;
			go.GetComponent<ConnectBar>().HostData(data, () => Connect(data));
			go.transform.SetParent(m_connectBarList.transform, false);
		}

		// Clearing after each poll keeps the next frame from adding the same hosts again.
		MasterServer.ClearHostList();
	}
}
