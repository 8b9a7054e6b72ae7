// Stand-in for NGUI's interaction classes (UICamera, UIButtonColor, UIButton, UIEventListener, UIEventTrigger, UIToggle, UIProgressBar, UISlider, UIInput, UIPlaySound, UITooltip, UITextList, UITexturePacker): touches come from UIStandIn.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public static Camera currentCamera;
	public static Vector2 lastEventPosition;
	public static Vector3 lastWorldPosition;
	public static GameObject hoveredObject;
	public static GameObject mRayHitObject;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	static GameObject mPressed;

	public System.Action<Vector2> onPressListener;
	Camera mCam;
	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	public static bool IsPressed(GameObject go) { return go != null && mPressed == go; }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// One touch on go, as NGUI delivers it: OnPress(true), OnPress(false), OnClick. False when go would not take it.
	// A finger is down on the screen while it presses, and the next frame sees it lifted.
	internal static bool Touch(GameObject go)
	{
		if (!TakesTouch(go)) return false;

		UnityEngine.StandIn.EngineLoop.Touches = new[] { new Touch { phase = TouchPhase.Began } };
		At(go);
		currentScheme = ControlScheme.Touch;
		hoveredObject = mRayHitObject = go;
		foreach (UICamera cam in Object.FindObjectsOfType<UICamera>())
			if (cam.enabled && cam.onPressListener != null) Guard(() => cam.onPressListener(lastEventPosition));
		mPressed = go;
		Guard(() => Notify(go, "OnPress", true));
		mPressed = null;
		Guard(() => Notify(go, "OnPress", false));
		Guard(() => Notify(go, "OnClick", null));
		hoveredObject = null;
		UnityEngine.StandIn.EngineLoop.Touches = new[] { new Touch { phase = TouchPhase.Ended } };
		return true;
	}

	// Whether go would take a touch: active, not faded to alpha 0 (NGUI's raycast passes over it), its collider and button (if any) enabled.
	internal static bool TakesTouch(GameObject go)
	{
		if (go == null || !go.activeInHierarchy || UIStandIn.Faded(go.transform)) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		UIButton button = go.GetComponent<UIButton>();
		return button == null || button.isEnabled;
	}

	// A finger held on go (pressed) or lifted from it, as NGUI delivers it: OnPress(true/false).
	internal static void Press(GameObject go, bool pressed)
	{
		if (pressed) At(go);
		mPressed = pressed ? go : null;
		Guard(() => Notify(go, "OnPress", pressed));
	}

	// A finger moved from the pressed object to over go: OnDrag(delta) to the pressed one, at go's position (and moved pixels past it).
	internal static void Drag(GameObject pressed, GameObject go, Vector2 delta, Vector2 moved)
	{
		At(go);
		lastEventPosition += moved;
		Guard(() => Notify(pressed, "OnDrag", delta));
	}

	// The event's camera: the UI camera go is drawn under, else the first camera of go's layer.
	static void At(GameObject go)
	{
		UICamera ui = NGUITools.FindInParents<UICamera>(go);
		currentCamera = ui != null ? ui.cachedCamera : NGUITools.FindCameraForLayer(go.layer);
		lastWorldPosition = go.transform.position;
		lastEventPosition = currentCamera != null ? (Vector2)currentCamera.WorldToScreenPoint(lastWorldPosition) : Vector2.zero;
	}

	static void Guard(System.Action a)
	{
		try { a(); } catch (System.Exception e) { Debug.LogException(e); }
	}
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }
	[HideInInspector] public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	[System.NonSerialized] protected State mState = State.Normal;
	[System.NonSerialized] Color mDefaultColor;
	[System.NonSerialized] bool mInitDone;
	[System.NonSerialized] UIWidget mWidget;

	public Color defaultColor { get { Init(); return mDefaultColor; } set { Init(); mDefaultColor = value; } }

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	// The target widget takes the colour of the state at once.
	public virtual void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		if (mWidget == null) return;
		// The widget takes the state's colour at once, whatever instant says. NGUI's button colour
		// tweens the target to it with TweenColor unless instant is true.
		mWidget.color = state == State.Disabled ? disabledColor : state == State.Pressed ? pressed : state == State.Hover ? hover : mDefaultColor;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public System.Action<bool> OnEnableListner;
	public bool selected;
	[System.NonSerialized] bool mEnabled = true;

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c != null ? c.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	void OnEnable() { if (OnEnableListner != null) OnEnableListner(true); }
	void OnDisable() { if (OnEnableListner != null) OnEnableListner(false); }

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		if (l == null) l = go.AddComponent<UIEventListener>();
		return l;
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnClick() { Fire(onClick); }
	void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }

	void Fire(List<EventDelegate> list)
	{
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;
	public int group = 0;
	public bool startsActive = false;
	public bool instantTween = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[System.NonSerialized] bool mIsActive;

	public bool value { get { return mIsActive; } set { if (group == 0 || value || optionCanBeNone) Set(value, true); } }

	public bool isColliderEnabled
	{
		get { Collider c = GetComponent<Collider>(); return c != null && c.enabled; }
		set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
	}

	void Awake() { mIsActive = startsActive; }

	void OnClick()
	{
		Collider c = GetComponent<Collider>();
		if (enabled && (c == null || c.enabled)) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle t in Object.FindObjectsOfType<UIToggle>())
				if (t != this && t.group == group && t.mIsActive) t.Set(false, notify);
		mIsActive = state;
		if (notify && EventDelegate.IsValid(onChange))
		{
			UIToggle before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished();
	public static UIProgressBar current;
	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int numberOfSteps = 0;
	[HideInInspector][SerializeField] protected UIWidget mBG;
	[HideInInspector][SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[System.NonSerialized] protected Camera mCam;
	[System.NonSerialized] protected float mOffset = 0f;

	public virtual float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set { Set(value, true); }
	}

	protected void Set(float input, bool notify)
	{
		float val = Mathf.Clamp01(input);
		if (mValue == val) return;
		float before = value;
		mValue = val;
		ForceUpdate();
		if (notify && before != value && EventDelegate.IsValid(onChange))
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	// A filled foreground shows the value as its fill amount.
	public void ForceUpdate()
	{
		UIBasicSprite s = mFG as UIBasicSprite;
		// Only a filled sprite foreground follows the value here. NGUI's ForceUpdate also resizes
		// a foreground that is not filled and moves the thumb.
		if (s != null && s.type == UIBasicSprite.Type.Filled) s.fillAmount = value;
	}

	// The value under a screen point, along the width of the background (or foreground) widget.
	protected float ScreenToValue(Vector2 screenPos)
	{
		UIWidget w = mBG != null ? mBG : mFG;
		if (mCam == null || w == null) return value;
		Vector3 local = transform.InverseTransformPoint(mCam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f)));
		Vector3[] c = w.worldCorners;
		float left = transform.InverseTransformPoint(c[0]).x, right = transform.InverseTransformPoint(c[2]).x;
		return right == left ? value : Mathf.Clamp01((local.x - left) / (right - left));
	}

	protected virtual void Update() { }
}

