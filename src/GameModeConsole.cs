/*
 * On Awake, destroys the UI named GlobalMenu through the UI manager, only when a manager instance
 * already exists.
 */
using UnityEngine;

/// <summary>
/// コンソールだと実行時にUIが初期化されてしまい、Unityエディターで作っていたものが描画されなくなる。
/// コンソール上で実行時に、UIをDestroyするためのクラス。
/// </summary> 
public class GameModeConsole : MonoBehaviour
{
	void Awake()
	{
		if( Singleton<UIManager>.IsExistInstance() ) {
			Singleton<UIManager>.Instance.DestroyUI( "GlobalMenu" );
		}
	}
}
