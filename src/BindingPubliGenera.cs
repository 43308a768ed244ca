/*
 * Declares an empty class with a constructor that does nothing and no state.
 */
using UnityEngine;

public class BindingPubliGenera {

	public BindingPubliGenera ()
	{
	}
}
