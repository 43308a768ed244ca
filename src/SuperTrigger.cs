using UnityEngine;
using System.Collections;

public class SuperTrigger : MonoBehaviour
{
	#region Nested classes

	/// <summary>
	/// delay is the number of seconds before the action. enable picks between each subclass's
	/// action and its opposite, for example play against stop.
	/// </summary>
	public abstract class BaseTriggerable
	{
        public float delay;
        public abstract void TriggeIt();
        public bool enable = true;

		public float GetDelay()
		{
			return delay;
		}
	}

	/// <summary>
	/// The subclasses are Serializable so the arrays of them below can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class MonoBehaviourTrigger : BaseTriggerable
	{
		public MonoBehaviour script;

		public override void TriggeIt()
		{
			if(enable)
			{
				script.enabled = true;		
			}
			else
			{
				script.enabled = false;		
			}
		}
	}

	[System.Serializable]
	public class GameObjectTrigger : BaseTriggerable
	{
		public GameObject gameObject;

		public override void TriggeIt()
		{
			if(enable)
			{
				gameObject.SetActive( true );				
			}
			else
			{
				gameObject.SetActive( false );				
			}
		}
	}

	[System.Serializable]
	public class AnimationTrigger : BaseTriggerable
	{
		public Animation animation;

		public override void TriggeIt()
		{
			if(enable)
			{
				animation.Play();
			}
			else
			{
				animation.Stop();
			}
		}
	}

	[System.Serializable]
	public class ParticleTrigger : BaseTriggerable
	{
		public ParticleSystem particleSystem;
		
		public override void TriggeIt()
		{
			if(enable)
			{
				// The object is activated before Play, because a particle system on an inactive
				// GameObject does not play. Stop(true) also stops child systems.
				particleSystem.gameObject.SetActive(true);
				particleSystem.Play();
			}
			else
			{
				particleSystem.gameObject.SetActive(false);
				particleSystem.Stop( true );
			}
		}
	}

	[System.Serializable]
	public class Sound3DTrigger : BaseTriggerable
	{
		public AudioSource audioSource;
		
		public override void TriggeIt()
		{
			if(enable)
			{
				// Plays through SoundManager using this source's own clip and the source as the
				// emitter; disabling stops the source directly.
				SoundManager.Instance.Play3DSound( audioSource.clip, audioSource );
			}
			else
			{
                audioSource.Stop();
			}
		}
	}

	[System.Serializable]
	public class Sound2DTrigger : BaseTriggerable
	{
		public AudioClip audioClip;
		
		public override void TriggeIt()
		{
			// Unlike the other kinds, this does nothing when enable is false.
			if(enable)
			{
                SoundManager.Instance.Play2DSound( audioClip );				
			}
		}
	}

	[System.Serializable]
	public class MethodTrigger : BaseTriggerable
	{
		public string methodName;
		public MonoBehaviour target;

		public override void TriggeIt()
		{
			if(enable)
			{
				// Calls the method by name on target with no delay, so target must have a method
				// of that name. The disabled branch only logs.
				target.Invoke( methodName, 0f );	
			}
			else
			{
				Debug.LogError( "An SoundManager Stop(AudioCLip) method must be created" );
			}
		}
	}
	#endregion
	/// <summary>
	/// triggered is set only when once is true and is never cleared, so a once-trigger fires a
	/// single time for the lifetime of the component.
	/// </summary>
	private bool triggered;

	public MonoBehaviourTrigger[] monobehaviours;

    public GameObjectTrigger[] objectsToActivate;

	public AnimationTrigger[] animationsToPlay;

	public ParticleTrigger[] particlesToEmit;

	public Sound3DTrigger[] sounds3DToPlay;
	
	public Sound2DTrigger[] sounds2DToPlay;

	public MethodTrigger[] methodsToCall;

	public string allowedTag;
	public bool once = true;
	
	void OnTriggerEnter( Collider _collider )
	{
		// An empty allowedTag lets any collider fire the trigger.
		if( string.IsNullOrEmpty( allowedTag ) || _collider.gameObject.CompareTag( allowedTag ) )
		{
			if( !triggered )
			{
				if(once)
				{
					triggered = true;	
				}

                // All seven arrays are iterated, so each must be non-null, even if empty. The
                // coroutines start in array order but run independently, so an entry with a
                // shorter delay fires first whatever its position.
                foreach(BaseTriggerable triggerable in monobehaviours)
                {
                    StartCoroutine( TriggeIt( triggerable ) );
                }

                foreach (BaseTriggerable triggerable in objectsToActivate)
				{
                    StartCoroutine( TriggeIt( triggerable ) );
                }

				foreach (BaseTriggerable triggerable in animationsToPlay)
				{
					StartCoroutine( TriggeIt( triggerable ) );
				}

				foreach (BaseTriggerable triggerable in particlesToEmit)
				{
					StartCoroutine( TriggeIt( triggerable ) );
				}

				foreach( BaseTriggerable triggerable in sounds3DToPlay)
				{
					StartCoroutine( TriggeIt( triggerable ) );
				}

				foreach(BaseTriggerable triggerable in sounds2DToPlay)
				{
					StartCoroutine( TriggeIt( triggerable ) );
				}

				foreach( BaseTriggerable triggerable in methodsToCall)
				{
					StartCoroutine( TriggeIt( triggerable ) );
				}
			}
		}
	}

	/// <summary>
	/// Coroutines run on this component, so deactivating or destroying this GameObject before the
	/// delay elapses cancels the actions still waiting.
	/// </summary>
	private IEnumerator TriggeIt( BaseTriggerable _triggerable )
	{
		yield return new WaitForSeconds( _triggerable.GetDelay() );
		
		_triggerable.TriggeIt();
	}
}
