/*
 * Base for badge objects shown only while the subclass's IsActive holds: enabling runs Init and
 * then rechecks visibility, and destruction calls Relese while GameFramework still exists.
 */
using UnityEngine;

public abstract class UINewContentBase : MonoBehaviour
{
	public virtual void Init() {}
	public virtual void Relese() {}
	public abstract bool IsActive();

	void OnEnable()
	{
		Init();
		UpdateNewContentState();
	}

	void OnDisable()
	{}

	void OnDestroy()
	{
		if(!Singleton<GameFramework>.IsExistInstance())
		{
			return;
		}

		Relese();
	}

	public void UpdateNewContentState()
	{
		bool bActive = IsActive();
		if(gameObject.activeSelf != bActive)
		{
			gameObject.SetActive(bActive);
		}
	}
}
