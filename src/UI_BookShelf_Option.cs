/*
 * Builds a tuning panel for UI_BookShelf. Awake adds an OptionGague to each child of objectRoot,
 * typed by child index, then sets each slider's range labels and places it at the book shelf's
 * current value. Moving a slider maps its 0..1 position into that range and writes the result into
 * the matching book shelf field. Reset puts a slider back at the value captured at start, and
 * close destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BookShelf_Option : MonoBehaviour {
	/// <summary>
	/// Values 0 to 7 follow the order of objectRoot's children; None matches no child or field.
	/// </summary>
	public enum BookShelfOptionType {
		None = -1,
		DragSpeedLimit_Min,
		DragSpeedLimit_Max,
		SwipeSpeedLimit_Min,
		SwipeSpeedLimit_Max,
		SwipeSpringStrength,
		SwipeSensitivity,
		SwipeSpeed,
		TouchDeltaUpdateTime,
	}


	/// <summary>
	/// One slider row. Its Awake finds the child labels named Label, Min and Max and the slider,
	/// and routes slider changes to the parent.
	/// </summary>
	[System.Serializable]
	public class OptionGague : MonoBehaviour {
		public UI_BookShelf_Option parent;
		public BookShelfOptionType type;

		public UILabel name;
		public UILabel min;
		public UILabel max;
		public UISlider slider;

		/// <summary>
		/// Book shelf value read in InitOption; reset returns to it, and the row label shows it in
		/// red.
		/// </summary>
		public float orgValue;

		void Awake() {
			UILabel[] labels = GetComponentsInChildren<UILabel>();
			foreach(UILabel _label in labels) {
				if(_label.name == "Label") {
					name = _label;
				}
				else if(_label.name == "Min") {
					min = _label;
				}
				else if(_label.name == "Max") {
					max = _label;
				}
			}

			slider = GetComponentInChildren<UISlider>();
			EventDelegate.Set(slider.onChange, delegate () {
				UpdateGague();
			});
		}

		void UpdateGague() {
			parent.UpdateGague (type, this, value);
		}

		public float minValue {
			get {
				float value = 0f;
				// Unparsable label text yields 0, since TryParse sets its out value to 0 on
				// failure.
				float.TryParse(min.text, out value);
				return value;
			}
		}

		public float maxValue {
			get {
				float value = 0f;
				float.TryParse(max.text, out value);
				return value;
			}
		}

		/// <summary>
		/// Slider position mapped into the label range: min 100, max 400 and slider 0.5 give 250.
		/// </summary>
		public float value {
			get {
				return Mathf.Lerp(minValue, maxValue, slider.value);
			}
		}
	}


	public static UI_BookShelf_Option instance = null;

	public UI_BookShelf bookShelf;
	public GameObject objectRoot;
	List<OptionGague> optionList = new List<OptionGague>();

	void Awake() {
		instance = this;
		bookShelf = UI_BookShelf.Instance;

		for(int i = 0; i < objectRoot.transform.childCount; i++) {
			Transform gague = objectRoot.transform.GetChild(i);
			if(null == gague) continue;

			// AddComponent runs the gague's Awake at once on an active object, so its labels and
			// slider are found before InitOption uses them.
			OptionGague OG = gague.gameObject.AddComponent<OptionGague>();
			OG.parent = this;
			// The child index becomes the option type, so the children must be ordered as the enum
			// is.
			OG.type = (BookShelfOptionType)i;
			optionList.Add(OG);
		}

		InitOption (BookShelfOptionType.DragSpeedLimit_Min, 0f, 10);
		InitOption (BookShelfOptionType.DragSpeedLimit_Max, 0f, 10);
		InitOption (BookShelfOptionType.SwipeSpeedLimit_Min, 0f, 10);
		InitOption (BookShelfOptionType.SwipeSpeedLimit_Max, 0f, 10);
		InitOption (BookShelfOptionType.SwipeSpringStrength, 0f, 10);
		InitOption (BookShelfOptionType.SwipeSensitivity, 0f, 0.1f);
		InitOption (BookShelfOptionType.SwipeSpeed, 100, 400);
		InitOption (BookShelfOptionType.TouchDeltaUpdateTime, 0, 0.5f);
	}

	/// <summary>
	/// Needs a gague at index (int)type. Writes the range labels, stores the shelf's current value,
	/// then positions the slider. InverseLerp clamps, so a value of 500 in a range of 100..400 sets
	/// the slider to 1.
	/// </summary>
	public void InitOption(BookShelfOptionType type, float min, float max) {
		OptionGague option = optionList [(int)type];
		option.min.text = min.ToString ();
		option.max.text = max.ToString ();

		option.orgValue = GetValue (type);

		option.slider.value = Mathf.InverseLerp (option.minValue, option.maxValue, option.orgValue);
	}

	public void UpdateGague(BookShelfOptionType type, OptionGague option, float value) {
		// The label shows the type name, the new value to four decimals and the original value in
		// brackets; bracketed hex codes and [-] are color tags.
		option.name.text = string.Format ("[F0A028]{0}\n  - {1:0.0000}([FF0000]{2:0.0000}[-])[-]", type, value, option.orgValue);

		// Each type writes one shelf field; None changes nothing.
		switch (type) {
			case BookShelfOptionType.DragSpeedLimit_Min:
				bookShelf.dragSpeedLimit.x = value;
				break;
			case BookShelfOptionType.DragSpeedLimit_Max:
				bookShelf.dragSpeedLimit.y = value;
				break;
			case BookShelfOptionType.SwipeSpeedLimit_Min:
				bookShelf.swipeSpeedLimit.x = value;
				break;
			case BookShelfOptionType.SwipeSpeedLimit_Max:
				bookShelf.swipeSpeedLimit.y = value;
				break;
			case BookShelfOptionType.SwipeSpringStrength:
				bookShelf.swipeSpringStrength = value;
				break;
			case BookShelfOptionType.SwipeSensitivity:
				bookShelf.swipeSensitivity = value;
				break;
			case BookShelfOptionType.SwipeSpeed:
				bookShelf.swipeSpeed = value;
				break;
			case BookShelfOptionType.TouchDeltaUpdateTime:
				bookShelf.touchDeltaUpdateTime = value;
				break;
		}
	}

	/// <summary>
	/// Mirror of the switch above; None gives 0.
	/// </summary>
	public float GetValue(BookShelfOptionType type) {
		switch(type) {
			case BookShelfOptionType.DragSpeedLimit_Min:
				return bookShelf.dragSpeedLimit.x;
			case BookShelfOptionType.DragSpeedLimit_Max:
				return bookShelf.dragSpeedLimit.y;
			case BookShelfOptionType.SwipeSpeedLimit_Min:
				return bookShelf.swipeSpeedLimit.x;
			case BookShelfOptionType.SwipeSpeedLimit_Max:
				return bookShelf.swipeSpeedLimit.y;
			case BookShelfOptionType.SwipeSpringStrength:
				return bookShelf.swipeSpringStrength;
			case BookShelfOptionType.SwipeSensitivity:
				return bookShelf.swipeSensitivity;
			case BookShelfOptionType.SwipeSpeed:
				return bookShelf.swipeSpeed;
			case BookShelfOptionType.TouchDeltaUpdateTime:
				return bookShelf.touchDeltaUpdateTime;
		}

		return 0f;
	}

	/// <summary>
	/// Receives the row's GameObject; objects without an OptionGague are ignored.
	/// </summary>
	public void OnNotify_ResetValue(GameObject gameObject) {
		OptionGague gague = gameObject.GetComponent<OptionGague> ();
		if(null == gague) return;

		float max = 999f;
		float.TryParse (gague.max.text, out max);

		gague.slider.value = Mathf.InverseLerp (gague.minValue, gague.maxValue, gague.orgValue);
	}

	/// <summary>
	/// Destroying the panel triggers OnDestroy, which clears the static instance.
	/// </summary>
	public void OnNotify_Close() {
		Destroy (gameObject);
	}

	void OnDestroy() {
		instance = null;
	}
}
