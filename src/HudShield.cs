/*
 * Puts the shield button on a cooldown. DisableShieldButton starts a countdown, hides the icon,
 * blocks clicks and fades the background back in over that time. Update counts down and shows the
 * remaining time until Enable restores the button and turns Update off.
 */
using UnityEngine;

public class HudShield : MonoBehaviour
{
    public BravoText timeText;
    public GameObject shieldIcon;
    public exSprite background;

    private float timeCounter;

    private float originalBackgroundAlpha;

    private float alpha;
    /// <summary>
    /// The tween in Disable drives this property by the name "Alpha", so renaming it breaks the
    /// fade.
    /// </summary>
    public float Alpha
    {
        get
        {
            return alpha;
        }
        set
        {
            alpha = value;
            ChangeBackgroundAlpha(alpha);
        }
    }

    private void Awake()
    {
        // Cached before any fade, so the tween can return the background to its starting alpha.
        originalBackgroundAlpha = background.color.a;
    }

    public void DisableShieldButton(float _counter)
    {
        timeCounter = _counter;
        Disable();
    }

    private void Update()
    {
        // Enable also disables this component, so Update stops after the frame in which the
        // counter reaches zero.
        if (timeCounter <= 0)
        {
            Enable();
        }

        timeText.SetText(GetSecondsString(timeCounter));
        timeCounter -= Time.deltaTime;
    }

    private void Enable()
    {
        this.enabled = false;
        timeText.gameObject.SetActive(false);
        shieldIcon.gameObject.SetActive(true);
        GetComponent<BoxCollider>().enabled = true;
    }

    private void Disable()
    {
        this.enabled = true;
        timeText.gameObject.SetActive(true);
        shieldIcon.gameObject.SetActive(false);
        GetComponent<BoxCollider>().enabled = false;
        ChangeBackgroundAlpha(0);
        Go.to(this, timeCounter, new TweenConfig().floatProp("Alpha", originalBackgroundAlpha, false));
    }

    public string GetSecondsString(float _time)
    {
        string time = _time.ToString();

        if (time.Contains("."))
        {
            // Keeps one digit after the point by cutting rather than rounding: 2.78 becomes "2.7",
            // and 3 stays "3".
            time = time.Substring(0, time.IndexOf(".") + 2);
        }

        return time;
    }

    private void ChangeBackgroundAlpha(float _newValue)
    {
        Color temp = background.color;
        background.color = new Color(temp.r, temp.g, temp.b, _newValue);
    }
}
