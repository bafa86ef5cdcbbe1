// "show": the screen as text, read off the views as a player reads them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prints the open menu panel or the running game to the console, read only from views and
/// components of the scene.
/// </summary>
static class Show
{
	/// <summary>
	/// Reads Menu's private m_panelPath stack by reflection and returns its top. It returns null
	/// when no Menu is running, as in the game scene, or when the stack is empty.
	/// </summary>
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

	/// <summary>
	/// Output order is the menu panel, then each game, then version, chat controls, camera angle,
	/// chat lines and message lines. Camera.main must carry Rotate, as BuildCommon gives it.
	/// </summary>
	public static void Print()
	{
		var top = TopPanel();
		if (top != null) Panel(top);
		foreach (var b in Engine.Running()) if (b is Game game) Game(game);
		foreach (var b in Engine.Running())
		{
			if (b is Version v) Console.WriteLine("  version: " + v.m_text.text);
			// The chat bar prints only while its button is active in the hierarchy. The input
			// field and send button are added while the input panel itself is active.
			if (b is ChatMgr chat && chat.m_chatButton.gameObject.activeInHierarchy)
			{
				Console.WriteLine("  m_chatButton [Chat]" + (chat.m_inputPanel.activeSelf ? "  m_inputField: [" + chat.m_inputField.text + "] m_sendButton [Send]" : ""));
			}
		}
		if (Camera.main != null) Console.WriteLine(string.Format("  camera angle {0:F2}", Camera.main.GetComponent<Rotate>().Angle));
		// With no singleton, the null-conditional passes null and Texts gives no lines.
		foreach (var t in Texts(USingleton<ChatMgr>.InstanceComponent?.m_chatMessageList)) Console.WriteLine("chat: " + t);
		foreach (var t in Texts(USingleton<Message>.InstanceComponent?.m_msgBarParent.gameObject)) Console.WriteLine("message: " + t);
	}

	static void Game(Game game)
	{
		var pause = game.GetComponent<PauseControl>();
		var states = new List<string>();
		// State names come from the object names, which Wire took from the fields: m_ready prints
		// READY. The order is always ready, go, win, lose.
		foreach (var go in new[] { pause.m_ready, pause.m_go, pause.m_win, pause.m_lose }) if (go.activeSelf) states.Add(go.name.Substring(2).ToUpper());
		Console.WriteLine(string.Format("== Game {0} ==  {1}", game.m_c.m_mode, string.Join(" ", states)));
		// The pause menu, when shown, takes the pause button's place in the output.
		if (pause.m_pauseMenu.activeSelf) Console.WriteLine("  PAUSED: m_resume [Resume] m_reset [Reset] m_quit [Quit]");
		else if (pause.m_pause.gameObject.activeInHierarchy) Console.WriteLine("  m_pause [Pause]");
		var zone = game.GetComponent<InputZone>();
		if (zone.m_zoneCanvas.activeSelf)
		{
			var zones = new List<string>();
			for (int i = 0; i != zone.m_zones.Length; ++i) zones.Add(string.Format("m_zones[{0}] {1}", i, zone.m_zones[i].GetComponent<Image>().sprite.name));
			Console.WriteLine("  " + string.Join(", ", zones));
		}
		var layout = game.GetComponent<Layout>();
		var fields = new List<List<string>>();
		foreach (var f in new[] { layout.m_fieldVertMain, layout.m_fieldVertSecondary, layout.m_fieldHoriMain, layout.m_fieldHoriSecondary })
		{
			if (f.gameObject.activeSelf) fields.Add(Field(f));
		}
		// landscape: side by side; portrait: stacked
		if (fields.Count == 2 && UnityEngine.Screen.width >= UnityEngine.Screen.height)
		{
			// The left column is padded to 40 characters, and the shorter column runs out in
			// blanks. A single field is always stacked.
			for (int i = 0; i != Math.Max(fields[0].Count, fields[1].Count); ++i)
			{
				Console.WriteLine((i < fields[0].Count ? fields[0][i] : "").PadRight(40) + (i < fields[1].Count ? fields[1][i] : ""));
			}
		}
		else foreach (var lines in fields) foreach (var line in lines) Console.WriteLine(line);
		foreach (var panel in new[] { layout.m_fieldPanel, layout.m_fieldPanelHoriMain, layout.m_fieldPanelHoriSecondary })
		{
			if (!panel.gameObject.activeSelf) continue;
			var infos = panel.GetComponent<Infos>();
			var figures = new List<string> { "time " + infos.m_time.text };
			// A bar is listed only while its own object is active, with that object's name from
			// Scenes.FieldPanel before its value.
			foreach (var value in infos.m_infoBarValues) if (value.transform.parent.gameObject.activeSelf) figures.Add(value.transform.parent.gameObject.name + " " + value.text);
			Console.WriteLine(string.Format("  {0}: {1}", panel.gameObject.name, string.Join(", ", figures)));
			foreach (var t in Texts(panel.m_msg.gameObject)) Console.WriteLine(string.Format("  {0} message: {1}", panel.gameObject.name, t));
		}
		var sounds = new List<string>();
		// Counts each clip name among the sounds played since the last Print: Lock, Lock, Clear
		// gives Lock x2 and Clear x1. The list is then cleared.
		foreach (var clip in new HashSet<string>(AudioSource.g_played)) sounds.Add(string.Format("{0} x{1}", clip, AudioSource.g_played.FindAll(c => c == clip).Count));
		if (sounds.Count > 0) Console.WriteLine("  sounds: " + string.Join(", ", sounds));
		AudioSource.g_played.Clear();
	}

