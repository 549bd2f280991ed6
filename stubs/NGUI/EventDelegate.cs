// Stand-in for NGUI's EventDelegate: a callback, or a target component and method name as a layout
// wires it (e.g. UIButton "onClick": [{ "target": "Path", "methodName": "DoBtn" }]).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate {
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback mCallback;

	public void Execute() {
		if (mCallback != null) {
			mCallback();
			return;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) {
			MethodInfo m = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) {
				((Callback)Delegate.CreateDelegate(typeof(Callback), mb, m))();
				return;
			}
		}
		Debug.LogError("EventDelegate: no method " + methodName + " on " + target.name);
	}

	public static void Add(List<EventDelegate> list, Callback callback) {
		if (!list.Exists(d => d.mCallback == callback))
			list.Add(new EventDelegate { mCallback = callback });
	}

	public static void Execute(List<EventDelegate> list) {
		if (list != null)
			foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}
