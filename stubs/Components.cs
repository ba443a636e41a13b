/*
 * Plain stand-in for the Unity engine's built-in components, rendering and UI types. With no
 * renderer or speakers behind them, their members only hold their values; AudioSource.Play notes
 * what it played, so that the host can print it, and Graphics.Blit copies nothing.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;
		public Color backgroundColor;
	}

	public class Animator : Behaviour {
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) {
			parameters[name] = value;
		}

		public void SetInteger(string name, int value) {
			parameters[name] = value;
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		// What was played, in order, as "clip volume pitch", for the host to print.
		public static List<string> played = new List<string>();

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying;

		public void Play() {
			isPlaying = true;
			played.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1:0.##} {2:0.##}", clip == null ? "(none)" : clip.name, volume, pitch));
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class AudioLowPassFilter : Behaviour {
		public float cutoffFrequency = 5000f;
	}

	public class ParticleSystem : Component {
		public float emissionRate;
		public bool isPlaying;

		public void Play() {
			isPlaying = true;
		}
	}

	public class CanvasGroup : Component {
		public float alpha = 1f;
	}

	public class Texture : Object {
	}

	public class RenderTexture : Texture {
	}

	public class Shader : Object {
	}

	// Keeps each value that an effect sets, by name.
	public class Material : Object {
		public Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader) {
		}

		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetColor(string name, Color value) { values[name] = value; }
		public void SetVector(string name, Vector3 value) { values[name] = value; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
	}

	public static class Graphics {
		public static void Blit(Texture source, RenderTexture dest) {
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) {
		}
	}

	public enum ColorSpace { Gamma, Linear }

	public static class QualitySettings {
		public static ColorSpace activeColorSpace = ColorSpace.Gamma;
	}

	public class ExecuteInEditMode : Attribute {
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) {
		}
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
	}
}
