using UnityEngine;

/// <summary>
/// Destroys its GameObject once durationTime seconds of game time have passed since it was added.
/// </summary>
public class GameObjectDestroy : MonoBehaviour
{
	public float durationTime = 2f;

	float _elapsedTime;

	void Update()
	{
		_elapsedTime += TimeManager.GetDeltaTime();
		if (_elapsedTime >= durationTime)
		{
			enabled = false;
			ProjectA.Util.Destroy(gameObject);
		}
	}
}
