/*
 * Drives a rim glow on this renderer's material. Turning the shield on sets the rim colour, and
 * while it is on, Update pulses the rim size between 0 and 1.3 over time; turning it off zeroes
 * the size and blackens the rim.
 */
using UnityEngine;

public class ShieldAnimation : MonoBehaviour {

	public bool _activateShield;
	public float _rim;
	public Color color;
	public float alphaAnimation = 3f;

	private float _alphaValue;
	private Material _mat;

	public bool activateShield {
		get {
			return _activateShield;
		}
		// Uses _mat, so activateShield must not be set before Start has run.
		set {
			if(value){
				_mat.SetColor("_RimColor",color);
	        }else{
				_mat.SetFloat("_RimSize", 0f);
				_mat.SetColor("_RimColor", Color.black);
			}
			_activateShield = value;
		}
	}
	// Use this for initialization
	void Start () {
		_alphaValue = alphaAnimation;
		// Renderer.material returns a per-renderer instance, so the glow does not affect other
		// objects sharing the material.
		_mat = GetComponent<Renderer>().material;
		activateShield = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(_activateShield){
			UpdateAlpha();
		}
	}

	public void UpdateAlpha(){
		// This overwrites the inspector value of alphaAnimation, and PingPong makes the rim size
		// rise and fall over time.
		alphaAnimation = Mathf.PingPong(Time.time, 1.3f);
		_mat.SetFloat("_RimSize",alphaAnimation);
	}
}
