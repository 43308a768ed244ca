/*
 * Opens and closes a menu popup by playing named animator states, and marks the popup active on
 * the shared menu canvas. If an animation is still playing when Open is called, the open is
 * deferred to an invoked retry. An optional callback is kept in a field and fired by a polling
 * check once the open animation finishes. While enabled, the popup can also subscribe Close to the
 * canvas's Android back-button event.
 */
using UnityEngine;

public class PopUpController : MonoBehaviour {

	//Controls the behaviour of every popup that is useful on the menu

	//Animator on the panel
	public Animator			anim;

	//Name of the animation for open
	public string			nameAnimation;

	public string			nameAnimationBack;

	public bool             activeMapBackAndroid;

	//Calls back when the animation completes
	private System.Action   auxCallback;
	public void Open()
	{ 

		if(MainMenuCanvas.Instance != null && MainMenuCanvas.Instance.popUpActive) {
			return;
		}

		// A normalized time below 1 means the current state has not finished a cycle. Opening is
		// then retried after 1.1 seconds and every 10 seconds after that.
		if (anim != null && anim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1) {
			InvokeRepeating("_everySecondInvoked",1.1f,10f);
			return;
		}

		if (anim != null && !string.IsNullOrEmpty (nameAnimation)) 
		{
			// Rebind resets the animator so the open state plays from a reset animator.
			anim.Rebind ();
			anim.Play(nameAnimation);
		}

		if (MainMenuCanvas.Instance != null)
			MainMenuCanvas.Instance.PopUpHandle (true);
	}

	public void Open(System.Action callback)
	{
		
		if(MainMenuCanvas.Instance != null && MainMenuCanvas.Instance.popUpActive) {
			return;
		}

		
		if (anim != null && anim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1) {
			if(callback != null){
				// Stored now so the deferred open can start the callback poll once it runs.
				auxCallback = callback;
			}
			InvokeRepeating("_everySecondInvoked",1.1f,10f);
			return;
		}
		
		if (anim != null && !string.IsNullOrEmpty (nameAnimation)) 
		{
			anim.Rebind ();
			anim.Play(nameAnimation);
		}
		
		if (MainMenuCanvas.Instance != null)
			MainMenuCanvas.Instance.PopUpHandle (true);

		if(callback != null)
		{
			auxCallback = callback;
			InvokeRepeating("_CheckCallback",1.1f,10f);
		}
	}

	/// <summary>
	/// Replaces the text of every UI Text or TextMesh under this object that reads exactly LOADING
	/// with a fixed string, logging each child's name and text.
	/// </summary>
	public void Start1(){
		Transform[] trans = gameObject.GetComponentsInChildren<Transform>();
		for(int i =0; i < trans.Length; i++){
			Debug.Log("完成界面"+trans[i].name+i);
			if(trans[i].GetComponent<UnityEngine.UI.Text>() != null){
				Debug.Log("111文本"+trans[i].GetComponent<UnityEngine.UI.Text>().text);
				if(trans[i].GetComponent<UnityEngine.UI.Text>().text == "LOADING"){
					trans[i].GetComponent<UnityEngine.UI.Text>().text = "加载中";
				}
			}
			if(trans[i].GetComponent<TextMesh>() != null){
				Debug.Log("222文本"+trans[i].GetComponent<TextMesh>().text);
				if(trans[i].GetComponent<TextMesh>().text == "LOADING"){
					trans[i].GetComponent<TextMesh>().text = "加载中";
				}
			}
		}

	}
	/// <summary>
	/// Polls until the animation finishes, then stops polling and fires the stored callback once.
	/// Clearing it prevents a later open from repeating it.
	/// </summary>
	private void _CheckCallback(){
		if (anim != null && anim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1) {
			return;
		}
		
		CancelInvoke("_CheckCallback");
		
		if(auxCallback != null){
			auxCallback.Invoke();
			auxCallback = null;
		}
		
	}

	private void _everySecondInvoked(){

		if (anim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1) {
			return;
		}

		if (anim != null && !string.IsNullOrEmpty (nameAnimation)) 
		{
			anim.Rebind ();
			anim.Play(nameAnimation);
		}
		
		if (MainMenuCanvas.Instance != null)
			MainMenuCanvas.Instance.PopUpHandle (true);

		CancelInvoke("_everySecondInvoked");

		if(auxCallback != null)
		{
			InvokeRepeating("_CheckCallback",1.1f,10f);
		}
	}

	
	public void Close()
	{
		if (anim != null && !string.IsNullOrEmpty (nameAnimationBack )) 
		{
			anim.Rebind();
			anim.Play(nameAnimationBack);
		}
	}
	
	void OnEnable()
	{
		if(activeMapBackAndroid){
			MainMenuCanvas.Instance.onBackButtonAndroidPessed += Close;
		}
	}
	void OnDisable()
	{
		// Disabling releases the canvas popup flag so another popup can open.
		if(MainMenuCanvas.Instance != null)
			MainMenuCanvas.Instance.PopUpHandle (false);

		if(activeMapBackAndroid){
			MainMenuCanvas.Instance.onBackButtonAndroidPessed -= Close;
		}
	}

	public void Alternate(GameObject obj)
	{
		obj.SetActive (!obj.activeSelf);
	}
}
