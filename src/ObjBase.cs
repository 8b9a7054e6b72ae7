/*
 * Abstract base for stage objects: Init draws a new id from the StageManager on every call, and
 * subclasses supply the object type and per-frame update; the 2D collision hooks do nothing by
 * default.
 */
using UnityEngine;

/// <summary>
/// 게임에서 생성 가능한 개체를 나타낸다
/// </summary>
public abstract class ObjBase : GameObjectExtend
{
	public int id;
	public string objName;
	public int objExtraData;	//CSVObjectTool Test 프로퍼티에 넣을 extra데이터
    public int displayNum;

	protected float _objectElaspedTime;

	/// <summary>
	/// Hides System.Object.GetType, so through an ObjBase reference GetType returns the EObjType.
	/// </summary>
	public abstract EObjType GetType(); 
	public abstract void UpdateObj( float deltaTime );

	private bool _enableObj = true;

	public virtual void Init()
	{
		id = Singleton<StageManager>.Instance.GetGenerateObjId();
	}
	
	public virtual float GetObjectElaspedTime()	{ return _objectElaspedTime; }
	
	public static bool IsUnit( EObjType type )
	{
		if( type == EObjType.Unit )	return true;
		
		return false;
	}

	public virtual void CollisionEnter2DEvent( Collision2D coll ) {}
	public virtual void CollisionExit2DEvent( Collision2D coll ) {}
	public virtual void TriggerEnter2DEvent( Collider2D collider ) {}
	public virtual void TriggerExit2DEvent( Collider2D collider ) {}

	public bool GetEnableObj() { return _enableObj; }
	public void SetEnableObj(bool enableObj) { _enableObj = enableObj; }
}
