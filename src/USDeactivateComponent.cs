/*
 * Sets every listed behaviour's enabled flag when the sequencer fires the event, and restores the
 * recorded states on stop or undo.
 */
using UnityEngine;

[USequencerEvent("Object/Toggle Components")]
public class USDeactivateComponent : USEventBase {
	public Behaviour[] components;
	public bool enable;
	
	private bool[] prevEnable;
	
	public override void FireEvent() {
		prevEnable = new bool[ components.Length ];
		
		int index = 0;
		foreach( Behaviour comp in components ) {
			if( comp != null ) {
				prevEnable[ index ] = comp.enabled;
				comp.enabled = enable;
			}
			// Advances even for null slots, so prevEnable stays aligned with components by index.
			index++;
		}
	}
	
	public override void ProcessEvent(float deltaTime) {
	}
	
	public override void StopEvent() {
		UndoEvent();
	}
	
	public override void UndoEvent() {
		int index = 0;
		// Does nothing if the event never fired.
		if( prevEnable != null && components.Length > 0 && prevEnable.Length > 0) {
			foreach( Behaviour comp in components ) {
				if( comp != null ) {
					comp.enabled = prevEnable[ index ];
				}
				index++;
			}
		}
	}
}
