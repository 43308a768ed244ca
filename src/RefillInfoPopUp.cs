/*
 * A popup that SetInfo fills and shows and its close button hides; the close handler is attached
 * only while the object is enabled.
 */
using UnityEngine;

public class RefillInfoPopUp : MonoBehaviour {
	public SpriteBorderButton closeButton;

	public BravoText title;

	public BravoText description;


	void OnEnable(){
		closeButton.onTouch += CloseButtonClick;
	}
	void OnDisable(){
		closeButton.onTouch -= CloseButtonClick;
	}

	public void SetInfo(string _titleText, string _description){
		title.SetText (_titleText);
		description.SetText (_description);
		gameObject.SetActive (true);
	}

	void CloseButtonClick (InputManager.TouchCollision _touchCollision)
	{
		gameObject.SetActive (false);
	}
}
