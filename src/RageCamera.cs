using System;
using UnityEngine;

/// <summary>
/// A class used to retrieve events relating to screen aspect ratio.
/// </summary>
[Serializable]
[ExecuteInEditMode]
public class RageCamera : MonoBehaviour
{
  [SerializeField]
  private Camera _cameraMain;

  private bool _started;

  public void OnEnable()
  {
    // Runs once per instance, in edit mode too; later enables keep the stored camera.
    if (_started)
    {
      return;
    }

    _cameraMain = Camera.main;
    // Camera.main must exist. Transparent objects sort along the view axis, not by distance.
    _cameraMain.transparencySortMode = TransparencySortMode.Orthographic;
    _started = true;
  }
}
