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

/// <summary>
/// Builds either scene by attaching components and filling their public fields through Wire and
/// Resolve. The tables and caches below are static and shared across that recursion, so one build
/// runs at a time and each Build clears the caches first.
/// </summary>
static class Scenes
{
	/// <summary>
	/// Panel objects keyed by the name Resolve derives from a field. m_mainPanel loses its first
	/// two characters and its "Panel" suffix, so it gets the entry "main".
	/// </summary>
	static Dictionary<string, GameObject> s_panels = new Dictionary<string, GameObject>();
	/// <summary>
	/// Prefab objects per field name, so every field with the same name, on any component, shares
	/// one prefab within a build.
	/// </summary>
	static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// Root of the scene being built. Field hangs its fields under it, and Resolve hands it to a
	/// field named exactly "root".
	/// </summary>
	static GameObject s_root;

	// scene data: array sizes, labels and value ranges
	static Dictionary<string, int> s_counts = new Dictionary<string, int>
	{
		{ "Keyboard.m_buttons", 9 }, { "Keyboard.m_texts", 9 }, { "Zone.m_sprits", 8 },
		{ "BgmMgr.m_bgms", 2 }, { "TetrisStable.m_previewView", 7 }, { "AttackAudio.m_comboClips", 5 },
		{ "AttackAudio.m_attackClips", 13 }, { "InputZone.m_sprites", 8 }, { "ThemeSkybox.m_skyboxMats", 2 },
	};
	/// <summary>
	/// Element names for arrays, keyed like s_counts. Resolve reads labels[i] for every i below the
	/// count, so each list must be at least that long. AttackAudio.m_attackClips drops the first
	/// AttackType name, None, which leaves 13 names for 13 clips. An array with a count but no
	/// labels, such as Keyboard.m_texts, gets m_texts0 to m_texts8.
	/// </summary>
	static Dictionary<string, string[]> s_labels = new Dictionary<string, string[]>
	{
		{ "Keyboard.m_buttons", new[] { "Left", "Right", "SoftDrop", "HardDrop", "AntiClockWise", "ClockWise", "Around", "Hold", "Pause" } },
		{ "Zone.m_sprits", Enum.GetNames(typeof(InputType)) },
		{ "BgmMgr.m_bgms", Enum.GetNames(typeof(BgmType)) },
		{ "InputZone.m_sprites", Enum.GetNames(typeof(InputType)) },
		{ "AttackAudio.m_attackClips", Enum.GetNames(typeof(TetrisModel.AttackType))[1..] },
		{ "ThemeSkybox.m_skyboxMats", new[] { "LightSky", "DarkSky" } },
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
	/// <summary>
	/// Wire writes these before its null check, replacing whatever the field held; being non-null,
	/// they also keep Resolve from running on that field.
	/// </summary>
	static Dictionary<string, object> s_values = new Dictionary<string, object>
	{
		{ "FieldShake.m_velocity", 40f }, { "FieldShake.m_resetFactor", 20f }, { "FieldShake.m_epsilon", 0.5f },
		{ "Break.m_times", new[] { 0f, 0.1f, 0.3f } }, { "Break.m_sizes", new[] { 1f, 1.2f, 0f } },
		{ "TetrisLight.m_intensities", new[] { 1f, 0.6f } }, { "Beam.m_duration", 0.5f },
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

	/// <summary>
	/// Any name other than "Game" builds the menu. Clearing the caches keeps a second build from
	/// reusing the first one's panels or prefabs.
	/// </summary>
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
		// Every panel exists, empty and inactive, before anything is wired, so Resolve can match
		// each ...Panel field to one of them. Their own components are added in the loop further
		// down.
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
		// BuildCommon makes the camera as a root object outside s_root, which is why it is listed
		// here beside s_root.
		menu.m_themeRoots = new[] { s_root, camera };
		Wire(menu);

		// the zone groups can be dragged
		var zone = (Zone)s_panels["zoneOption"].AddComponent(typeof(Zone));
		// The zone canvas hangs under the main canvas, not under the inactive zone panel, so
		// showing it does not depend on that panel.
		zone.m_zoneCanvas = Child("ZoneCanvas", canvas.transform);
		zone.m_zoneCanvas.SetActive(false);
		zone.m_zoneLeftPanel = DragGroup("ZoneLeft", zone.m_zoneCanvas.transform);
		zone.m_zoneRightPanel = DragGroup("ZoneRight", zone.m_zoneCanvas.transform);
		zone.m_zones = new Button[8];
		zone.m_zoneSelectPanel = Child("ZoneSelect", s_panels["zoneOption"].transform);
		zone.m_selects = new Button[8];
		// Zones 0 to 3 go in the left group and 4 to 7 in the right. Each select button is named
		// after (InputType)i: the member's name, or the number where InputType has no member of
		// that value.
		for (int i = 0; i != 8; ++i)
		{
			zone.m_zones[i] = (Button)Create(typeof(Button), "Zone" + i, (i < 4 ? zone.m_zoneLeftPanel : zone.m_zoneRightPanel).transform, null);
			zone.m_selects[i] = (Button)Create(typeof(Button), ((InputType)i).ToString(), zone.m_zoneSelectPanel.transform, null);
		}

		foreach (var p in s_panels)
		{
			// Each panel's component is added only if absent and is then wired. Wire skips fields
			// already set, so the Zone above keeps what it was given.
			var c = (MonoBehaviour)(p.Value.GetComponent(s_panelTypes[p.Key]) ?? p.Value.AddComponent(s_panelTypes[p.Key]));
			Wire(c);
		}
		// The view's path, Menu/Canvas/Room, comes from these object names, and Network.Deliver
		// matches incoming RPCs by that path.
		s_panels["room"].AddComponent<NetworkView>();
		Make<Version>("Version", canvas.transform).m_format = "TetrisPure {0}";
	}

	static void BuildGame()
	{
		s_root = new GameObject("Game");
		var canvas = Child("Canvas", s_root.transform);
		var camera = BuildCommon();
		// The light is a root object outside s_root, hence its own entry in m_themeRoots.
		var light = Make<TetrisLight>("Light", null, typeof(Light));

		var game = s_root.AddComponent<Game>();
		game.m_themeRoots = new[] { s_root, camera, light.gameObject };
		var layout = s_root.AddComponent<Layout>();
		layout.m_fieldVertMain = Field("FieldVertMain");
		layout.m_fieldVertSecondary = Field("FieldVertSecondary");
		layout.m_fieldHoriMain = Field("FieldHoriMain");
		layout.m_fieldHoriSecondary = Field("FieldHoriSecondary");
		layout.m_fieldPanel = FieldPanel("FieldPanel", canvas.transform);
		layout.m_fieldPanelHoriMain = FieldPanel("FieldPanelHoriMain", canvas.transform);
		layout.m_fieldPanelHoriSecondary = FieldPanel("FieldPanelHoriSecondary", canvas.transform);
		Wire(layout);

		var pause = s_root.AddComponent<PauseControl>();
		pause.m_pauseMenu = Child("PauseMenu", canvas.transform);
		pause.m_pauseMenu.SetActive(false);
		// Each button object is named after its field, so Label gives its label the keys Resume,
		// Reset and Quit.
		foreach (var name in new[] { "m_resume", "m_reset", "m_quit" })
		{
			typeof(PauseControl).GetField(name).SetValue(pause, Create(typeof(Button), name, pause.m_pauseMenu.transform, pause));
		}
		Wire(pause);
		// Wire(pause) makes m_win, m_lose, m_ready and m_go just above, each as a child named
		// after its field, so they can only be hidden from here on. Show turns those names back
		// into WIN, LOSE, READY and GO.
		foreach (var shown in new[] { pause.m_win, pause.m_lose, pause.m_ready, pause.m_go }) shown.SetActive(false);

		Make<InputKeyboard>("InputKeyboard", s_root.transform);
		var zone = s_root.AddComponent<InputZone>();
		zone.m_zoneCanvas = Child("ZoneCanvas", canvas.transform);
		zone.m_zoneCanvas.SetActive(false);
		zone.m_zoneLeftPanel = Child("ZoneLeft", zone.m_zoneCanvas.transform);
		zone.m_zoneRightPanel = Child("ZoneRight", zone.m_zoneCanvas.transform);
		zone.m_zones = new GameObject[8];
		// Zones in the game scene are plain objects with an Image and an EventTrigger, not
		// buttons, split four and four as in the menu.
		for (int i = 0; i != 8; ++i) zone.m_zones[i] = (GameObject)Create(typeof(GameObject), "Zone" + i, (i < 4 ? zone.m_zoneLeftPanel : zone.m_zoneRightPanel).transform, null);
		Wire(zone);
		s_root.AddComponent<NetworkView>();
		// Game is wired last so that a component field of it finds Layout, PauseControl, InputZone
		// or the NetworkView on s_root through Resolve's upward search, instead of getting a new
		// child.
		Wire(game);
	}

	// a field: the board and its views, inactive until Layout gives it a model
	static Field Field(string name)
	{
		// The AudioSource sits on the field object itself, where the upward search of each field
		// component finds it.
		var go = Child(name, s_root.transform, typeof(AudioSource));
		go.SetActive(false);
		var field = go.AddComponent<Field>();
		// Each component is wired as soon as it is added. A field of a later component can
		// therefore find an earlier one on this object, but a field whose type is added later gets
		// a new child instead.
		foreach (var t in new[] { typeof(Board), typeof(TetrisDrop), typeof(TetrisStable), typeof(Junk), typeof(FieldShake), typeof(AttackMessage), typeof(TetrisAudio), typeof(AttackAudio) })
		{
			Wire(go.AddComponent(t));
		}
		// The shadow view is made while TetrisDrop is wired and is hidden here.
		go.GetComponent<TetrisDrop>().m_shadowView.gameObject.SetActive(false);
		return field;
	}

	static FieldPanel FieldPanel(string name, Transform parent)
	{
		var go = Child(name, parent);
		go.SetActive(false);
		var panel = go.AddComponent<FieldPanel>();
		var infos = go.AddComponent<Infos>();
		infos.m_infoBarValues = new Text[10];
		// Ten info bars, each a child named after the Info value i + 1 (1 to 10), with a Text
		// child named Value. Show prints the bar's name next to that text.
		for (int i = 0; i != 10; ++i) infos.m_infoBarValues[i] = Child("Value", Child(((Info)(i + 1)).ToString(), go.transform).transform, typeof(Text)).GetComponent<Text>();
		Wire(panel);
		Wire(infos);
		return panel;
	}

	// one shape per Mino: a cube for each of its cells, around the piece's centre
	static GameObject[] Shapes(Transform parent)
	{
		// Nine shapes, one for each Mino value in order, so shapes[i] belongs to the Mino numbered
		// i. None stays an empty object. Junk borrows the O piece's cells but keeps only the
		// first, giving a single cube. Each shape is named after its Mino, which Show parses back.
		var shapes = new GameObject[9];
		for (int i = 0; i != shapes.Length; ++i)
		{
			var mino = (TetrisModel.Mino)i;
			shapes[i] = Child(mino.ToString(), parent);
			shapes[i].SetActive(false);
			if (mino == TetrisModel.Mino.None) continue;
			var t = new TetrisModel.Tetris(mino == TetrisModel.Mino.Junk ? TetrisModel.Mino.O : mino, TetrisModel.Orient.N);
			var center = t.Center();
			foreach (var p in t.MinoPos())
			{
				// Cubes sit relative to the piece's centre, so turning the shape's view turns the
				// piece about that point.
				Child("Cube", shapes[i].transform, typeof(MeshRenderer)).transform.localPosition = new Vector3((float)(p.m_x - center.m_x), (float)(p.m_y - center.m_y), 0);
				if (mino == TetrisModel.Mino.Junk) break;
			}
		}
		return shapes;
	}

	// objects both scenes hold: the USingletons keep the first of each
	static GameObject BuildCommon()
	{
		// Each object here is made without a parent, so all are roots of their own except the
		// skybox under the camera.
		Make<Message>("Message", null);
		var chat = Make<ChatMgr>("ChatMgr", null, typeof(NetworkView));
		// Make wires ChatMgr, which creates the button and the input panel; they are hidden only
		// afterwards.
		chat.m_chatButton.gameObject.SetActive(false);
		chat.m_inputPanel.SetActive(false);
		Make<BgmMgr>("BgmMgr", null, typeof(AudioSource));
		Make<CameraRotation>("CameraRotation", null);
		var rotate = Make<Rotate>("Main Camera", null, typeof(Camera), typeof(Skybox));
		rotate.m_speed = 0.05f;
		rotate.m_angleEpsilon = 0.01f;
		Make<ThemeSkybox>("Skybox", rotate.transform, typeof(Skybox));
		return rotate.gameObject;
	}

	/// <summary>
	/// Returns the inner group, not the drag panel, so the zone buttons become children of the
	/// content that the drag panel moves.
	/// </summary>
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
		// SetParent with false keeps the child's local position, rotation and scale. A null parent
		// leaves it a root object.
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (var t in types) Strings(go.AddComponent(t));
		return go;
	}

