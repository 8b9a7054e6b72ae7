/*
 * Keeps a registry of test entries keyed by the owning MonoBehaviour and draws immediate-mode GUI
 * buttons laid out in a grid. Callers add, toggle or remove an entry through the owner, and
 * whatever draws the test UI reads the shared dictionary through its getter. TestButton puts each
 * call in the next grid cell, so the button counter is state shared across calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestHandlerInfo
{
	public bool enable;
	public string testName;
	public TestHandler testHandler;
	
	public TestHandlerInfo(bool enable, string testName, TestHandler testHandler)
	{
		this.enable = enable;
		this.testName = testName;
		this.testHandler = testHandler;
	}	
}
public class TestManager : Singleton<TestManager>
{
	#region Variables
	public	bool	enableTest = true;
	
	/// <summary>
	/// Keyed by owner, so each component has at most one entry and registering it again updates
	/// that entry in place.
	/// </summary>
	private	Dictionary<MonoBehaviour, TestHandlerInfo>	_dicTestHandlerInfo = new Dictionary<MonoBehaviour, TestHandlerInfo>();
	#endregion
	
	#region Properties
	
	#endregion

	#region Methods
	#region Methods
	public Dictionary<MonoBehaviour, TestHandlerInfo> GetDicTestHandlerInfo()
	{
		return _dicTestHandlerInfo;
	}
	
	public void AddHandler(MonoBehaviour owner, bool enable, string testName, TestHandler handler)
	{
		// On re-registration only the enable flag and the handler are replaced; the first testName
		// is kept.
		if(_dicTestHandlerInfo.ContainsKey(owner)) {
			_dicTestHandlerInfo[owner].enable = enable;
			_dicTestHandlerInfo[owner].testHandler = handler;
		}
		else {
			_dicTestHandlerInfo.Add(owner, new TestHandlerInfo(enable, testName, handler));
		}
	}
	
	public void RemoveHandler(MonoBehaviour owner)
	{
		if(_dicTestHandlerInfo.ContainsKey(owner)) {
			_dicTestHandlerInfo.Remove(owner);
		}
	}
	
	public void EnableHandler(MonoBehaviour owner, bool enable)
	{
		if(_dicTestHandlerInfo.ContainsKey(owner)) {
			_dicTestHandlerInfo[owner].enable = enable;
		}
	}
	#endregion

	#region UI
	private	const int	MaxRowCount = 9;
	private	const int	ButtonHeight = 70;
	private	const int	ButtonWidth = 90;
	
	private	const int	ToggleWidth = 90;
	private	const int	ToggleHeight = 30;
	
	private	Rect		_buttonRect;
	private int	_buttonCount = 0;
	private	float _togglePosX = 0.0f;
	private	float _togglePosY = 0.0f;

	public bool TestButton(string name)
	{
		// Buttons fill a column of MaxRowCount before moving right: with a count of 10, rowCnt is
		// 1 and colCnt is 1, giving x = 90 and y = _togglePosY + 30 + 70.
		int rowCnt = _buttonCount / MaxRowCount;
		int colCnt = _buttonCount % MaxRowCount;
		
		_buttonRect.x = rowCnt * ButtonWidth;
		_buttonRect.y = _togglePosY + ToggleHeight + (colCnt * ButtonHeight);
		_buttonRect.width = ButtonWidth;
		_buttonRect.height = ButtonHeight;
		// The counter advances on every call, so the order of TestButton calls decides which cell
		// each button gets.
		_buttonCount++;
		
		return	GUI.Button(_buttonRect, name);
	}
	#endregion

	#endregion
}
