/*
 * Pulses its object's scale between the scale it starts with and minScaleMultiplier times that
 * scale. The scale moves pulseSpeed units per second and turns around at either end. Only the x
 * component decides when to turn.
 */
using UnityEngine;

public class ScalePulseAnim : MonoBehaviour
{
	private Transform myTransform;
    private Vector3 originalScale;
    private bool scaleUp;

    public float pulseSpeed = 10f;
    public float minScaleMultiplier = 0.5f;

    void Start()
    {
        myTransform = transform;
        originalScale = myTransform.localScale;
    }

    void Update()
    {
        if ( myTransform.localScale.x >= originalScale.x )
        {
			scaleUp = false;
        }

		// Example: with an original scale of 1, a multiplier of 0.5 and a speed of 10 at 60 fps,
		// each step is about 0.167. The scale shrinks for about three frames until x ≤ 0.5, then
		// grows back toward 1.
		if ( myTransform.localScale.x <= originalScale.x * minScaleMultiplier )
		{
			scaleUp = true;
		}

        if ( scaleUp )
        {
            myTransform.localScale = Vector3.MoveTowards( myTransform.localScale, originalScale, Time.deltaTime * pulseSpeed );
        }
        else
        {
			// Shrinking heads toward zero, but the limit check above turns it around at the
			// minimum before it gets there.
			myTransform.localScale = Vector3.MoveTowards( myTransform.localScale, Vector3.zero, Time.deltaTime * pulseSpeed );
        }
    }
}
