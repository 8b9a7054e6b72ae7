// Stand-in for NGUI's core helpers (BetterList, RealTime, NGUIMath, NGUIText, NGUITools, EventDelegate, UIDrawCall, AnimationOrTween): only what the game calls; nothing is drawn.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public class BetterList<T>
{
	/// <summary>
	/// The buffer starts at eight slots and doubles when it is full, unlike NGUI, which leaves it
	/// null until the first Add and then grows it to at least 32.
	/// </summary>
	public T[] buffer = new T[8];
	public int size;
	public void Add(T item) { if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2); buffer[size++] = item; }
}

public static class RealTime
{
	public static float time { get { return Time.unscaledTime; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public static class NGUIMath
{
	public static float WrapAngle(float angle)
	{
		while (angle > 180f) angle -= 360f;
		while (angle < -180f) angle += 360f;
		return angle;
	}

	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		int i = (int)pv;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}

	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0f || height == 0f) return rect;
		return new Rect(rect.xMin / width, 1f - rect.yMax / height, rect.width / width, rect.height / height);
	}

	public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
	{
		Rect r = new Rect(rect.xMin * width, height - rect.yMax * height, rect.width * width, rect.height * height);
		if (round) r = new Rect(Mathf.RoundToInt(r.x), Mathf.RoundToInt(r.y), Mathf.RoundToInt(r.width), Mathf.RoundToInt(r.height));
		return r;
	}

	// Bounds of every active widget under relativeTo, in relativeTo's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in relativeTo.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(c);
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}

	public static void OverlayPosition(Transform trans, Transform target)
	{
		// The world position is copied as it is, unlike NGUI, which projects the target's point
		// through its layer's camera into the UI camera's space.
		trans.position = target.position;
	}

	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
		return cumulative;
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}

	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float dampeningFactor = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		Vector3 offset = Vector3.zero;
		for (int i = 0; i < ms; ++i)
		{
			offset += velocity * 0.06f;
			velocity *= dampeningFactor;
		}
		return offset;
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	// Settings of the label last asked for its processedText (as NGUI's shared text state).
	public static int fontSize = 16;
	public static float spacingY;
	public static int regionWidth;

	// No font metrics: an ASCII character is half the font size wide, any other a full size; lines wrap at regionWidth.
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		int lines = 0;
		float widest = 0f;
		foreach (string line in text.Split('\n'))
		{
			float w = 0f;
			int n = 1;
			foreach (char ch in line)
			{
				float cw = ch < 128 ? fontSize * 0.5f : fontSize;
				if (regionWidth > 0 && w + cw > regionWidth) { ++n; widest = regionWidth; w = 0f; }
				w += cw;
			}
			if (w > widest) widest = w;
			lines += n;
		}
		return new Vector2(widest, lines * (fontSize + spacingY));
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
	/// <summary>
	/// compatibilityMode is ignored here, unlike NGUI, which in that mode also switches on the
	/// children when none of them is active.
	/// </summary>
	public static void SetActive(GameObject go, bool state, bool compatibilityMode) { if (go) go.SetActive(state); }
	public static bool GetActive(Behaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }
	public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) t.GetChild(i).gameObject.SetActive(state);
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera c in Camera.allCameras) if (c.enabled && (c.cullingMask & mask) != 0) return c;
		// When no enabled camera renders the layer, this still returns Camera.main, unlike NGUI,
		// which returns null.
		return Camera.main;
	}

	// Puts the panels under go in front of every other panel, keeping their order.
	public static void BringForward(GameObject go)
	{
		UIPanel[] mine = go.GetComponentsInChildren<UIPanel>(true);
		// With no panel under go, nothing moves, unlike NGUI, which then raises the widgets'
		// depths instead.
		if (mine.Length == 0) return;
		int top = int.MinValue, low = int.MaxValue;
		foreach (UIPanel p in Object.FindObjectsOfType<UIPanel>())
			if (System.Array.IndexOf(mine, p) < 0 && p.depth > top) top = p.depth;
		foreach (UIPanel p in mine) if (p.depth < low) low = p.depth;
		if (top == int.MinValue || low > top) return;
		foreach (UIPanel p in mine) p.depth += top + 1 - low;
	}

	public static BoxCollider AddWidgetCollider(GameObject go) { return AddWidgetCollider(go, false); }
	public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		// A collider added here is left solid, unlike NGUI, which marks the collider it adds as a
		// trigger.
		if (box == null) box = go.AddComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector4 d = w.drawingDimensions;
			box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, 0f);
			box.size = new Vector3(d.z - d.x, d.w - d.y, 0f);
		}
		return box;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public static int CalculateRaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		// The plain widget depth is used, unlike NGUI's raycastDepth, which also adds the panel's
		// depth times 1000.
		if (w != null) return w.depth;
		int depth = int.MaxValue;
		foreach (UIWidget c in go.GetComponentsInChildren<UIWidget>()) if (c.depth < depth) depth = c.depth;
		return depth == int.MaxValue ? 0 : depth;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}
}

