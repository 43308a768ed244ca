using UnityEngine;

public class StraightMovement : AbstractMovement {
	public Vector3 velocity; // La velocidad que llevará el objeto marcado por este componente.
	
	protected override void Update () {
		base.Update();
		
		// El tiempo que transcurre en la escena recorre a mi posición, la variable velocidad.
		myTransform.Translate(velocity * Time.deltaTime, Space.World);
	}
}
