// Stand-in for Unity's services (Time, Debug, PlayerPrefs, Application, Resources, WWW, Input,
// Camera, AudioSource, Animator, Sprite, HideInInspector) and the analytics service: no device,
// no renderer, no audio; what the scripts read is kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine {
	public static class Time {
		/// <summary>Scaled time since the host started.</summary>
		public static float time { get { return (float)Host.now; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) {
			return ints.TryGetValue(key, out int v) ? v : 0;
		}

		public static void SetInt(string key, int value) {
			ints[key] = value;
		}

		public static void DeleteAll() {
			ints.Clear();
		}
	}

	public static class Application {
		/// <summary>A fixed placeholder id of the stand-in build.</summary>
		public static string identifier { get { return "com.example.standin"; } }

		/// <summary>The host stops after the current frame.</summary>
		public static void Quit() {
			Host.quit = true;
		}

		public static void OpenURL(string url) {
			Debug.Log("OpenURL " + url);
		}
	}

	public static class Resources {
		/// <summary>One Sprite per file in Resources/path beside the program, sorted by file name.</summary>
		public static T[] LoadAll<T>(string path) where T : Object, new() {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists(dir)) {
				return new T[0];
			}
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
		}
	}

	/// <summary>An HTTP GET; text is the body, "" on any failure. WWW_REDIRECT (for example
	/// http://127.0.0.1:8080) replaces the address's scheme, host and port.</summary>
	public class WWW {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public readonly string text;

		public WWW(string url) {
			string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
			if (!string.IsNullOrEmpty(redirect)) {
				url = redirect.TrimEnd('/') + new Uri(url).PathAndQuery;
			}
			try {
				text = http.GetStringAsync(url).GetAwaiter().GetResult();
			} catch (Exception) {
				text = "";
			}
		}
	}

	public enum TouchPhase {
		Began
	}

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		public static int touchCount { get { return Host.touch.HasValue ? 1 : 0; } }

		public static Touch GetTouch(int index) {
			return new Touch { phase = TouchPhase.Began, position = Host.touch.Value };
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public class Camera : Behaviour {
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }

		/// <summary>Screen points are world units: a ray from (x, y, camera z) along +z.</summary>
		public Ray ScreenPointToRay(Vector3 point) {
			return new Ray(new Vector3(point.x, point.y, transform.position.z), new Vector3(0, 0, 1));
		}
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class Animator : Behaviour {
	}

	public class Sprite : Object {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}
}

namespace UnityEngine.Analytics {
	/// <summary>Stand-in for the analytics service: logs the event and its data.</summary>
	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Debug.Log("Analytics " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
