// Stand-in for UnityEngine.Animator (Unity engine): keeps its current state and plays none of the art. Its layout entry may
// describe the controller: "default" state, "triggers" {trigger: state}, "states" {name: {length, next, events:
// [{time, function, intParameter, ...}]}}; playing a state raises its events on the simulated clock, and after its length
// the state goes on to "next" if given.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	public class Animator : Behaviour {
		internal class State { internal float length; internal string next; internal AnimationEvent[] events = new AnimationEvent[0]; }
		Dictionary<string, State> states = new Dictionary<string, State>();
		Dictionary<string, string> triggers = new Dictionary<string, string>();
		string current;
		float time;
		int fired, plays;
		public float speed = 1;
		public RuntimeAnimatorController runtimeAnimatorController;

		/// <summary>
		/// Unity switches state in the animator's next update, leaving the old state in the state
		/// info until then; this stub switches at once.
		/// </summary>
		public void Play(string stateName) {
			current = stateName;
			time = 0;
			fired = 0;
			plays++;
		}
		/// <summary>
		/// In Unity a trigger sets a parameter for the controller's transitions to consume; here it
		/// plays the mapped state, or the state of that name, else nothing.
		/// </summary>
		public void SetTrigger(string name) {
			string state;
			if (triggers.TryGetValue(name, out state) || states.ContainsKey(state = name)) Play(state);
		}
		/// <summary>
		/// Unity reports true while a transition blends between states; this stub has no
		/// transitions.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { name = current };
		}
		public void Update(float deltaTime) { Tick(deltaTime); }
		internal void Tick(float dt) {
			State s;
			if (current == null || !states.TryGetValue(current, out s)) return;
			int play = plays;
			time += dt * speed;
			while (fired < s.events.Length && s.events[fired].time <= time) {
				Raise(s.events[fired++]);
				if (play != plays) return;
			}
			if (s.next != null && time >= s.length) Play(s.next);
		}
		// Calls the event's function on the object's scripts with the parameter its signature takes.
		void Raise(AnimationEvent e) {
			bool received = false;
			foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
				foreach (var m in Engine.Methods(c.GetType(), e.functionName)) {
					var ps = m.GetParameters();
					if (ps.Length > 1) continue;
					var t = ps.Length == 0 ? null : ps[0].ParameterType;
					Engine.Call(c, m, t == typeof(AnimationEvent) ? e : t == typeof(int) ? e.intParameter : (object)e.objectReferenceParameter);
					received = true;
					break;
				}
			if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on '" + name + "' has no receiver!");
		}

		public static int StringToHash(string name) {
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name)) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			return (int)~crc;
		}

		internal override bool ReadLayoutKey(string key, JsonElement value, Layout layout) {
			if (key == "default") current = value.GetString();
			else if (key == "triggers") foreach (var p in value.EnumerateObject()) triggers[p.Name] = p.Value.GetString();
			else if (key == "states") foreach (var p in value.EnumerateObject()) states[p.Name] = ReadState(p.Value, layout);
			else return false;
			return true;
		}
		static State ReadState(JsonElement v, Layout layout) {
			var s = new State();
			foreach (var p in v.EnumerateObject())
				if (p.Name == "length") s.length = p.Value.GetSingle();
				else if (p.Name == "next") s.next = p.Value.GetString();
				else if (p.Name == "events") s.events = p.Value.EnumerateArray().Select(e => {
					var ev = new AnimationEvent();
					foreach (var f in e.EnumerateObject()) layout.Set(ev, f.Name == "function" ? "functionName" : f.Name, f.Value);
					return ev;
				}).OrderBy(ev => ev.time).ToArray();
				else throw layout.Error("animator state takes no key '" + p.Name + "'");
			return s;
		}
	}

	public struct AnimatorStateInfo {
		internal string name;
		public int nameHash { get { return Animator.StringToHash("Base Layer." + name); } }
		public bool IsName(string name) { return name == this.name || name == "Base Layer." + this.name; }
	}

	public sealed class AnimationEvent {
		public float time;
		public string functionName;
		public int intParameter;
		public float floatParameter;
		public Object objectReferenceParameter;
	}

	public class RuntimeAnimatorController : Object {}
}
