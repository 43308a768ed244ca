/*
 * Mine obstacle that moves back and forth along a fixed velocity and explodes like AirMine,
 * damaging the player according to distance. Initialize repositions the mine and restarts its
 * movement. MineExplode hides the mine and stops it before deactivating it.
 */
using UnityEngine;

public class AirMineMovable : Obstacle {
	
    private const float DISTANCE_TO_ZERO_DAMAGE = 4f;

    public float maxDistance = 11f;
    public float damage;
    public ParticleSystem explodeParticles;
    public AudioClip explodeSound;
    public Vector3 velocity;
    public Vector3 offset;

    /// <summary>
    /// Vector3.zero marks this as unset; Update seeds it from the current position on the first
    /// moving frame.
    /// </summary>
    private Vector3 previousPosition;
    private float accumulatedDisplacement;
    private Vector3 originalPosition;
    private Transform myTransform;
	private float directionSign = 1f;
    private bool enableMovement;
    // Use this for initialization
    void Awake() {
        myTransform = transform;
        originalPosition = myTransform.localPosition + offset;
    }

    // Update is called once per frame
    void Update() {
        // Moves by velocity times the direction sign and adds the distance travelled this frame.
        // Past maxDistance the direction flips and the count restarts, so with velocity (2,0,0)
        // and maxDistance 11 the mine reverses about every 5.5 seconds.
        if (enableMovement) {
            if (previousPosition == Vector3.zero) {
                previousPosition = myTransform.localPosition;
            }
            myTransform.localPosition += Time.deltaTime * velocity * directionSign;
            accumulatedDisplacement += Vector3.Distance(myTransform.localPosition,previousPosition);
            if(accumulatedDisplacement > maxDistance ){
                directionSign *= -1f;
                accumulatedDisplacement = 0f;
            }
            previousPosition = myTransform.localPosition;   
        }
    }

    public override void Initialize() {
        base.Initialize();
        GetComponent<Renderer>().enabled = true;
        enableMovement = true;
        // The start point is offset from the current local position, so each use begins shifted by
        // offset.
        originalPosition = transform.localPosition + offset;
        transform.localPosition = originalPosition;
        accumulatedDisplacement = 0f;
        directionSign = 1f;
        previousPosition = Vector3.zero;
        GetComponent<AirMineEnemy>().Initialize();
    }

    public void MineExplode(){

        explodeParticles.gameObject.SetActive(true);
        explodeParticles.Play();
        SoundManager.Instance.Play3DSound(explodeSound, GetComponent<AudioSource>());

        RunbotPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>();

        if (player == null) {
            Debug.LogError("[ERROR] - Doing damage to a null player");
        } else {
            float sqrDistance = (player.transform.position - transform.position).sqrMagnitude;
            // Same falloff as AirMine: with damage 10, distance 2 gives 1.5, and beyond about 2.14
            // units no damage is dealt.
            float damageToDo = sqrDistance * (-damage) / (DISTANCE_TO_ZERO_DAMAGE) + damage + 1.5f;
            if (damageToDo > 0) {
                player.RecieveDamage(damageToDo, gameObject, true);
            }
        }

        // Hiding the renderer and stopping movement makes the mine vanish at once while the effect
        // plays out.
        GetComponent<Renderer>().enabled = false;
        enableMovement = false;
        Invoke("DelayedDesactivate", 1f);
    }

    void DelayedDesactivate(){
        gameObject.SetActive(false);
    }
}
