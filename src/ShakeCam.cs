using UnityEngine;

/// <summary>
/// Shakes this object's local position around where it was when enabled, every frame while
/// enabled. Disabling leaves the last offset in place; the owner puts the object back.
/// </summary>
public class ShakeCam : MonoBehaviour
{
	[SerializeField] Vector3 intensity = new Vector3(6f, 6f, 0f);

	private Vector3 _originalPos;

	void OnEnable()
	{
		_originalPos = transform.localPosition;
	}

	void Update()
	{
		transform.localPosition = _originalPos + new Vector3(Random.Range(-1f, 1f) * intensity.x, Random.Range(-1f, 1f) * intensity.y, Random.Range(-1f, 1f) * intensity.z);
	}
}
