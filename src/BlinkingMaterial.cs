/*
 * Pulses a material's color back and forth between its starting color and targetColor. The speed
 * is drawn each frame between minPulseSpeed and maxPulseSpeed.
 */
using UnityEngine;

public class BlinkingMaterial : MonoBehaviour {
	public Color targetColor;
	public Material targetMaterial;
	public float minPulseSpeed = 10f;
	public float maxPulseSpeed = 10f;

	Material myMaterial;
	Color originalColor;

	bool goUp;

	void Awake()
	{
		if(targetMaterial == null)
		{
			myMaterial = GetComponent<Renderer>().material;
		}
		else
		{
			// The copy keeps the shared targetMaterial asset from being recolored, and it is given
			// to a Projector on the same object when one exists.
			myMaterial = new Material(targetMaterial);
			Projector proj = GetComponent<Projector>();

			if(proj)
			{
				proj.material = myMaterial;
			}
		}

		originalColor = myMaterial.color;
	}
	void Update () 
	{
		float pulseSpeed = Random.Range(minPulseSpeed, maxPulseSpeed);

		if(myMaterial.color == originalColor)
			goUp = false;
		if(myMaterial.color == targetColor)
			goUp = true;

		if(goUp)
		{
			myMaterial.color = Vector4.MoveTowards(myMaterial.color, originalColor, Time.deltaTime * pulseSpeed);
		}
		else
		{
			myMaterial.color = Vector4.MoveTowards(myMaterial.color, targetColor, Time.deltaTime * pulseSpeed);
		}
	}
		
}
