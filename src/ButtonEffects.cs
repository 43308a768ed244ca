/*
 * Toggles a UI Image between two assigned sprites, either on this object or on a passed object.
 * Both overloads check the target Image and both sprites before swapping. If either check fails,
 * they log an error and leave the sprite as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonEffects : MonoBehaviour 
{
	public Sprite image1;
	public Sprite image2;

	private Image _buttonComponent;

	public void ChangeButtonImage()
	{
		
		if(gameObject.GetComponent<Image>())
		{
			_buttonComponent = gameObject.GetComponent<Image>();
		}
		else
		{
			Debug.LogError("ERROR: ASSIGN THE IMAGE UI COMPONENT TO YOUR OBJECT");
			return;
		}

		if(image1 == null || image2 == null)
		{
			Debug.LogError("ERROR: ONE OR MORE IMAGE ARE NULL, PLEASE ASSIGN TWO IMAGES TO USE THIS FUNCTION");
			return;
		}

		// Any sprite other than image1 switches to image1, including none or an unrelated one, so
		// the first call from an unknown state lands on image1.
		if(_buttonComponent.sprite == image1)
		{
			_buttonComponent.sprite = image2;
		}
		else
		{
			_buttonComponent.sprite = image1;
		}

	} 

	public void ChangeButtonImage(GameObject _button)
	{
		
		if(_button != null && _button.GetComponent<Image>())
		{
			_buttonComponent = _button.GetComponent<Image>();
		}
		else
		{
			Debug.LogError("ERROR: ASSIGN THE IMAGE UI COMPONENT TO YOUR OBJECT");
			return;
		}

		if(image1 == null || image2 == null)
		{
			Debug.LogError("ERROR: ONE OR MORE IMAGE ARE NULL, PLEASE ASSIGN TWO IMAGES TO USE THIS FUNCTION");
			return;
		}

		if(_buttonComponent.sprite == image1)
		{
			_buttonComponent.sprite = image2;
		}
		else
		{
			_buttonComponent.sprite = image1;
		}

	} 
}
