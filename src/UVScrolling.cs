/*
 * Animates a renderer's texture offset and scale from four curves each frame. Offsets are sampled
 * at time multiplied by aniSpeed per axis. Scale curves are sampled at plain time and multiplied
 * by tiling. The results go to the property named by _textureName on the renderer's own material.
 */
using UnityEngine;
using System;

public class UVScrolling : MonoBehaviour
{
    public AnimationCurve animOffSetX = new AnimationCurve(new Keyframe(0, 0),new Keyframe(1, 0));
    public AnimationCurve animOffSetY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
    public AnimationCurve animScaleX = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public AnimationCurve animScaleY = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));

    public string _textureName = "_MainTex";
    public Vector2 tiling = Vector2.one;
    public Vector2 aniSpeed = Vector2.one;

    private Vector2 scale = Vector2.one;
    private Vector2 offset = Vector2.zero;

    public bool isRandomStart = false;

    private float animOffSetX_MaxTime;
    private float animOffSetY_MaxTime;
    private float animScaleX_MaxTime;
    private float animScaleY_MaxTime;
    
    protected Renderer currentRenderer;
    protected Material currentMaterial;

    protected float time;
    
    public void Awake()
    {
        if (isRandomStart)
        {
            // A random start shifts the sampling point by up to one second, so copies of the
            // effect do not move in step.
            time = UnityEngine.Random.Range(0f, 1f);
        }
        else
        {
            time = 0f;
        }
        

        currentRenderer = GetComponent<Renderer>();
        if (currentRenderer != null)
        {
            // Reading material gives this renderer its own instance, so the changes do not reach
            // other objects sharing the material.
            currentMaterial = currentRenderer.material;
        }

        animOffSetX_MaxTime = animOffSetX.keys[animOffSetX.length - 1].time;
        animOffSetY_MaxTime = animOffSetY.keys[animOffSetY.length - 1].time;
        animScaleX_MaxTime = animScaleX.keys[animScaleX.length - 1].time;
        animScaleY_MaxTime = animScaleY.keys[animScaleY.length - 1].time;

	}
	
	// Update is called once per frame
	public void Update ()
    {       
        // Without a renderer, time does not advance and nothing is set.
        if (currentMaterial != null)
        {
            time += Time.deltaTime;

            // For example, time 2 with aniSpeed.x 0.5 samples the offset curve at 1.
            offset.x = animOffSetX.Evaluate(time * aniSpeed.x);
            offset.y = animOffSetY.Evaluate(time * aniSpeed.y);

            scale.x =   animScaleX.Evaluate(time) * tiling.x;
            scale.y =   animScaleY.Evaluate(time) * tiling.y;

            currentMaterial.SetTextureOffset(_textureName, offset);
            currentMaterial.SetTextureScale(_textureName, scale);
        }
    }
}
