// Stand-in for the Unity player (the host program): boots the engine stand-in, points the login server setting of
// the first scene at the given server, loads that scene and runs frames; clicks, typing and dumps of the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace StandIn {
	public class PlayerHost {
		public const string FirstScene = "Logo";

		// Boots a fresh engine; server overrides the login server address that the first scene's layout gives.
		public static PlayerHost Start(string server = null, string dataDir = null) {
			EngineHost.Boot(null, dataDir, "standin-device");
			if (server != null) {
				var scene = Resources.Load<GameObject>("Scenes/" + FirstScene);
				foreach (var app in scene.GetComponentsInChildren<MainBootstrap>(true)) app.loginServer = server;
			}
			EngineHost.LoadScene(FirstScene);
			return new PlayerHost();
		}

		public void Frames(int n) { EngineHost.RunFrames(n); }

		public bool Until(Func<bool> condition, int maxFrames = 900) { return EngineHost.RunUntil(condition, maxFrames); }

		// The active object at that path of the scene ("UI Root/MainUI/Top/Back"), or null; "Name#2" is the second active
		// sibling of that name ("Name" or "Name#1" the first).
		public GameObject Find(string path) {
			var level = EngineHost.SceneRoots.Select(o => o.transform);
			Transform t = null;
			foreach (var part in path.Trim('/').Split('/')) {
				if ((t = Named(level).FirstOrDefault(c => c.name == part || c.t.name + "#1" == part).t) == null) return null;
				level = t.Cast<Transform>();
			}
			return t.gameObject;
		}

		// The active ones of these siblings with their names in a path: repeats of a name as "Name#2", "Name#3", ...
		static IEnumerable<(Transform t, string name)> Named(IEnumerable<Transform> siblings) {
			var seen = new Dictionary<string, int>();
			foreach (var t in siblings.Where(s => s.gameObject.activeInHierarchy)) {
				int n = seen[t.name] = seen.GetValueOrDefault(t.name) + 1;
				yield return (t, n == 1 ? t.name : t.name + "#" + n);
			}
		}

		public T Get<T>(string path) where T : Component {
			var go = Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		// NGUI's camera touches only an active object whose collider and button are enabled; else why not.
		string Touchable(string path, out GameObject go) {
			go = Find(path);
			if (go == null) return "no active object at " + path;
			var collider = go.GetComponent<Collider>();
			var button = go.GetComponent<UIButton>();
			if ((collider != null && !collider.enabled) || (button != null && !button.isEnabled)) return path + " is disabled";
			return null;
		}

		// A touch as NGUI's camera delivers it.
		public string Click(string path) {
			GameObject go;
			var error = Touchable(path, out go);
			if (error == null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return error;
		}

		// A drag as NGUI's camera delivers it: a press on the object, the drag's start, one move by (dx, dy), its end, the release.
		public string Drag(string path, float dx, float dy) {
			GameObject go;
			var error = Touchable(path, out go);
			if (error != null) return error;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnDrag", new Vector2(dx, dy), SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			return null;
		}

		// A touch on the OnGUI button of that text (the code's debug buttons have no object).
		public void Press(string text) {
			EngineHost.PressButton(text);
			Frames(1);
		}

		public string Input(string path, string text) {
			var input = Get<UIInput>(path);
			if (input == null) return "no input at " + path;
			input.value = text;
			input.Submit();
			return null;
		}

		// The active objects under path (the whole scene when null) with the state of their widgets.
		public string Dump(string path = null) {
			var sb = new StringBuilder();
			if (path == null) foreach (var root in Named(EngineHost.SceneRoots.Select(o => o.transform))) Dump(root.t, root.name, sb);
			else {
				var go = Find(path);
				if (go == null) return "no active object at " + path;
				Dump(go.transform, path.Trim('/'), sb);
			}
			return sb.ToString();
		}

		void Dump(Transform t, string path, StringBuilder sb) {
			sb.Append(path);
			foreach (var c in t.gameObject.GetComponents<Component>()) {
				var label = c as UILabel;
				if (label != null && label.enabled) sb.Append(" label=\"").Append(label.text).Append('"');
				var sprite = c as UISprite;
				if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" sprite=").Append(sprite.spriteName);
				var sprite2D = c as UI2DSprite;
				if (sprite2D != null && sprite2D.enabled && sprite2D.sprite2D != null) sb.Append(" sprite=").Append(sprite2D.sprite2D.name);
				var texture = c as UITexture;
				if (texture != null && texture.enabled && texture.mainTexture != null) sb.Append(" texture=").Append(texture.mainTexture.name);
				var toggle = c as UIToggle;
				if (toggle != null) sb.Append(" toggle=").Append(toggle.value);
				var input = c as UIInput;
				if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
				var slider = c as UIProgressBar;
				if (slider != null) sb.Append(" value=").Append(slider.value);
				var button = c as UIButton;
				if (button != null && !button.isEnabled) sb.Append(" disabled");
			}
			sb.Append('\n');
			foreach (var child in Named(t.Cast<Transform>())) Dump(child.t, path + "/" + child.name, sb);
		}

		// One typed command: frames N, click PATH, drag PATH DX DY, input PATH TEXT, press TEXT, dump [PATH]. Returns the answer.
		public string Execute(string line) {
			var words = line.Trim().Split(' ', 2);
			var arg = words.Length > 1 ? words[1].Trim() : null;
			switch (words[0]) {
			case "frames":
				int n;
				if (!int.TryParse(arg, out n)) return "usage: frames N";
				Frames(n);
				return "ok";
			case "click":
				if (arg == null) return "usage: click PATH";
				var error = Click(arg);
				Frames(1);
				return error ?? "ok";
			case "drag":
				var parts = arg == null ? new string[0] : arg.Split(' ');
				float dx, dy;
				if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], out dx) || !float.TryParse(parts[parts.Length - 1], out dy)) return "usage: drag PATH DX DY";
				error = Drag(string.Join(" ", parts, 0, parts.Length - 2), dx, dy);
				Frames(1);
				return error ?? "ok";
			case "input":
				var sep = arg == null ? -1 : arg.LastIndexOf(' ');
				if (sep < 0) return "usage: input PATH TEXT";
				return Input(arg.Substring(0, sep), arg.Substring(sep + 1)) ?? "ok";
			case "press":
				if (arg == null) return "usage: press TEXT";
				Press(arg);
				return "ok";
			case "dump":
				return Dump(arg).TrimEnd('\n');
			default:
				return "commands: frames N, click PATH, drag PATH DX DY, input PATH TEXT, press TEXT, dump [PATH], quit";
			}
		}
	}
}
