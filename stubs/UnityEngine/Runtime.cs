// Stand-in for the Unity engine's runtime services (time, keys, application, screen, resources, art), written from src/'s callers.
// Art is kept as plain data: nothing is drawn or played aloud.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static int frameCount;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl,
	}

	public static class Input
	{
		static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

		/// <summary>The player pressed (down) or released (up) a key: seen for the next frame.</summary>
		public static void Press(KeyCode key, bool down) { (down ? s_down : s_up).Add(key); }

		internal static void EndFrame() { s_down.Clear(); s_up.Clear(); }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static DeviceType deviceType = DeviceType.Desktop;
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static ScreenOrientation orientation;
		public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
	}

	public static class Application
	{
		public static string version = "1.0";
		public static int targetFrameRate;

		/// <summary>Per-user folder; TETRISPURE_DATA points it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				return Environment.GetEnvironmentVariable("TETRISPURE_DATA")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TetrisPure");
			}
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void Quit() { Engine.Quitting = true; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Reads Resources/ beside the program (src/Assets/Resources, copied by the build).</summary>
		public static Object Load(string path, Type type)
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			// The type argument is ignored: the first file named path with any extension comes
			// back as a TextAsset, whereas Unity's Load returns an asset of the asked type.
			foreach (var file in Directory.GetFiles(dir, path + ".*"))
			{
				return new TextAsset { name = path, text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogException(Exception e) { Console.Error.WriteLine(e); }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var root in Engine.Roots)
				{
					// Any enabled camera under an active root is returned, with no tag check;
					// Unity's Camera.main takes the first enabled camera tagged MainCamera.
					foreach (var c in root.GetComponentsInChildren<Camera>()) if (c.enabled && root.activeInHierarchy) return c;
				}
				return null;
			}
		}
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Camera, rect size and pivot are ignored and true is always returned; Unity's version
			// maps the point through the camera and rect.
			localPoint = screenPoint - rect.anchoredPosition;
			return true;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class MeshRenderer : Component
	{
		public Material sharedMaterial = new Material();
		Material m_material;

		/// <summary>As in Unity, each renderer gets its own copy of the material on first use.</summary>
		public Material material
		{
			get { return m_material ?? (m_material = new Material { name = sharedMaterial.name, color = sharedMaterial.color }); }
		}
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		/// <summary>Clips played, by name, for whoever shows the screen.</summary>
		public static List<string> g_played = new List<string>();

		public void Play() { g_played.Add(clip == null ? null : clip.name); }
		public void PlayOneShot(AudioClip clip) { g_played.Add(clip == null ? null : clip.name); }
	}
}
