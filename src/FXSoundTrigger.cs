/*
 * Plays the assigned clip on the linked sound player when ActivateTrigger is called.
 */
using UnityEngine;

public class FXSoundTrigger : MonoBehaviour {
	
	public FXSoundPlayer fxsPlayer;
	public AudioClip audioClip;
	
	public Mode triggerMode;
	public enum Mode {
		AWAKE,
		START,
		UPDATE,
		ON_ENABLE,
		ON_DISABLE
	}
	
	public void ActivateTrigger() {
		fxsPlayer.soundClip = audioClip;
		fxsPlayer.PlaySound();
	}
}
