/*
 * Sequencer event that moves the affected object under a new parent when fired, optionally
 * snapping it to the parent's origin. Stop and undo put back the former parent.
 */
using UnityEngine;

[USequencerFriendlyName("Change GameObject Parent")]
[USequencerEvent("Transform/Change Parent")]
public class uMakeParent : USEventBase
{
	public Transform newParent;
	public bool moveToParent;

	private Transform originalParent;
	public override void FireEvent()
	{
		// The former parent and world pose are stored so UndoEvent can put them back.
		originalParent = AffectedObject.transform.parent;
		sourceRotation = AffectedObject.transform.rotation;
		sourcePosition = AffectedObject.transform.position;
		// Assigning parent keeps the world pose, so without moveToParent the object stays where it
		// is.
		AffectedObject.transform.parent = newParent;
		if (moveToParent)
		{
			AffectedObject.transform.localEulerAngles = Vector3.zero;
			AffectedObject.transform.localPosition = Vector3.zero;
		}
	}
	
	private Quaternion sourceRotation = Quaternion.identity;
	private Vector3 sourcePosition = Vector3.zero;
	
	public override void ProcessEvent (float deltaTime) {}
	
	public override void StopEvent ()
	{
		UndoEvent();
	}
	
	public override void  UndoEvent ()
	{	
		if (!AffectedObject)
			return;
		
		AffectedObject.transform.parent = originalParent;
		
		// The world pose is only restored when it was changed by snapping.
		if (moveToParent)
		{
			AffectedObject.transform.rotation = sourceRotation;
			AffectedObject.transform.position = sourcePosition;
		}
	}
}
