// Stand-in for the Unity engine's camera, renderers, animation, audio, textures, immediate GUI,
// coroutine waits and inspector attributes. Nothing is drawn or heard: what the scripts ask for
// is kept (GUI draws are recorded for the frame) so the host and tests can read it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		public static Camera main {
			get {
				foreach (Camera c in (Camera[])Engine.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		float Focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView / 2f * Mathf.Deg2Rad); } }

		public Vector3 WorldToScreenPoint (Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float f = Focal / (Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z);
			return new Vector3(Screen.width / 2f + l.x * f, Screen.height / 2f + l.y * f, l.z);
		}

		public Ray ScreenPointToRay (Vector3 s) {
			Vector3 d = new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, Focal);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// On screen in front of the main camera.
		public bool isVisible {
			get {
				// Only the object's position is tested against the main camera. Unity instead
				// counts a renderer visible when any camera sees its bounds.
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
				Vector3 s = cam.WorldToScreenPoint(transform.position);
				return s.z > 0f && s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer {
		public float time = 1f;
	}

	public class LensFlare : Behaviour {
		public float brightness = 1f;
	}

	public class Animation : Behaviour {
		public string playing;
		/// <summary>
		/// Any clip name is accepted here and true is returned. Unity returns false when the clip
		/// cannot be played.
		/// </summary>
		public bool Play (string clip) {
			playing = clip;
			return true;
		}
		public void Stop () { playing = null; }
	}

	public class AudioClip : Object {
		public float length { get; private set; }
		public AudioClip (string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		// Nothing sounds.
		public void Play () { }
		public void Stop () { }
	}

	public static class AudioListener {
		public static bool pause { get; set; }
	}

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		public TextureWrapMode wrapMode;
		Color[] pixels;
		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public void SetPixel (int x, int y, Color color) { pixels[y * width + x] = color; }
		public Color GetPixel (int x, int y) { return pixels[y * width + x]; }
		// Nothing is drawn, so there is nothing to upload.
		public void Apply () { }
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyle { }

	public class GUISkin {
		public GUIStyle box = new GUIStyle();
	}

	// One thing OnGUI drew this frame: a texture, a text or a line, where, in what colour.
	public class GUIDraw {
		public string kind;
		public Rect rect;
		public Texture texture;
		public string text;
		public Color color;
	}

	public static class GUI {
		public static Color color { get; set; }
		public static GUISkin skin { get; private set; }
		public static List<GUIDraw> drawn { get; private set; }

		internal static void Reset () {
			color = Color.white;
			if (skin == null) skin = new GUISkin();
			drawn = new List<GUIDraw>();
		}

		internal static void Record (string kind, Rect rect, Texture texture, string text, Color? tint = null) {
			drawn.Add(new GUIDraw { kind = kind, rect = rect, texture = texture, text = text, color = tint ?? color });
		}

		public static void Box (Rect rect, Texture image) { Record("Box", rect, image, null); }
		public static void Label (Rect rect, string text) { Record("Label", rect, null, text); }
		public static void DrawTexture (Rect rect, Texture image) { Record("Texture", rect, image, null); }
		public static void DrawTexture (Rect rect, Texture image, ScaleMode mode, bool alphaBlend, float aspect) {
			Record("Texture", rect, image, null);
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		/// <summary>
		/// The bounds are dropped here, while Unity keeps them as min and max fields.
		/// </summary>
		public RangeAttribute (float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
