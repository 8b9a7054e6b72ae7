using UnityEngine;

/// <summary>
/// Remembers the scene's fog and ambient light when it wakes and puts them back with Apply, after
/// another scene (a cinematic) has changed them.
/// </summary>
public class RenderSettingApplyer : MonoBehaviour
{
	private bool _fog;
	private Color _fogColor;
	private Color _ambientLight;

	void Awake()
	{
		_fog			= RenderSettings.fog;
		_fogColor		= RenderSettings.fogColor;
		_ambientLight	= RenderSettings.ambientLight;
	}

	public void Apply()
	{
		RenderSettings.fog			= _fog;
		RenderSettings.fogColor		= _fogColor;
		RenderSettings.ambientLight	= _ambientLight;
	}
}
