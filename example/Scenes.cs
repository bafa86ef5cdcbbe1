// The game's two scenes, "Menu" and "Game", built in code from src/'s own components, as Unity's scene files would hold them.
// Public fields are wired the way a scene wires them: a component field takes the one up the tree, else a new child of
// that type; panels, prefabs and the scene data that a default would break are set here. Art is blank.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common.Localize;
using Common.Theme;

static class Scenes
{
	static Dictionary<string, GameObject> s_panels = new Dictionary<string, GameObject>();
	static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
	static GameObject s_root;

	// scene data: array sizes, labels and value ranges
	static Dictionary<string, int> s_counts = new Dictionary<string, int>
	{
		{ "Keyboard.m_buttons", 9 }, { "Keyboard.m_texts", 9 }, { "Zone.m_sprits", 8 },
		{ "BgmMgr.m_bgms", 2 },
	};
	static Dictionary<string, string[]> s_labels = new Dictionary<string, string[]>
	{
		{ "Keyboard.m_buttons", new[] { "Left", "Right", "SoftDrop", "HardDrop", "AntiClockWise", "ClockWise", "Around", "Hold", "Pause" } },
		{ "Zone.m_sprits", Enum.GetNames(typeof(InputType)) },
		{ "BgmMgr.m_bgms", Enum.GetNames(typeof(BgmType)) },
	};
	// min, max, min speed, max speed, acceleration, format
	static Dictionary<string, object[]> s_ranges = new Dictionary<string, object[]>
	{
		{ "m_entryDelay", new object[] { 0f, 2f, 0.1f, 1f, 0.5f, "{0:F2}" } },
		{ "m_horizontalSpeed", new object[] { 1f, 100f, 5f, 50f, 20f, "{0:F0}" } },
		{ "m_verticalSpeed", new object[] { 1f, 100f, 5f, 50f, 20f, "{0:F0}" } },
		{ "m_dropSpeed", new object[] { 0f, 30f, 0.5f, 10f, 5f, "{0:F1}" } },
		{ "m_shiftDelay", new object[] { 0f, 1f, 0.05f, 0.5f, 0.5f, "{0:F2}" } },
		{ "m_lockDelay", new object[] { 0f, 2f, 0.1f, 1f, 0.5f, "{0:F2}" } },
		{ "m_clearDelay", new object[] { 0f, 2f, 0.1f, 1f, 0.5f, "{0:F2}" } },
		{ "m_mainDelay", new object[] { 0f, 2f, 0.1f, 1f, 0.5f, "{0:F2}" } },
		{ "m_secDelay", new object[] { 0f, 2f, 0.1f, 1f, 0.5f, "{0:F2}" } },
		{ "m_sync", new object[] { 0, 10, 1, 5, 2, "{0}" } },
		{ "m_apm", new object[] { 0, 300, 5, 100, 50, "{0}" } },
		{ "m_min", new object[] { 1, 20, 1, 5, 2, "{0}" } },
		{ "m_max", new object[] { 1, 20, 1, 5, 2, "{0}" } },
	};
	// panel fields name the panel's component
	static Dictionary<string, Type> s_panelTypes = new Dictionary<string, Type>
	{
		{ "main", typeof(Main) }, { "startGame", typeof(StartGame) }, { "dig", typeof(Dig) }, { "special", typeof(Special) },
		{ "net", typeof(Net) }, { "lan", typeof(Lan) }, { "server", typeof(LanServer) }, { "client", typeof(LanClient) },
		{ "ms", typeof(MS) }, { "msClient", typeof(MSClient) }, { "msServer", typeof(MSServer) }, { "room", typeof(Room) },
		{ "option", typeof(Option) }, { "language", typeof(Language) }, { "display", typeof(DisplayPanel) }, { "theme", typeof(Theme) },
		{ "keyboardOption", typeof(Keyboard) }, { "zoneOption", typeof(Zone) }, { "tuning", typeof(Tuning) }, { "info", typeof(InfoPanel) },
		{ "robot", typeof(Robot) }, { "staff", typeof(Staff) },
	};

	public static void Build(string name)
	{
		s_panels.Clear();
		s_prefabs.Clear();
		if (name == "Game") BuildGame(); else BuildMenu();
	}

