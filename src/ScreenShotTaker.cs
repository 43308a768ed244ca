/*
 * Debug component that captures screenshots and toggles pause from the number keys. While key 1 is
 * held, each frame starts a coroutine that waits for the end of the frame before saving. Each press
 * of key 2 flips Time.timeScale between 0 and 1. File names embed the current local time, with slashes and
 * colons replaced.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ScreenShotTaker : MonoBehaviour
{
    //TAKE A SCREENSHOT WITH KEY 1
    //PAUSE BY PRESSING 2

    public int resolutionMultiplier = 1;//INCREASE THIS TO TAKE HIGHER RESOLUTION SCREENSHOTS

    void Update()
    {
        //TAKE SCREENSHOT?
        if (Input.GetKey(KeyCode.Alpha1))
        {
            StartCoroutine(ScreenshotEncode());
            print("ScreenShot Taken!");
        }

        //PAUSE TIME?
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (Time.timeScale == 0) { Time.timeScale = 1; } else { Time.timeScale = 0; }
        }
    }

    //ENCODE THAT SCREENSHOT
    IEnumerator ScreenshotEncode()
    {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();


        // Slashes become underscores and colons become commas; the rest of the text follows the
        // current culture's date format.
        String dateTime = DateTime.Now.ToString();
        dateTime = dateTime.Replace("/", "_");
        dateTime = dateTime.Replace(":", ",");

        Application.CaptureScreenshot("Screenshot" + dateTime + ".png", resolutionMultiplier);
        print("Screenshot" + dateTime + ".png");
    }

    /// <summary>
    /// Captures immediately, without the end-of-frame wait used by the key-triggered path.
    /// </summary>
    public void TakeScreenshot()
    {
        String dateTime = DateTime.Now.ToString();
        dateTime = dateTime.Replace("/", "_");
        dateTime = dateTime.Replace(":", ",");

        Application.CaptureScreenshot("Screenshot" + dateTime + ".png", resolutionMultiplier);
        print("Screenshot" + dateTime + ".png");
    }
}