	// a view's cells: the active shape's cubes, turned and placed as the view stands
	static List<Vector2> Cells(TetrisView view, out string mino)
	{
		var cells = new List<Vector2>();
		mino = null;
		if (!view.gameObject.activeInHierarchy) return cells;
		var t = view.transform;
		// For a rotation about z alone, z and w are the sine and cosine of half the angle, so
		// twice the atan2 gives the angle. At 90 degrees, z = w ≈ 0.707, atan2 gives π/4, and the
		// angle is π/2.
		float angle = 2 * (float)Math.Atan2(t.localRotation.z, t.localRotation.w);
		foreach (var shape in view.m_shapes)
		{
			if (!shape.activeSelf) continue;
			// mino names the last active shape. It stays null when the view is inactive or no
			// shape is active.
			mino = shape.name;
			foreach (Transform cube in shape.transform)
			{
				var p = cube.localPosition;
				// At 90 degrees a cube at (1, 0) turns to (0, 1), then moves by the view's
				// position and is rounded to a whole cell.
				float x = p.x * (float)Math.Cos(angle) - p.y * (float)Math.Sin(angle) + t.localPosition.x;
				float y = p.x * (float)Math.Sin(angle) + p.y * (float)Math.Cos(angle) + t.localPosition.y;
				cells.Add(new Vector2((float)Math.Round(x), (float)Math.Round(y)));
			}
		}
		return cells;
	}

	static List<string> Field(Field f)
	{
		var lines = new List<string>();
		// Row 0 is the bottom; rows are printed from 19 down.
		var grid = new char[20, 10];
		for (int y = 0; y != 20; ++y) for (int x = 0; x != 10; ++x) grid[y, x] = '.';
		var board = f.GetComponent<Board>();
		foreach (Transform child in board.transform)
		{
			var r = child.GetComponent<MeshRenderer>();
			// Only active cubes with a MeshRenderer that are not clear or beam effects count as
			// locked cells, each at its rounded local position.
			if (r == null || !child.gameObject.activeSelf || child.GetComponent<Break>() != null || child.GetComponent<Beam>() != null) continue;
			int cx = (int)Math.Round(child.localPosition.x), cy = (int)Math.Round(child.localPosition.y);
			grid[cy, cx] = Letter(f, r.material.color);
		}
		var drop = f.GetComponent<TetrisDrop>();
		string mino;
		// The ghost is drawn first so the falling piece overwrites it where they overlap. Cells
		// outside the 10 by 20 grid, such as above the top, are skipped. After the second call,
		// mino names the falling piece.
		foreach (var c in Cells(drop.m_ghostView, out mino)) if (c.y >= 0 && c.y < 20 && c.x >= 0 && c.x < 10) grid[(int)c.y, (int)c.x] = '+';
		foreach (var c in Cells(drop.m_dropView, out mino)) if (c.y >= 0 && c.y < 20 && c.x >= 0 && c.x < 10) grid[(int)c.y, (int)c.x] = '@';
		var stable = f.GetComponent<TetrisStable>();
		string hold;
		Cells(stable.m_holdView, out hold);
		var next = new List<string>();
		foreach (var view in stable.m_previewView) { string n; Cells(view, out n); next.Add(n ?? "-"); }
		float junk = f.GetComponent<Junk>().m_junkBar.transform.localScale.y;
		lines.Add(string.Format("  {0}", f.gameObject.name));
		lines.Add(string.Format("  hold {0} next {1}", hold ?? "-", string.Join(" ", next)));
		// A junk bar scaled 3.1 tall prints junk 3.
		lines.Add(string.Format("  junk {0:F0} falling {1}", junk - 0.1f, mino ?? "-"));
		for (int y = 19; y >= 0; --y)
		{
			var row = new char[10];
			for (int x = 0; x != 10; ++x) row[x] = grid[y, x];
			lines.Add("  |" + new string(row) + "|");
		}
		int breaks = 0, beams = 0;
		foreach (Transform child in board.transform) if (child.GetComponent<Break>() != null) ++breaks;
		foreach (Transform child in drop.transform) if (child.GetComponent<Beam>() != null) ++beams;
		var effects = new List<string>();
		if (breaks > 0) effects.Add("clear animation " + breaks);
		if (beams > 0) effects.Add("drop beam");
		if (drop.m_shadowView.gameObject.activeSelf) effects.Add("lock shadow");
		// The mino's name is parsed back to its number to index m_mrs. The lock colour is listed
		// when that mino's first renderer differs from the view's default colour.
		if (mino != null && !drop.m_dropView.GetDefaultColor().Equals(drop.m_dropView.m_mrs[Convert.ToInt32(Enum.Parse(typeof(TetrisModel.Mino), mino))][0].material.color)) effects.Add("lock colour");
		// The field's y rotation in degrees, by the same half-angle rule as Cells. Tilts under one
		// degree either way are left out.
		float shake = 2 * (float)Math.Atan2(f.transform.localRotation.y, f.transform.localRotation.w) * 180 / (float)Math.PI;
		if (Math.Abs(shake) >= 1) effects.Add(string.Format("shake {0:F0}", shake));
		lines.Add("  " + string.Join(", ", effects));
		return lines;
	}

