/*
 * Every frame, in the editor too, copies the material's _Amount float into blur; the material is
 * set in Start, so Update relies on Start having run first.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestBlurChange : MonoBehaviour
{
	[Range(0f, 2.5f)]
	public float blur;
	private Material mat;
	private void Start()
	{
		this.SetMat();
	}
	private void Update()
	{
		this.blur = this.mat.GetFloat("_Amount");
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
