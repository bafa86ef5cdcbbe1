// "show": the screen as text, read off the views as a player reads them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Show
{
	public static GameObject TopPanel()
	{
		foreach (var b in Engine.Running())
		{
			var menu = b as Menu;
			if (menu == null) continue;
			var path = (Stack<GameObject>)typeof(Menu).GetField("m_panelPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
			return path.Count == 0 ? null : path.Peek();
		}
		return null;
	}

	public static void Print()
	{
		var top = TopPanel();
		if (top != null) Panel(top);
		foreach (var b in Engine.Running())
		{
			if (b is Version v) Console.WriteLine("  version: " + v.m_text.text);
			if (b is ChatMgr chat && chat.m_chatButton.gameObject.activeInHierarchy)
			{
				Console.WriteLine("  m_chatButton [Chat]" + (chat.m_inputPanel.activeSelf ? "  m_inputField: [" + chat.m_inputField.text + "] m_sendButton [Send]" : ""));
			}
		}
		foreach (var t in Texts(USingleton<ChatMgr>.InstanceComponent?.m_chatMessageList)) Console.WriteLine("chat: " + t);
		foreach (var t in Texts(USingleton<Message>.InstanceComponent?.m_msgBarParent.gameObject)) Console.WriteLine("message: " + t);
	}

	static List<string> Texts(GameObject go)
	{
		var list = new List<string>();
		if (go == null) return list;
		foreach (var t in go.GetComponentsInChildren<Text>()) list.Add(t.text);
		return list;
	}

	static void Panel(GameObject panel)
	{
		var c = Src(panel);
		var image = panel.GetComponent<Image>();
		Console.WriteLine(string.Format("== {0} ==  (colour {1})", c.GetType().Name, image.color));
		foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) Describe(f.Name, f.GetValue(c));
	}

	static MonoBehaviour Src(GameObject go)
	{
		MonoBehaviour src = null;
		foreach (var b in go.GetComponents<MonoBehaviour>()) if (b.GetType().Assembly == typeof(Menu).Assembly && !(b is Common.Theme.IThemeable)) src = b;
		return src;
	}

	static string Label(Component c)
	{
		var text = c.GetComponentInChildren<Text>();
		return text == null ? "" : text.text;
	}

	static void Describe(string path, object v)
	{
		if (v is IList list && v is Array)
		{
			for (int i = 0; i != list.Count; ++i) Describe(path + "[" + i + "]", list[i]);
			return;
		}
		var c = v as Component;
		if (c != null && !c.gameObject.activeInHierarchy) return;
		if (v is Button b)
		{
			var image = b.GetComponent<Image>();
			Console.WriteLine(string.Format("  {0} [{1}]{2}{3}", path, Label(b), image.sprite != null ? " " + image.sprite.name : "", b.interactable ? "" : " (not usable)"));
		}
		else if (v is Text t) Console.WriteLine(string.Format("  {0}: {1}", path, t.text));
		else if (v is InputField i) Console.WriteLine(string.Format("  {0}: [{1}]", path, i.text));
		else if (v is MonoBehaviour m && m.GetType().Assembly == typeof(Menu).Assembly && !(v is Menu))
		{
			var text = m.GetType().GetField("m_text") ?? m.GetType().GetField("m_localize");
			if (text == null) return;
			var shown = (Component)text.GetValue(m);
			var interactable = m.GetType().GetProperty("Interactable");
			bool fixedValue = interactable != null && !(bool)interactable.GetValue(m);
			Console.WriteLine(string.Format("  {0}: {1}{2}", path, shown.GetComponent<Text>().text, fixedValue ? " (fixed)" : ""));
		}
		else if (v is GameObject go && Src(go) == null && !path.EndsWith("Bar") && !path.EndsWith("Prefab"))
		{
			var labels = new List<string>();
			foreach (var button in go.GetComponentsInChildren<Button>()) labels.Add("[" + Label(button) + "]");
			var pos = ((RectTransform)go.transform).anchoredPosition;
			Console.WriteLine(string.Format("  {0}: {1}{2} {3}", path, go.activeInHierarchy ? "shown" : "hidden", pos.x != 0 || pos.y != 0 ? " at " + pos : "", string.Join(" ", labels)));
		}
	}
}