public class UISlider : UIProgressBar
{
	// As NGUI, presses and drags on the background and foreground widgets move the slider.
	protected virtual void Start()
	{
		if (mBG != null) { UIEventListener l = UIEventListener.Get(mBG.gameObject); l.onPress += OnPressBackground; l.onDrag += OnDragBackground; }
		if (mFG != null && mFG != mBG) { UIEventListener l = UIEventListener.Get(mFG.gameObject); l.onPress += OnPressForeground; l.onDrag += OnDragForeground; }
	}

	protected virtual void OnPressBackground(GameObject go, bool isPressed)
	{
		mCam = UICamera.currentCamera;
		value = ScreenToValue(UICamera.lastEventPosition);
		if (!isPressed && onDragFinished != null) onDragFinished();
	}

	protected virtual void OnDragBackground(GameObject go, Vector2 delta)
	{
		mCam = UICamera.currentCamera;
		value = ScreenToValue(UICamera.lastEventPosition);
	}

	protected virtual void OnPressForeground(GameObject go, bool isPressed)
	{
		mCam = UICamera.currentCamera;
		if (isPressed) mOffset = mFG == null ? 0f : value - ScreenToValue(UICamera.lastEventPosition);
		else if (onDragFinished != null) onDragFinished();
	}

	protected virtual void OnDragForeground(GameObject go, Vector2 delta)
	{
		mCam = UICamera.currentCamera;
		value = mOffset + ScreenToValue(UICamera.lastEventPosition);
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] protected string mValue;
	[System.NonSerialized] string mDefaultText;

	void Awake() { if (label != null) mDefaultText = label.text; }

	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			value = value ?? "";
			if (value == this.value) return;
			mValue = value;
			if (label != null) label.text = value.Length == 0 && mDefaultText != null ? mDefaultText : value;
			Fire(onChange);
		}
	}

	// The device keyboard; typed text comes in through UIStandIn.Type.
	public void OpenMobileKeyboard() { }

	public void Submit() { Fire(onSubmit); }

	void Fire(List<EventDelegate> list)
	{
		if (!EventDelegate.IsValid(list)) return;
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = before; }
	}
}

// Nothing is heard: audio is not played.
public class UIPlaySound : MonoBehaviour
{
	public void Play() { }
}

public class UITooltip : MonoBehaviour
{
	public UILabel text;
	static UITooltip mInstance;
	public static string shownText;

	void Awake() { mInstance = this; }

	public static void Show(string tooltipText)
	{
		// The label text changes at once and nothing else happens. NGUI's tooltip also fades in
		// and is placed near the pointer.
		shownText = tooltipText;
		if (mInstance != null && mInstance.text != null) mInstance.text.text = tooltipText ?? "";
	}

	public static void Hide() { Show(null); }
}

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int paragraphHistory = 100;
	readonly List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text);
		while (mParagraphs.Count > paragraphHistory && mParagraphs.Count > 0) mParagraphs.RemoveAt(0);
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
	}
}

public static class UITexturePacker
{
	// Shelf packing into the given texture (its size is kept): returns each texture's UV rectangle and copies its pixels in.
	public static Rect[] PackTextures(Texture2D texture, Texture2D[] textures, int width, int height, int padding, int maxSize)
	{
		// The width, height and maxSize arguments are never read, and the texture keeps its size.
		// NGUI's packer sizes the texture to fit what it packs. Here a texture that does not fit
		// below the last shelf gets an empty rectangle.
		int w = texture.width, h = texture.height;
		Rect[] rects = new Rect[textures.Length];
		int x = padding, y = padding, shelf = 0;
		for (int i = 0; i < textures.Length; ++i)
		{
			Texture2D t = textures[i];
			if (t == null) continue;
			if (x + t.width + padding > w) { x = padding; y += shelf + padding; shelf = 0; }
			if (y + t.height + padding > h) { rects[i] = new Rect(0f, 0f, 0f, 0f); continue; }
			texture.SetPixels(x, y, t.width, t.height, t.GetPixels());
			rects[i] = new Rect((float)x / w, (float)y / h, (float)t.width / w, (float)t.height / h);
			x += t.width + padding;
			if (t.height > shelf) shelf = t.height;
		}
		return rects;
	}
}