	// the mino whose colour a board cube wears
	static char Letter(Field f, Color c)
	{
		var colors = f.m_display.m_minoColors;
		// Index 0, None, is skipped. A colour matches when r, g and b each differ by less than
		// 0.01, and the first match wins. Junk, index 8, prints #; the others print their name's
		// letter, such as T; no match gives ?.
		for (int i = 1; i != colors.Length; ++i)
		{
			if (Math.Abs(colors[i].m_x - c.r) < 0.01 && Math.Abs(colors[i].m_y - c.g) < 0.01 && Math.Abs(colors[i].m_z - c.b) < 0.01) return i == 8 ? '#' : ((TetrisModel.Mino)i).ToString()[0];
		}
		return '?';
	}

	static List<string> Texts(GameObject go)
	{
		var list = new List<string>();
		// A null object gives no lines.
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
		// The last game component on the object that is not IThemeable counts as the panel's own,
		// so with several the later one wins.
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
		// Arrays are walked one element at a time, with the index added to the path, as in
		// m_buttons[3].
		if (v is IList list && v is Array)
		{
			for (int i = 0; i != list.Count; ++i) Describe(path + "[" + i + "]", list[i]);
			return;
		}
		var c = v as Component;
		// Inactive components are skipped, yet an inactive GameObject is still printed as hidden
		// below. A null value matches no case and prints nothing.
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
			// A game component prints only if it has an m_text or m_localize field. That field's
			// object must carry a Text, as Scenes.Create gives every Localize.
			var text = m.GetType().GetField("m_text") ?? m.GetType().GetField("m_localize");
			if (text == null) return;
			var shown = (Component)text.GetValue(m);
			var interactable = m.GetType().GetProperty("Interactable");
			// The Interactable property, where present, must be a bool; when it reads false, the
			// value is marked fixed.
			bool fixedValue = interactable != null && !(bool)interactable.GetValue(m);
			Console.WriteLine(string.Format("  {0}: {1}{2}", path, shown.GetComponent<Text>().text, fixedValue ? " (fixed)" : ""));
		}
		else if (v is GameObject go && Src(go) == null && !path.EndsWith("Bar") && !path.EndsWith("Prefab"))
		{
			var labels = new List<string>();
			foreach (var button in go.GetComponentsInChildren<Button>()) labels.Add("[" + Label(button) + "]");
			// Objects with a game component of their own are skipped, as are bars and prefabs. The
			// anchored position is printed only when it is not at the origin.
			var pos = ((RectTransform)go.transform).anchoredPosition;
			Console.WriteLine(string.Format("  {0}: {1}{2} {3}", path, go.activeInHierarchy ? "shown" : "hidden", pos.x != 0 || pos.y != 0 ? " at " + pos : "", string.Join(" ", labels)));
		}
	}
}
