/*
 * Sequencer event that moves the object's default animation clip to its end, applies that pose and
 * plays. Stopping or undoing stops the animation.
 */
using UnityEngine;

[USequencerFriendlyName("Animation. Sample al last")]
[USequencerEvent("Animation/Sample at last")]
public class uSampleAnimation : USEventBase
{
	public override void FireEvent()
	{
		Animation anim = AffectedObject.GetComponent<Animation>();
		// Setting the time to the clip length and calling Sample applies the final frame's pose at
		// once.
		anim[anim.clip.name].time = anim.clip.length;
		anim.Sample();
		anim.Play();
	}
	
	public override void ProcessEvent(float deltaTime) 
	{
	}
	
	public override void StopEvent() 
	{
		UndoEvent();
	}
	
	public override void UndoEvent()
	{
		Animation anim = AffectedObject.GetComponent<Animation>();
		// Undo checks for the component, unlike FireEvent.
		if(anim)
		{
			anim.Stop();
		}
	}
}
