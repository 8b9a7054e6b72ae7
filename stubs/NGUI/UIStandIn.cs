// Stand-in for the device's touch screen and display over NGUI: taps and typing by object name, and a text dump of the views on screen.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class UIStandIn
{
	// Clicks the active object named name (one that is enabled first, or found by path "A/B") as UICamera would: OnPress, OnClick, UIButton/UIEventListener delegates.
	public static bool Tap(string name)
	{
		GameObject go = Find(name, g => TakesClick(g) && UICamera.TakesTouch(g));
		return go != null && UICamera.Touch(go);
	}

	// Drags the active object from onto the object to as a finger would: press, move up over a few frames
	// (frame runs one) and on to over to (from gets OnDrag there, e.g. a slider's value at to), lift over to.
	// A to of "left", "right", "up" or "down" is a swipe: the finger (UICamera.lastEventPosition) moves 200 pixels that way and lifts over from.
	public static bool Drag(string from, string to, System.Action frame)
	{
		Vector2 swipe = to == "left" ? new Vector2(-200f, 0f) : to == "right" ? new Vector2(200f, 0f) : to == "up" ? new Vector2(0f, 200f) : to == "down" ? new Vector2(0f, -200f) : Vector2.zero;
		GameObject a = Find(from, TakesClick), b = swipe != Vector2.zero ? a : Find(to, TakesClick);
		if (a == null || b == null) return false;
		Vector2 p = Vector2.zero, q = swipe != Vector2.zero ? swipe : new Vector2(0f, 40f);
		UnityEngine.StandIn.EngineLoop.Touches = new[] { new Touch { position = p, phase = TouchPhase.Began } };
		UICamera.Press(a, true);
		frame();
		UnityEngine.StandIn.EngineLoop.Touches = new[] { new Touch { position = q, deltaPosition = q - p, phase = TouchPhase.Moved } };
		frame(); frame();
		UICamera.Drag(a, b, q - p, swipe);
		UICamera.hoveredObject = UICamera.mRayHitObject = b;
		UnityEngine.StandIn.EngineLoop.Touches = new[] { new Touch { position = q, phase = TouchPhase.Ended } };
		frame();
		UICamera.Press(a, false);
		UICamera.hoveredObject = null;
		UnityEngine.StandIn.EngineLoop.Touches = new Touch[0];
		frame();
		return true;
	}

	// Sets the text of the UIInput on (or under) the active object named name, then submits it.
	public static bool Type(string name, string text)
	{
		GameObject go = Find(name, g => g.GetComponentInChildren<UIInput>() != null);
		UIInput input = go != null ? go.GetComponentInChildren<UIInput>() : null;
		if (input == null) return false;
		input.value = text;
		input.Submit();
		return true;
	}

	// One block per view (UIBase, else the top UIPanel): its active labels' text, inputs and tappable objects
	// (labels and taps under a rect of alpha 0 are left out: nothing is drawn there).
	public static void Dump(TextWriter w)
	{
		var owners = new List<Component>();
		var lines = new Dictionary<Component, List<string>>();
		foreach (UIBase ui in Object.FindObjectsOfType<UIBase>()) Owner(ui, owners, lines);
		foreach (UILabel l in Object.FindObjectsOfType<UILabel>())
			if (l.enabled && l.text.Length > 0 && !Under<UIInput>(l.transform) && !Faded(l.transform)) Add(l, "label " + l.name + ": " + l.text.Replace("\n", "\\n"), owners, lines);
		foreach (UIInput i in Object.FindObjectsOfType<UIInput>()) Add(i, "input " + i.name + ": " + i.value, owners, lines);
		foreach (UIProgressBar b in Object.FindObjectsOfType<UIProgressBar>()) Add(b, "slider " + b.name + ": " + b.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture), owners, lines);
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
			if (t.GetComponent<UIInput>() == null && TakesClick(t.gameObject) && !Faded(t))
			{
				UIButton b = t.GetComponent<UIButton>();
				Add(t, "tap " + t.name + (b != null && !b.isEnabled ? " (disabled)" : ""), owners, lines);
			}
		owners.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
		foreach (Component o in owners)
		{
			w.WriteLine("[" + o.GetType().Name + "] " + Path(o.transform));
			foreach (string s in lines[o]) w.WriteLine("    " + s);
		}
	}

	// Whether t or a parent is a panel or widget of alpha 0, which NGUI does not draw.
	internal static bool Faded(Transform t)
	{
		for (; t != null; t = t.parent)
			foreach (UIRect r in t.GetComponents<UIRect>()) if (r.alpha < 0.001f) return true;
		return false;
	}

	static bool Under<T>(Transform t) where T : Component { return NGUITools.FindInParents<T>(t.gameObject) != null; }

	static void Add(Component c, string line, List<Component> owners, Dictionary<Component, List<string>> lines)
	{
		Component o = c.GetComponentInParent<UIBase>();
		if (o == null) for (Transform t = c.transform; t != null; t = t.parent) { UIPanel p = t.GetComponent<UIPanel>(); if (p != null) o = p; }
		if (o == null) o = c.transform.root;
		Owner(o, owners, lines).Add(line);
	}

	static List<string> Owner(Component o, List<Component> owners, Dictionary<Component, List<string>> lines)
	{
		if (!lines.TryGetValue(o, out List<string> l)) { lines[o] = l = new List<string>(); owners.Add(o); }
		return l;
	}

	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	// Newest active object of that name, preferring one that takes the action; "NAME#N" is the N-th active
	// object of that name, in the order the screen lists them.
	static GameObject Find(string name, System.Predicate<GameObject> takes)
	{
		if (name.Contains("/")) return GameObject.Find(name);
		int hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
		{
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
				if (t.name == name.Substring(0, hash) && t.gameObject.activeInHierarchy && --n == 0) return t.gameObject;
			return null;
		}
		GameObject best = null;
		bool bestTakes = false;
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			GameObject go = t.gameObject;
			if (go.name != name || !go.activeInHierarchy) continue;
			bool tk = takes(go);
			if (best == null || (tk && !bestTakes) || (tk == bestTakes && go.GetInstanceID() > best.GetInstanceID())) { best = go; bestTakes = tk; }
		}
		return best;
	}

	static bool TakesClick(GameObject go)
	{
		if (!go.activeInHierarchy) return false;
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UIButton || c is UIEventListener || c is UIEventTrigger || c is UIToggle) return true;
			for (System.Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null) != null) return true;
		}
		return false;
	}
}