// Nothing is drawn, so there are never draw calls to release.
public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
	public Material dynamicMaterial;
	public static void ReleaseInactive() { }
	public static void ReleaseAll() { }
}

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;
		[System.NonSerialized] public System.Type expectedType = typeof(void);
		[System.NonSerialized] object mValue;
		public Parameter() { }
		public Parameter(object val) { mValue = val; }
		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj != null && !string.IsNullOrEmpty(this.field))
				{
					System.Type t = obj.GetType();
					FieldInfo fi = t.GetField(this.field);
					if (fi != null) return fi.GetValue(obj);
					PropertyInfo pi = t.GetProperty(this.field);
					if (pi != null) return pi.GetValue(obj, null);
				}
				return obj;
			}
			set { mValue = value; }
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot;
	[System.NonSerialized] Callback mCachedCallback;
	[System.NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCachedCallback = call; if (call != null) { mTarget = call.Target as MonoBehaviour; mMethodName = call.Method.Name; } }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool isValid { get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	MethodInfo Method()
	{
		if (mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName)) return mMethod;
		for (System.Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (mi.Name == mMethodName) { mMethod = mi; break; }
		return mMethod;
	}

	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo mi = Method();
				ParameterInfo[] ps = mi != null ? mi.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[ps.Length];
				for (int i = 0; i < ps.Length; ++i) mParameters[i] = new Parameter { expectedType = ps[i].ParameterType };
			}
			return mParameters;
		}
	}

	public bool Execute()
	{
		if (!ReferenceEquals(mTarget, null) && mTarget == null) return false;
		if (mCachedCallback != null) { mCachedCallback(); return true; }
		MethodInfo mi = Method();
		if (mi == null || mTarget == null) return false;
		ParameterInfo[] ps = mi.GetParameters();
		object[] args = new object[ps.Length];
		Parameter[] pars = parameters;
		for (int i = 0; i < ps.Length; ++i)
		{
			object v = i < pars.Length && pars[i] != null ? pars[i].value : null;
			System.Type pt = ps[i].ParameterType;
			if (v is GameObject pg && typeof(Component).IsAssignableFrom(pt)) v = pg.GetComponent(pt);
			if (v == null && pt.IsValueType) v = System.Activator.CreateInstance(pt);
			else if (v != null && !pt.IsInstanceOfType(v) && v is System.IConvertible) v = System.Convert.ChangeType(v, pt);
			args[i] = v;
		}
		mi.Invoke(mTarget, args);
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback cb) return mCachedCallback != null ? mCachedCallback.Equals(cb) : (mTarget == cb.Target as MonoBehaviour && mMethodName == cb.Method.Name);
		if (obj is EventDelegate d) return ReferenceEquals(this, d) || (mCachedCallback != null ? mCachedCallback.Equals(d.mCachedCallback) : d.mCachedCallback == null && mTarget == d.mTarget && mMethodName == d.mMethodName);
		return false;
	}
	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (System.Exception ex) { Debug.LogException(ex.InnerException ?? ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate d in list) if (d != null && d.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		// The given delegate itself is stored, and its oneShot flag is overwritten, unlike NGUI,
		// which adds a new copy of it.
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i) if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

}
