/*
 * Plays a scripted intro and outro around the runner by moving the main camera's target and
 * look-at points in timed steps. Start halts the runner and runs the intro, which starts the
 * runner partway through and follows it with a short slow-motion shot. Entering this object's
 * trigger runs the outro, which ends by showing two logos that Update then fades in.
 */
using UnityEngine;
using System.Collections;

public class DemoCode : MonoBehaviour {

    public GUITexture logo;
    public GUITexture logoBravo;

    private RunBotController runBot;
    private RunbotCamera botCamera;

    void Start() {        
        runBot = GameObject.FindGameObjectWithTag("Player").GetComponent<RunBotController>();
        runBot.Stop();
        botCamera = Camera.main.GetComponent<RunbotCamera>();
        StartCoroutine(StartSequence());
    }

    /// <summary>
    /// Each pair of calls moves the camera position and the look-at point over the same duration; a
    /// duration of 0.01 makes the first framing nearly instant.
    /// </summary>
    private IEnumerator StartSequence() {
        botCamera.ChangeTargetPosition(new Vector3(0.86f, 0.39f, -1.08f), 0.01f, Space.Self);
        botCamera.ChangeLookatPosition(new Vector3(0.94f, 0.43f, 2.10f), 0.01f, Space.Self);
        yield return new WaitForSeconds(3f);
        botCamera.ChangeTargetPosition(new Vector3(0.86f, 1.03f, -1.08f), 5f, Space.Self);
        botCamera.ChangeLookatPosition(new Vector3(0.94f, 1.59f, 2.10f), 5f, Space.Self);
        yield return new WaitForSeconds(6f);
        botCamera.ResetCamera(1f);
        runBot.Run();
        yield return new WaitForSeconds(1.75f);

        // WaitForSeconds runs on scaled time, so at a scale of 0.3 the 1.2 second wait lasts about
        // 4 real seconds. The smoothing and the time scale are restored afterwards.
        Time.timeScale = 0.3f;
        float originalSmooth = botCamera.smooth;
        botCamera.smooth = 10f;
        botCamera.ChangeTargetPosition(new Vector3(0.94f, 0.72f, 1.84f), 0.05f, Space.Self);
        botCamera.ChangeLookatPosition(new Vector3(0f, 1.01f, 0f), 0.05f, Space.Self);
        yield return new WaitForSeconds(1.2f);
        botCamera.smooth = originalSmooth;
        Time.timeScale = 1f;
        botCamera.ResetCamera(1f);

    }

    /// <summary>
    /// Every trigger entry starts another outro coroutine.
    /// </summary>
    void OnTriggerEnter() {        
        StartCoroutine(EndSequence());        
    }

    private IEnumerator EndSequence() {
        yield return new WaitForSeconds(1f);
        botCamera.ChangeTargetPosition(new Vector3(0.65f, 0.80f, 2.13f), 4f, Space.Self);
        botCamera.ChangeLookatPosition(new Vector3(0f, 1.01f, 0f), 4f, Space.Self);
        yield return new WaitForSeconds(4f);
        botCamera.ChangeTargetPosition(new Vector3(-2.35f, 2.19f, -0.36f), 4f, Space.Self);
        botCamera.ChangeLookatPosition(new Vector3(0f, 1.01f, 0f), 4f, Space.Self);
        yield return new WaitForSeconds(4f);
        botCamera.ChangeTargetPosition(new Vector3(-0.56f, 2.55f, -1.66f), 2f, Space.Self);
        botCamera.ChangeLookatPosition(new Vector3(0f, 1f, 0f), 2f, Space.Self);
        yield return new WaitForSeconds(2f);
        botCamera.ChangeTargetPosition(new Vector3(2.16f, 2.76f, -0.93f), 4f, Space.Self);
        botCamera.ChangeLookatPosition(new Vector3(1.48f, 1.68f, 0f), 4f, Space.Self);
        yield return new WaitForSeconds(5f);
        logo.gameObject.SetActive(true);
        logoBravo.gameObject.SetActive(true);
        enableColorChange = true;
    }

    private bool enableColorChange;


    /// <summary>
    /// Eases the logo's alpha toward 1 each frame and copies the logo's whole color to logoBravo,
    /// so both share one tint.
    /// </summary>
    void Update() {
        if (enableColorChange) {
            Color c = logo.color;
            c.a = Mathf.Lerp(c.a, 1f, Time.deltaTime * 1f);
            logo.color = c;
            logoBravo.color = c;
        }
    }
}
