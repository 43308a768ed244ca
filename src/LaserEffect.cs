/*
 * Animates a laser and up to two bloom objects. Each frame the blooms' scales jitter randomly
 * around their starting scale, and all three renderers take the same color from colorGradient.
 */
using UnityEngine;

public class LaserEffect : MonoBehaviour {
	public GameObject laser;
	public GameObject bloom1;
	public GameObject bloom2;
	public Gradient colorGradient;
	public float effectSpeed;

	Vector3 originalBloom1Scale;
	Vector3 originalBloom2Scale;
	float accumulate;

	// Use this for initialization
	void Awake () {
		if(bloom1 != null)
		{
			originalBloom1Scale = bloom1.transform.localScale;
		}

		if(bloom2 != null)
		{
			originalBloom2Scale = bloom2.transform.localScale;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 randomScale1 = Random.insideUnitSphere * 0.2f;
		Vector3 randomScale2 = Random.insideUnitSphere * 0.2f;

		if(bloom1 != null)
		{
			bloom1.transform.localScale = originalBloom1Scale + randomScale1;
		}

		if(bloom2 != null)
		{
			bloom2.transform.localScale = originalBloom2Scale + randomScale2;
		}

		// The gradient is sampled at the absolute sine of a growing phase, so the color sweeps
		// from 0 to 1 and back again. The phase grows by effectSpeed per frame, not per second, so
		// the pace depends on frame rate.
		float senValue = Mathf.Abs(Mathf.Sin(accumulate));


		laser.GetComponent<Renderer>().material.SetVector("_Color", colorGradient.Evaluate(senValue));
		
		if(bloom1 != null)
		{
			bloom1.GetComponent<Renderer>().material.SetVector("_Color", colorGradient.Evaluate(senValue));
		}
		
		if(bloom2 != null)
		{
			bloom2.GetComponent<Renderer>().material.SetVector("_Color", colorGradient.Evaluate(senValue));
		}

		accumulate+= effectSpeed;
	}
}
