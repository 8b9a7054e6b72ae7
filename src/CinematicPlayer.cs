/*
 * Drives the CinemaDirector cutscenes among its children, keyed by object name, and can fade the
 * whole cinematic away. Awake registers each cutscene with a finish handler and may play it at
 * once. Play, Skip and IsFinish look cutscenes up by name and ignore unknown names. The finish
 * handler sets non-looping cutscenes to their full duration, which is what IsFinish checks.
 * AlphaProcess draws the game camera into a texture and blends it over this object's active
 * cameras while fading its UI images. It destroys this object when the target alpha is reached.
 * OnDestroy releases its texture, detaches the game camera and reapplies the saved graphics
 * quality when realtime shadows were used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;
using CinemaDirector;
using UnityEngine.UI;

public class CinematicPlayer : MonoBehaviourExtend
{
    /// <summary>
    /// Created in Awake at screen size and destroyed in OnDestroy.
    /// </summary>
    RenderTexture renderTexture;
    public bool isRealtimeShadow = false;
    public bool isAutoPlay;
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so cutscene object names have to be unique.
    /// </summary>
    Dictionary<string, Cutscene> _dicCutscenes = new Dictionary<string, Cutscene>();

    public void Awake()
    {
        base.Awake();
        renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        Cutscene[] cutscenes = base.GetComponentsInChildren<Cutscene>();
        for (int i = 0; i < cutscenes.Length; ++i)
        {
            _dicCutscenes.Add(cutscenes[i].name, cutscenes[i]);
            cutscenes[i].CutsceneFinished += CutsceneFinish;
            // Auto-play runs inside the registration loop, so each cutscene starts right after it
            // is added.
            if (isAutoPlay)
            {
                Play(cutscenes[i].name);
            }
        }
    }

    // 화면을 알파 값으로 텍스쳐화 한다.
    public void AlphaProcess(float alphaFrom, float alphaTo, float alphaSpeed, bool completeDestoy = false)
    {
        StartCoroutine(_AlphaProcess(alphaFrom, alphaTo, alphaSpeed, completeDestoy));
    }
    /// <summary>
    /// Steps alpha from alphaFrom toward alphaTo by alphaSpeed per second. The sign of alphaSpeed
    /// is dropped and set again from the direction of the fade.
    /// </summary>
    IEnumerator _AlphaProcess(float alphaFrom, float alphaTo, float alphaSpeed, bool completeDestoy)
    {
        Camera[] cams = GetComponentsInChildren<Camera>(true);

        Canvas canvas = GetComponentInChildren<Canvas>();
        Image[] images = null;
        if (canvas != null)
        {
            Animator canvasAni = canvas.GetComponent<Animator>();
            if (canvasAni != null)
            {
                canvasAni.enabled = false;
            }
            images = canvas.GetComponentsInChildren<Image>(true);
        }

        bool plus = false;
        alphaSpeed = Mathf.Abs(alphaSpeed);

        // Fading down makes the step negative, and plus makes the clamp test for falling below the
        // target. From 1 to 0 at speed 2, the step is -2 per second, so alpha reaches 0 after
        // about half a second and the loop ends.
        if (alphaFrom > alphaTo)
        {
            alphaSpeed = -alphaSpeed;
            plus = true;
        }

        // A zero speed skips the fade and leaves the object in place.
        if (alphaSpeed != 0)
        {
            RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            Camera cam = Singleton<CameraManager>.Instance.GetGameCamera();

            Vector2 scale = Vector2.one;
            Vector2 offset = Vector2.zero;
            if (cam != null)
            {
                if (cam.enabled == false)
                {
                    cam.enabled = true;
                }

                // The game camera now draws into the texture instead of the screen. Its viewport
                // rect becomes the overlay's offset and scale.
                cam.targetTexture = renderTexture;

                Rect rect = cam.rect;
                offset = new Vector2(rect.x, rect.y);
                scale = new Vector2(rect.width, rect.height);
            }

            float alpha = alphaFrom;
            bool end = false;
            while (true)
            {
                // Yielding first means the first change shows one frame after the call.
                yield return null;
                alpha += alphaSpeed * TimeManager.GetUnscaledDeltaTime();

                if (plus)
                {
                    if (alpha < alphaTo)
                    {
                        alpha = alphaTo;
                        end = true;
                    }
                }
                else
                {
                    if (alpha > alphaTo)
                    {
                        alpha = alphaTo;
                        end = true;
                    }
                }


                for (int i = 0; i < cams.Length; ++i)
                {
                    // Only cameras whose own GameObject is active get the overlay.
                    if (cams[i].gameObject.activeSelf)
                    {
                        UnityStandardAssets.ImageEffects.ScreenOverlayRenderTexture overlayRenderTexture;
                        overlayRenderTexture = ProjectA.Util.GetOrAddComponent<UnityStandardAssets.ImageEffects.ScreenOverlayRenderTexture>(cams[i].gameObject);
                        if (overlayRenderTexture != null)
                        {
                            overlayRenderTexture.blendMode = UnityStandardAssets.ImageEffects.ScreenOverlayRenderTexture.OverlayBlendMode.Discard;
                            // Intensity runs opposite to alpha: an alpha of 0.25 gives an
                            // intensity of 0.75.
                            overlayRenderTexture.intensity = 1f - alpha;
                            overlayRenderTexture.texture = renderTexture;
                            overlayRenderTexture.Offset = offset;
                            overlayRenderTexture.scale = scale;

                            if (overlayRenderTexture.overlayShader == null)
                            {
                                overlayRenderTexture.overlayShader = Shader.Find("Hidden/BlendModesOverlay");
                            }
                        }
                    }
                }

                if (images != null)
                {
                    for (int i = 0; i < images.Length; ++i)
                    {
                        Color color = images[i].color;
                        // UI images take the same alpha, so they fade in step with the overlay.
                        color.a = alpha;
                        images[i].color = color;
                    }
                }

                if (end)
                {
                    // Reaching the target destroys this whole object, which runs OnDestroy.
                    Destroy(gameObject);
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// True only for an inactive cutscene whose running time equals its duration; an unknown name
    /// gives false.
    /// </summary>
    public bool IsFinish(string cutsceneName)
    {
        Cutscene cutscene = null;
        if (_dicCutscenes.TryGetValue(cutsceneName, out cutscene))
        {
            if (cutscene.State == Cutscene.CutsceneState.Inactive)
            {
                if (cutscene.Duration == cutscene.RunningTime)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void Play(string cutsceneName)
    {
        Cutscene cutscene = null;

        if (_dicCutscenes.TryGetValue(cutsceneName, out cutscene))
        {
            // Only an inactive cutscene is started, so a playing one is not restarted.
            if (cutscene.State == Cutscene.CutsceneState.Inactive)
            {
                if (isRealtimeShadow)
                {
                    // Quality level 2 is applied while realtime shadows are wanted. OnDestroy
                    // reapplies the saved quality.
                    QualitySettings.SetQualityLevel(2, true);
                }

                cutscene.Play();
            }
        }
    }

    public void Skip(string cutsceneName)
    {
        Cutscene cutscene = null;

        if (_dicCutscenes.TryGetValue(cutsceneName, out cutscene))
        {
            // Non-skippable cutscenes are left running.
            if (cutscene.IsSkippable)
            {
                cutscene.Skip();
            }
        }
    }


    /// <summary>
    /// Skips every skippable cutscene and leaves the rest running.
    /// </summary>
    public void SkillAll()
    {
        foreach (KeyValuePair<string, Cutscene> e in _dicCutscenes)
        {
            if (e.Value.IsSkippable == false)
            {
                continue;
            }

            e.Value.Skip();
        }
    }

    public void CutsceneFinish(object sender, CutsceneEventArgs e)
    {
        Cutscene cutscene = (Cutscene)sender;

        if (cutscene)
        {
            // Looping cutscenes are not moved to their end, so IsFinish relies on this step only
            // for non-looping ones.
            if (cutscene.IsLooping)
            {
                return;
            }

            // Setting the running time to the full duration is what lets IsFinish match the two
            // values.
            cutscene.SetRunningTime(cutscene.Duration);
        }
    }

    public void OnDestroy()
    {
        Destroy(renderTexture);

        // The manager instance is checked first, since it may already be gone when this object is
        // destroyed.
        if (Singleton<CameraManager>.Instance != null)
        {
            Camera cam = Singleton<CameraManager>.Instance.GetGameCamera();

            if (cam != null)
            {
                // Clearing the target texture sends the game camera's output back to the screen
                // after a fade.
                cam.targetTexture = null;
            }
        }

        if (isRealtimeShadow)
        {
            // Reapplies the saved graphics quality in place of the level set in Play.
            Singleton<PlayDataManager>.Instance.SetGraphicQuality(Singleton<PlayDataManager>.Instance.graphicQuality, true);
        }
        // Stops a fade that is still running.
        StopAllCoroutines();
    }
}
