/*
 * Every frame, in the editor too, moves blur by speed per second and writes it to the material's
 * _Amount, reversing direction at 0 and maxBlur so it swings back and forth.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestBlurChange2 : MonoBehaviour
{
	[Range(0f, 2.5f)]
	public float blur;
	private Material mat;
	public float maxBlur = 2.5f;
	public float speed = 0.5f;
	private void Start()
	{
		this.SetMat();
	}
	private void Update()
	{
		this.blur += this.speed * Time.deltaTime;
		// Example: blur 2.4, speed 0.5 and delta 0.4 give 2.6, which is clamped to 2.5 and turns
		// speed into -0.5.
		if (this.blur > this.maxBlur)
		{
			this.blur = this.maxBlur;
			this.speed *= -1f;
		}
		else if (this.blur < 0f)
		{
			this.blur = 0f;
			this.speed *= -1f;
		}
		this.mat.SetFloat("_Amount", this.blur);
	}
	private void SetMat()
	{
		Renderer component = base.gameObject.GetComponent<Renderer>();
		if (null != component)
		{
			this.mat = component.sharedMaterial;
		}
		else
		{
			UITexture component2 = base.GetComponent<UITexture>();
			this.mat = component2.material;
		}
	}
}