	static void BuildMenu()
	{
		s_root = new GameObject("Menu");
		var canvas = Child("Canvas", s_root.transform);
		foreach (var p in s_panelTypes)
		{
			var panel = Child(p.Value.Name, canvas.transform, typeof(Image), typeof(ThemeImage));
			panel.SetActive(false);
			s_panels[p.Key] = panel;
		}
		var camera = BuildCommon();

		var menu = s_root.AddComponent<Menu>();
		menu.m_mainPanel = s_panels["main"];
		menu.m_themeNames = new[] { "Light", "Dark" };
		menu.m_themeColors = new[] { Color.white, new Color(0.2f, 0.2f, 0.25f, 1) };
		menu.m_themeRoots = new[] { s_root, camera };
		Wire(menu);

		// the zone groups can be dragged
		var zone = (Zone)s_panels["zoneOption"].AddComponent(typeof(Zone));
		zone.m_zoneCanvas = Child("ZoneCanvas", canvas.transform);
		zone.m_zoneCanvas.SetActive(false);
		zone.m_zoneLeftPanel = DragGroup("ZoneLeft", zone.m_zoneCanvas.transform);
		zone.m_zoneRightPanel = DragGroup("ZoneRight", zone.m_zoneCanvas.transform);
		zone.m_zones = new Button[8];
		zone.m_zoneSelectPanel = Child("ZoneSelect", s_panels["zoneOption"].transform);
		zone.m_selects = new Button[8];
		for (int i = 0; i != 8; ++i)
		{
			zone.m_zones[i] = (Button)Create(typeof(Button), "Zone" + i, (i < 4 ? zone.m_zoneLeftPanel : zone.m_zoneRightPanel).transform, null);
			zone.m_selects[i] = (Button)Create(typeof(Button), ((InputType)i).ToString(), zone.m_zoneSelectPanel.transform, null);
		}

		foreach (var p in s_panels)
		{
			var c = (MonoBehaviour)(p.Value.GetComponent(s_panelTypes[p.Key]) ?? p.Value.AddComponent(s_panelTypes[p.Key]));
			Wire(c);
		}
		s_panels["room"].AddComponent<NetworkView>();
		Make<Version>("Version", canvas.transform).m_format = "TetrisPure {0}";
	}

	static void BuildGame()
	{
		throw new NotSupportedException("the Game scene");
	}

	// objects both scenes hold: the USingletons keep the first of each
	static GameObject BuildCommon()
	{
		Make<Message>("Message", null);
		var chat = Make<ChatMgr>("ChatMgr", null, typeof(NetworkView));
		chat.m_chatButton.gameObject.SetActive(false);
		chat.m_inputPanel.SetActive(false);
		Make<BgmMgr>("BgmMgr", null, typeof(AudioSource));
		Make<CameraRotation>("CameraRotation", null);
		var rotate = Make<Rotate>("Main Camera", null, typeof(Camera), typeof(Skybox));
		rotate.m_speed = 0.05f;
		rotate.m_angleEpsilon = 0.01f;
		Make<ThemeSkybox>("Skybox", rotate.transform, typeof(Skybox)).m_skyboxMats = new[] { new Material { name = "LightSky" }, new Material { name = "DarkSky" } };
		return rotate.gameObject;
	}

	static GameObject DragGroup(string name, Transform parent)
	{
		var drag = Make<DragPanel>("Drag" + name, parent);
		var group = Child(name, drag.transform, typeof(EventTrigger));
		drag.m_dragTrigger = group.GetComponent<EventTrigger>();
		drag.m_dragContent = (RectTransform)group.transform;
		return group;
	}

