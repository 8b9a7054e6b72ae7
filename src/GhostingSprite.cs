/*
 * Leaves fading copies of this object's sprite behind it, either on a fixed timer or whenever the
 * object has moved far enough. Each copy is a new GameObject that takes this object's sprite,
 * material, sorting order and transform. A coroutine running on this component recolours the copy
 * along ColorLife over LifeTime seconds and then destroys it.
 */
using UnityEngine;

public class GhostingSprite : MonoBehaviour
{	
	public bool TimeRepeat = false;

	public float Delay = 1f;

	public float RepeatRate = 0.06f;
	public float LifeTime = 0.15f;
	
	public Color GhostColor = new Color(0.1f, 0.1f, 0.1f, 1);
	public Gradient ColorLife = new Gradient();
	
	private float deltaDist = 0.2f;
	private Vector3 prePos;
	private Vector3 curPos;

	void Start() {
		if (!TimeRepeat) {
			prePos = transform.position;
		} else {
			InvokeRepeating("SpawnTrail", Delay, RepeatRate);
		}
	}
	
	void Update() {
		if (!TimeRepeat) {
			curPos = transform.position;
			// Here RepeatRate serves as the threshold on squared distance: with 0.06, a move of
			// about 0.245 units produces a copy.
			if (Vector3.SqrMagnitude(curPos - prePos) >= RepeatRate) {
				SpawnTrail();
				prePos = curPos;
			}
		}
	}

	void SpawnTrail() {
		GameObject ghostingPart = new GameObject();
		
		SpriteRenderer ghostingPartRenderer = ghostingPart.AddComponent<SpriteRenderer>();
		ghostingPartRenderer.sprite = GetComponent<SpriteRenderer>().sprite;
		ghostingPartRenderer.material = GetComponent<SpriteRenderer>().material;
		ghostingPartRenderer.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder;

		ghostingPart.GetComponent<Renderer>().material.SetColor("_EmissionColor", GhostColor);
		
		ghostingPart.transform.position = transform.position;
		ghostingPart.transform.rotation = transform.rotation;
		ghostingPart.transform.localScale = transform.localScale;
		
		StartCoroutine(FadeTrailPart(ghostingPartRenderer));
	}


	System.Collections.IEnumerator FadeTrailPart(SpriteRenderer trailPartRenderer) {
		float time = 0;
		Color color = trailPartRenderer.color;
		
		// The gradient is sampled at elapsed time divided by LifeTime; the final Evaluate(1)
		// afterwards makes sure the end colour is applied even when a frame overshoots LifeTime.
		while (time < LifeTime) {
			color = ColorLife.Evaluate(time / LifeTime);
			trailPartRenderer.color = color;
			time += Time.deltaTime;
			yield return null;
		}
		
		color = ColorLife.Evaluate(1.0f);
		trailPartRenderer.color = color;
		
		Destroy(trailPartRenderer.gameObject);
	}	
}