	/// <summary>
	/// The extra types are added before T, and T is wired at once, so a field of T of one of those
	/// types finds that component on the same object. ChatMgr, for one, is made beside its
	/// NetworkView.
	/// </summary>
	static T Make<T>(string name, Transform parent, params Type[] types) where T : Component
	{
		var go = Child(name, parent, types);
		var c = (T)Strings(go.AddComponent(typeof(T)));
		Wire(c);
		return c;
	}

	// a scene holds empty strings, never null ones
	static Component Strings(Component c)
	{
		foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Only null string fields declared by the game's own types, those in Menu's assembly,
			// become empty. Library fields and strings already set are left as they are.
			if (f.FieldType == typeof(string) && f.GetValue(c) == null && f.DeclaringType.Assembly == typeof(Menu).Assembly) f.SetValue(c, "");
		}
		return c;
	}

	/// <summary>
	/// Drops a leading m_ and capitalises the first letter. m_resume gives Resume, LightSky stays
	/// LightSky, and m_ gives an empty string.
	/// </summary>
	static string Label(string field)
	{
		var s = field.StartsWith("m_") ? field.Substring(2) : field;
		return s.Length == 0 ? s : char.ToUpper(s[0]) + s.Substring(1);
	}

	/// <summary>
	/// A value-type field is never null once boxed. So only reference fields that are declared in
	/// the game's assembly and still null reach Resolve, and a null from Resolve leaves the field
	/// null.
	/// </summary>
	static void Wire(Component c)
	{
		Strings(c);
		foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object data;
			if (s_values.TryGetValue(c.GetType().Name + "." + f.Name, out data)) f.SetValue(c, data);
			if (f.DeclaringType.Assembly != typeof(Menu).Assembly || f.GetValue(c) != null) continue;
			var v = Resolve(f, c);
			if (v != null) f.SetValue(c, v);
		}
	}

	static object Resolve(FieldInfo f, Component owner)
	{
		var t = f.FieldType;
		var key = owner.GetType().Name + "." + f.Name;
		// Matched on the owner's exact type name, so only a TetrisView itself, not a type derived
		// from it, gets the shapes.
		if (key == "TetrisView.m_shapes") return Shapes(owner.transform);
		// An array's size comes from s_counts and is zero when the key is missing, giving an empty
		// array. Create makes each element, named by its label or by the field name plus its
		// index.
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
			// "root" is compared before the prefix is cut, since it has none; other names lose
			// their first two characters. A ...Panel name with no matching panel, and any other
			// name, falls through to Create.
			if (f.Name == "root") return s_root;
			var name = f.Name.Substring(2);
			if (name.EndsWith("Panel") && s_panels.ContainsKey(name.Substring(0, name.Length - 5))) return s_panels[name.Substring(0, name.Length - 5)];
			if (name.EndsWith("Prefab") || name == "languageBar" || name == "themeBar") return Prefab(f.Name);
		}
		// A Transform field gets a new child named by Label from the field name.
		if (t == typeof(Transform)) return Child(Label(f.Name), owner.transform).transform;
		// Looks on the owner's own object first, then on each ancestor, and takes the first match
		// that is not the owner itself. Transform and its subtypes are left out because every
		// object has one.
		if (typeof(Component).IsAssignableFrom(t) && !typeof(Transform).IsAssignableFrom(t))
		{
			for (var tr = owner.transform; tr != null; tr = tr.parent)
			{
				var found = tr.gameObject.GetComponent(t);
				if (found != null && found != owner) return found;
			}
		}
		var made = Create(t, f.Name, owner.transform, owner);
		// A made object with an m_minValue field takes its six settings from s_ranges by the
		// field's name alone. The indexer throws KeyNotFoundException for a name not listed there.
		if (made != null && made.GetType().GetField("m_minValue") != null) Range(made, s_ranges[f.Name]);
		return made;
	}

	static void Range(object value, object[] r)
	{
		// Settings are copied by position, so every s_ranges row must keep this order.
		// m_lockDelay, for one, gets min 0, max 2, speeds 0.1 to 1, acceleration 0.5 and format
		// {0:F2}.
		var names = new[] { "m_minValue", "m_maxValue", "m_minSpeed", "m_maxSpeed", "m_accelerate", "m_format" };
		for (int i = 0; i != names.Length; ++i) value.GetType().GetField(names[i]).SetValue(value, r[i]);
	}

	// a new child for a field or an array element; art is blank and named
	static object Create(Type t, string name, Transform parent, Component owner)
	{
		// Art comes as an empty asset named by Label; ThemeSkybox's two materials, for example,
		// are named LightSky and DarkSky.
		if (t == typeof(Sprite)) return new Sprite { name = Label(name) };
		if (t == typeof(AudioClip)) return new AudioClip { name = Label(name) };
		if (t == typeof(Material)) return new Material { name = Label(name) };
		if (t == typeof(GameObject)) return Child(name, parent, typeof(Image), typeof(EventTrigger));
		if (t == typeof(Button))
		{
			var go = Child(name, parent, typeof(Image), typeof(Button));
			// The label's key is Label of the button's name, so a button made for m_resume gets
			// the key Resume.
			Child("Label", go.transform, typeof(Text), typeof(Localize)).GetComponent<Localize>().m_key = Label(name);
			return go.GetComponent<Button>();
		}
		if (t == typeof(Localize)) return Child(name, parent, typeof(Text), typeof(Localize)).GetComponent<Localize>();
		// Any other non-component type gives null, which Wire leaves in the field.
		if (!typeof(Component).IsAssignableFrom(t)) return null;
		var c = Strings(Child(name, parent).AddComponent(t));
		// Only game components are wired. This can recurse through Resolve and Create and build a
		// whole subtree, while library components keep their defaults.
		if (c.GetType().Assembly == typeof(Menu).Assembly) Wire(c);
		return c;
	}

	static GameObject Prefab(string field)
	{
		GameObject go;
		// The first request for a field builds the object and returns it; later requests return
		// what Engine.Prefab gave for it.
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
			case "m_minoPrefab":
				go = Child("Mino", null, typeof(MeshRenderer));
				break;
			case "m_breakPrefab":
				go = Make<Break>("Break", null, typeof(MeshRenderer)).gameObject;
				break;
			case "m_beamPrefab":
				go = Make<Beam>("Beam", null, typeof(MeshRenderer)).gameObject;
				break;
			case "m_chatMessagePrefab":
				go = Make<ChatMessage>("ChatMessage", null, typeof(Text)).gameObject;
				break;
			default:
				// Any other field gets an object with only a Text, named by Label.
				go = Child(Label(field), null, typeof(Text));
				break;
		}
		s_prefabs[field] = Engine.Prefab(go);
		return go;
	}
}