	static GameObject Child(string name, Transform parent, params Type[] types)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (var t in types) go.AddComponent(t);
		return go;
	}

	static T Make<T>(string name, Transform parent, params Type[] types) where T : Component
	{
		var go = Child(name, parent, types);
		var c = (T)go.AddComponent(typeof(T));
		Wire(c);
		return c;
	}

	static string Label(string field)
	{
		var s = field.StartsWith("m_") ? field.Substring(2) : field;
		return s.Length == 0 ? s : char.ToUpper(s[0]) + s.Substring(1);
	}

	static void Wire(Component c)
	{
		foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.DeclaringType.Assembly != typeof(Menu).Assembly || f.GetValue(c) != null) continue;
			var v = Resolve(f, c);
			if (v != null) f.SetValue(c, v);
		}
	}

	static object Resolve(FieldInfo f, Component owner)
	{
		var t = f.FieldType;
		var key = owner.GetType().Name + "." + f.Name;
		if (t.IsArray)
		{
			int count;
			s_counts.TryGetValue(key, out count);
			string[] labels;
			s_labels.TryGetValue(key, out labels);
			var a = Array.CreateInstance(t.GetElementType(), count);
			for (int i = 0; i != count; ++i) a.SetValue(Create(t.GetElementType(), labels != null ? labels[i] : f.Name + i, owner.transform, owner), i);
			return a;
		}
		if (t == typeof(GameObject))
		{
			if (f.Name == "root") return s_root;
			var name = f.Name.Substring(2);
			if (name.EndsWith("Panel") && s_panels.ContainsKey(name.Substring(0, name.Length - 5))) return s_panels[name.Substring(0, name.Length - 5)];
			if (name.EndsWith("Prefab") || name.EndsWith("Bar")) return Prefab(f.Name);
		}
		if (t == typeof(Transform)) return Child(Label(f.Name), owner.transform).transform;
		if (typeof(Component).IsAssignableFrom(t) && !typeof(Transform).IsAssignableFrom(t))
		{
			for (var tr = owner.transform; tr != null; tr = tr.parent)
			{
				var found = tr.gameObject.GetComponent(t);
				if (found != null && found != owner) return found;
			}
		}
		var made = Create(t, f.Name, owner.transform, owner);
		if (made != null && made.GetType().GetField("m_minValue") != null) Range(made, s_ranges[f.Name]);
		return made;
	}

	static void Range(object value, object[] r)
	{
		var names = new[] { "m_minValue", "m_maxValue", "m_minSpeed", "m_maxSpeed", "m_accelerate", "m_format" };
		for (int i = 0; i != names.Length; ++i) value.GetType().GetField(names[i]).SetValue(value, r[i]);
	}

	// a new child for a field or an array element; art is blank and named
	static object Create(Type t, string name, Transform parent, Component owner)
	{
		if (t == typeof(Sprite)) return new Sprite { name = name };
		if (t == typeof(AudioClip)) return new AudioClip { name = name };
		if (t == typeof(Material)) return new Material { name = name };
		if (t == typeof(GameObject)) return Child(name, parent, typeof(Image), typeof(EventTrigger));
		if (t == typeof(Button))
		{
			var go = Child(name, parent, typeof(Image), typeof(Button));
			Child("Label", go.transform, typeof(Text), typeof(Localize)).GetComponent<Localize>().m_key = Label(name);
			return go.GetComponent<Button>();
		}
		if (t == typeof(Localize)) return Child(name, parent, typeof(Text), typeof(Localize)).GetComponent<Localize>();
		if (!typeof(Component).IsAssignableFrom(t)) return null;
		var c = Child(name, parent).AddComponent(t);
		if (c.GetType().Assembly == typeof(Menu).Assembly) Wire(c);
		return c;
	}

	static GameObject Prefab(string field)
	{
		GameObject go;
		if (s_prefabs.TryGetValue(field, out go)) return go;
		switch (field)
		{
			case "m_languageBar":
				go = Child("LanguageBar", null, typeof(Image), typeof(Button));
				Child("Label", go.transform, typeof(Text));
				break;
			case "m_themeBar":
				go = Child("ThemeBar", null, typeof(Image), typeof(Button));
				Child("Label", go.transform, typeof(Text), typeof(Localize));
				break;
			case "m_connectBarPrefab":
				go = Make<ConnectBar>("ConnectBar", null, typeof(Image), typeof(Button)).gameObject;
				break;
			case "m_chatMessagePrefab":
				go = Make<ChatMessage>("ChatMessage", null, typeof(Text)).gameObject;
				break;
			default:
				go = Child(Label(field), null, typeof(Text));
				break;
		}
		s_prefabs[field] = Engine.Prefab(go);
		return go;
	}
}
