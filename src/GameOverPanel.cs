/*
 * Base for game-over panels; moving flags a running slide until EndMoving clears it.
 */
using UnityEngine;

public abstract class GameOverPanel : MonoBehaviour 
{
	public BravoText title;
	protected bool opened = false;
	[HideInInspector]
	public bool moving;
	
	public abstract void Open(bool _forceRefresh = false);
	
	public virtual void EndMoving()
	{
		moving = false;
	}
}
