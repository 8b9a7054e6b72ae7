/*
 * Debug overlay for the UI_BookShelf on the same GameObject: keypad keys drive its drag calls each
 * frame, and a text label under the ScenarioLobby UI shows its ToString_Dev output. CreateLabel
 * runs only once, from Start, so if the lobby UI is absent at that moment the label stays null and
 * Update does nothing for this component's lifetime. An OnGUI button either spawns a settings
 * panel prefab or destroys the existing one.
 */
using UnityEngine;

public class UI_BookShelf_Dev : MonoBehaviour {
	UILabel _label;
	UI_BookShelf _bookShelf;
	float _dragPower = 1;

	void Start () {
		_bookShelf = gameObject.GetComponent<UI_BookShelf> ();
		CreateLabel ();
	}
	/// <summary>
	/// Keys are tested as an else-if chain, so at most one action runs per frame and Keypad4 wins
	/// over 6, 5 and 8; holding 4 or 6 calls DragAcc with _dragPower (1) every frame, while 5 acts
	/// only on the frame it is released.
	/// </summary>
	void Update () {
		if ( null == _label	
		|| null == _bookShelf)
			return;

		if ( Input.GetKey(KeyCode.Keypad4) ) {
			_bookShelf.SetDragDir ( EBookShelfDragDir.Left );
			_bookShelf.DragAcc ( _dragPower );
		} else if ( Input.GetKey(KeyCode.Keypad6) ) {
			_bookShelf.SetDragDir ( EBookShelfDragDir.Right );
			_bookShelf.DragAcc ( _dragPower );
		} else if (Input.GetKeyUp(KeyCode.Keypad5)) {
			_bookShelf.DragAcc (0f);
		} else if ( Input.GetKey(KeyCode.Keypad8) ) {
			_bookShelf.DragStart ();
			_bookShelf.DragEnd ();
		}
		_label.text = _bookShelf.ToString_Dev ();
	}

	void CreateLabel () {
		if (null == Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby> ("ScenarioLobby")) {
			return;
		}
		if (null == _label) {
			GameObject obj = new GameObject();
			obj.name = "BookShelf Trace";
			// SetParent keeps the world transform by default, so scale and local position are set
			// right after to place the label at (-10, -350) inside the lobby UI.
			obj.transform.SetParent ( ((UI_ScenarioLobby)Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby> ("ScenarioLobby")).gameObject.transform );
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3 ( -10, -350, 0 );

			_label = obj.AddComponent <UILabel> ();
			_label.trueTypeFont = Resources.Load (string.Format("{0}/{1}", "1.Prefabs/10.Fonts", "Kor/NotoSansCJKkr-Regular")) as Font;
			_label.width = 720;
			_label.height = 500;
			_label.depth = 500000;
			_label.fontSize = 20;
			_label.pivot = UIWidget.Pivot.Right;
			_label.alignment = NGUIText.Alignment.Right;

			GameObject bg = new GameObject ();
			bg.name = "TextureBG";
			bg.transform.SetParent ( obj.transform );
			bg.transform.localScale = Vector3.one;
			UITexture itexture = bg.AddComponent<UITexture> ();
			itexture.mainTexture = ProjectA.Util.ResourceLoad<Texture> (ProjectA.ResourceType.Anything, "5.Textures/3.UI/scenario/image/Black_back");
			itexture.width = 280;
			itexture.height = 350;
			itexture.alpha = 0.5f;
			itexture.pivot = UIWidget.Pivot.Right;
			itexture.transform.localPosition = new Vector3 ( 10, 10, 0 );
		}
	}

	void OnGUI () {
		if ( GUI.Button(new Rect(0,0,150,60), "Setting") ) {
			CreateSettingUI ();
		}
	}
	void CreateSettingUI () {
		// With no UI_BookShelf_Option.instance, the prefab is instantiated under the UIManager
		// root and takes the prefab's own local position; otherwise the GameObject owning that
		// instance is destroyed.
		if (null == UI_BookShelf_Option.instance) {
			// 오브젝트 설정  
			string path = "1.Prefabs/5.UI/UI_BookShelf_Setting";
			GameObject preObj = ProjectA.Util.ResourceLoad<GameObject> (ProjectA.ResourceType.Anything, path);
			GameObject setObj = (GameObject)Object.Instantiate (preObj);
			setObj.transform.SetParent (Singleton<UIManager>.Instance.trans);
			setObj.transform.localScale = Vector3.one;
			setObj.transform.localPosition = preObj.transform.localPosition;
			
			preObj = null;
		} else {
			Object.Destroy(  UI_BookShelf_Option.instance.gameObject );
		}
	}
}
