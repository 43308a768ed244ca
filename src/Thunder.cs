/*
 * Plays a lightning effect from launchThunder. A coroutine fades a HUD overlay up and back down
 * with iTween, then activates each beam, whitens the skybox tint and plays a random thunder clip.
 * Each beam's children turn on one by one, 0.06 seconds apart. The tint is then restored, and
 * children and beams are turned off in the same stepped way. The original tint is read once in
 * Awake.
 */
using UnityEngine;
using System.Collections;

public class Thunder : MonoBehaviour
{
    public GameObject[] beams;

    public AudioClip[] thunderClips;

    public GameObject hudThunder;


    private Color originalSkyboxColor;

    public void Awake()
    {
        originalSkyboxColor = RenderSettings.skybox.GetColor("_Tint");
    }

    public void launchThunder()
    {
        StartCoroutine(launchThunderCoroutine());
    }

    IEnumerator launchThunderCoroutine()
    {
        float time = 0.06f;

        // The fade-out is queued with a 0.2 second delay, so it starts as the 0.2 second fade-in
        // ends.
        iTween.FadeTo(hudThunder, iTween.Hash("alpha", 0.5f,
                                           "time", 0.2f));

            iTween.FadeTo(hudThunder, iTween.Hash("alpha", 0.0f,
                                           "time", 0.2f,
                                           "delay", 0.2f));

        foreach (GameObject o in beams)
        {
            o.SetActive(true);

            RenderSettings.skybox.SetColor("_Tint", Color.white);

            if (thunderClips.Length > 0)
            {
                SoundManager.Instance.Play2DSound(thunderClips[UnityEngine.Random.Range(0, thunderClips.Length)]);
            }

            // For example, a beam with five children takes 0.3 seconds to light fully.
            for (int i = 0; i < o.transform.childCount; ++i)
            {
                yield return new WaitForSeconds(time);
                o.transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        RenderSettings.skybox.SetColor("_Tint", originalSkyboxColor);

        foreach (GameObject o in beams)
        {
            for (int i = 0; i < o.transform.childCount; ++i)
            {
                yield return new WaitForSeconds(time);
                o.transform.GetChild(i).gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(time);

            o.SetActive(false);
        }            
    }

    }
