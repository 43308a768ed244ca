/*
 * Shows each frame how many meters remain until the saved best record, switching to the current
 * distance once the record is passed. Start applies the base color and hides the widget when there
 * is no record and disableIfNoRecord is set. The first frame past the record starts ShowNewRecord.
 * The newRecord flag limits that to once, and the coroutine recolors, relabels and pulses the
 * display.
 */
using UnityEngine;
using System.Collections;
public class MetersToNextRecord : MonoBehaviour
{

	public BravoText metersTitle;
	public BravoText metersValue;
	public Color textColor;
	public Color newRecordColor;
	public bool changeColor;
	public bool disableIfNoRecord;

	public Transform movableNode;
	public AudioClip newRecordSound;

	private bool newRecord;

	// Use this for initialization
	void Start ()
	{
		metersTitle.SetColor (textColor);
		metersValue.SetColor (textColor);

		if (Blackboard.Instance.saveData.bestRecord == 0 && disableIfNoRecord) {
			gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// During the intro the whole record is shown; later it is record minus distance, e.g. 500
		// - 320 = 180.
		float distanceToNextRecord = 0;

		if (GameMode.Instance.gameState == GameMode.GAME_STATE.INTRO) {
			distanceToNextRecord = Blackboard.Instance.saveData.bestRecord;
		} else {
			distanceToNextRecord = Blackboard.Instance.saveData.bestRecord - GameMode.Instance.GetDistance ();
		}
	
		metersValue.SetText (GetFloatFormated (distanceToNextRecord));

		// Past the record the label shows the distance run instead of a negative gap.
		if (GameMode.Instance.GetDistance () > Blackboard.Instance.saveData.bestRecord) {
			metersValue.SetText (GetFloatFormated (GameMode.Instance.GetDistance ()));
			if (!newRecord) {
				newRecord = true;
				StartCoroutine (ShowNewRecord ());
			}
		} else {
			metersValue.SetText (GetFloatFormated (distanceToNextRecord));
		}
	}

	private IEnumerator ShowNewRecord ()
	{

		
		metersTitle.SetColor (newRecordColor);
		metersValue.SetColor (newRecordColor);
		metersValue.SetText (GetFloatFormated (GameMode.Instance.GetDistance ()));
		metersTitle.SetKey ("NEW_HIGHSCORE");
		TweenConfig markScale = new TweenConfig ();
		TweenConfig scaleTween = markScale.scale (Vector3.one * 1.2f);
		scaleTween.setIterations (2);
		scaleTween.loopType = LoopType.PingPong;
		Go.to (movableNode, .15f, scaleTween);

		SoundManager.Instance.Play2DSound (newRecordSound);

		yield return new WaitForSeconds (0.3f);
		// With changeColor false the highlight lasts only the 0.3-second wait; otherwise the
		// new-record color stays.
		if (!changeColor) {
			metersTitle.SetColor (textColor);
			metersValue.SetColor (textColor);
		}
	}

	/// <summary>
	/// Truncates rather than rounds by cutting at the first ".": 179.8 shows "179" and -3.5 shows
	/// "-3".
	/// </summary>
	private string GetFloatFormated (float _float)
	{
		string floatFormated = _float.ToString ();
		if (floatFormated.Contains (".")) {
			floatFormated = floatFormated.Substring (0, floatFormated.IndexOf ("."));
		}

		return floatFormated;
	}
}
