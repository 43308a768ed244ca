/*
 * Base class for scene transition effects. Subclasses supply Enter and Exit coroutines, each
 * taking a callback for when that phase finishes.
 */
using UnityEngine;
using System.Collections;

public abstract class SceneTransition : MonoBehaviour 
{
    public delegate void TransitionEventHandler();
    public abstract IEnumerator Enter(TransitionEventHandler _enterFinishedCallback);
    public abstract IEnumerator Exit(TransitionEventHandler _exitFinishedCallback);
}
