/*
 * Holds inspector references to a renderer, a shader name and a ShaderAnimation.
 */
using UnityEngine;

public class TestPlayShaderBehaviour : MonoBehaviour 
{
    public bool start = false;

    public Renderer renderer;
    public string shaderName;
    public ShaderAnimation shaderAnimation;
    
    public void Awake()
    {
    }

    public void Update()
    {
    }

}
