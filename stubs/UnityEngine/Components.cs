// Stand-in for the Unity engine API: audio, animation, particles, colliders, materials and cameras (no rendering, no sound).
using System.Collections.Generic;

namespace UnityEngine {

	public static class AudioListener {
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour {
		bool playing;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float maxDistance = 500f;
		/// <summary>
		/// With no clip, isPlaying stays true until Stop or Pause; Unity turns it false when a
		/// non-looping clip ends.
		/// </summary>
		public bool isPlaying { get { return playing && enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour {
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public string stateName { get; private set; }
		public void Play(string stateName) { this.stateName = stateName; }
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public void Play() { isPlaying = true; isPaused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
		public void Stop() { isPlaying = false; isPaused = false; }
	}

	public class ParticleEmitter : Component {
		public bool enabled = true;
	}

	public class LensFlare : Behaviour {
		public float brightness = 1f;
		public float fadeSpeed = 3f;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// world axis-aligned box around the rotated, scaled box
		public override Bounds bounds {
			get {
				Transform t = transform;
				Quaternion r = t.rotation;
				Vector3 s = t.lossyScale, h = Vector3.Scale(s, size) * 0.5f;
				Vector3 c = t.position + r * Vector3.Scale(s, center);
				Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
				Vector3 e = new Vector3(
					Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
					Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
					Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds(c, e * 2f);
			}
		}
	}

	public class Texture : Object {
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object {
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
		/// <summary>
		/// These give (1,1) and (0,0) for any name, while Unity returns the tiling and offset
		/// stored on the material for that texture.
		/// </summary>
		public Vector2 GetTextureScale(string name) { return Vector2.one; }
		public Vector2 GetTextureOffset(string name) { return Vector2.zero; }
	}

	public static class Shader {
		internal static readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		internal static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public static void SetGlobalFloat(string name, float value) { floats[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { vectors[name] = value; }
	}

	public static class RenderSettings {
		public static Color fogColor = Color.gray;
		public static Material skybox = new Material();
	}

	public class Camera : Behaviour {
		public static Camera main {
			get {
				// Any Camera on the first object in Host.objects is returned; Unity wants an
				// enabled camera tagged MainCamera.
				foreach (GameObject go in Host.objects) {
					Camera c = go.GetComponent<Camera>();
					if (c != null) return c;
				}
				return null;
			}
		}
	}
}
