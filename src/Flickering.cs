/*
 * Blinks a renderer on and off, keeping it visible for timeOn seconds and hidden for timeOff
 * seconds. lastTimeToCheck holds the time of the next switch. Start sets it from startVisible, and
 * Update flips the renderer once game time passes it. EnableFlickering pauses or resumes switching
 * without changing the current visibility.
 */
using UnityEngine;

public class Flickering : MonoBehaviour
{
    public float timeOn;
    public float timeOff;

    public bool startVisible = true;

    private float lastTimeToCheck;

    private Renderer myRenderer;

    private bool flickeringEnabled = true;

    // Use this for initialization
    void Awake()
    {
        myRenderer = GetComponent<Renderer>();
    }

    void Start()
    {
        if (startVisible == true)
        {
            lastTimeToCheck = Time.time + timeOn;
            myRenderer.enabled = true;
        }
        else
        {
            lastTimeToCheck = Time.time + timeOff;
            myRenderer.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // For example, with timeOn 0.5 and timeOff 0.2 starting visible at time 0, the renderer
        // hides just after 0.5 and shows again just after 0.7.
        if (flickeringEnabled)
        {
            if (myRenderer.enabled == true)
            {
                if (Time.time > lastTimeToCheck)
                {
                    myRenderer.enabled = false;
                    lastTimeToCheck = Time.time + timeOff;
                }
            }

            if (myRenderer.enabled == false)
            {
                if (Time.time > lastTimeToCheck)
                {
                    myRenderer.enabled = true;
                    lastTimeToCheck = Time.time + timeOn;
                }
            }
        }
    }

    public void EnableFlickering(bool _option)
    {
        flickeringEnabled = _option;
    }
}
