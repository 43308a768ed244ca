/*
 * Runs a loading transition. The background renderers start transparent and ease toward opaque
 * white each frame. Enter fills in a localized tip and reports done after half a second, and Exit
 * switches the easing toward transparent before its own half-second callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunbotSceneTransition : SceneTransition
{
    public Renderer[] background;
    public BravoText tipDescription;
    public GameObject controlImage;
    public string controlTipKey;
    public float fadeSpeed = 1.0f;

    private bool fadeIn;

    /// <summary>
    /// Static, so every instance shares one count of Enter calls.
    /// </summary>
    private static int accumulatedTimes;

    private void Awake()
    {
        foreach (var renderer in background)
        {
            renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }

        fadeIn = true;
    }

    private void OnEnable()
    {
    }

    private void Update()
    {
        if (fadeIn)
        {
            foreach (var renderer in background)
            {
                // Each frame closes a deltaTime * fadeSpeed share of the remaining gap, which
                // gives an easing curve that approaches full opacity but never exactly reaches it.
                // At 60 fps with fadeSpeed 1, that share is about 1.7% per frame.
                renderer.material.color = Color.Lerp(renderer.material.color, new Color(1.0f, 1.0f, 1.0f, 1.0f), Time.deltaTime * fadeSpeed);
            }

            return;
        }

        foreach (var renderer in background)
        {
            renderer.material.color = Color.Lerp(renderer.material.color, new Color(1.0f, 1.0f, 1.0f, 0.0f), Time.deltaTime * fadeSpeed);
        }
    }

    public override IEnumerator Enter(TransitionEventHandler _enterFinishedCallback)
    {
        accumulatedTimes += 1;

        // Without a TipsManager, the tip text keeps its previous value. With one, a null tip
        // clears the text.
        if(TipsManager.Instance != null)
        {
            var tip = TipsManager.Instance.GetTip();
            if(tip != null)
            {
                tipDescription.SetText(LocalizationManager.getInstance().GetText(tip.name));
            }
            else
            {
                tipDescription.SetText(string.Empty);
            }
        }

        controlImage.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        _enterFinishedCallback();
    }


    public override IEnumerator Exit(TransitionEventHandler _exitFinishedCallback)
    {
        fadeIn = false;
        // Only half a second passes here, so with fadeSpeed 1 the background still keeps roughly
        // 60% of its alpha when the callback runs.
        yield return new WaitForSeconds(0.5f);
        _exitFinishedCallback();
    }
}
