/*
 * Stationary mine obstacle that explodes with particles and sound and damages the player according
 * to distance.
 */
using UnityEngine;

public class AirMine : Obstacle {

    private const float DISTANCE_TO_ZERO_DAMAGE = 4f;

    public float damage;
    public ParticleSystem explodeParticles;
    public AudioClip explodeSound;

    // Use this for initialization
    void Awake() {

    }

    /// <summary>
    /// Reactivates the obstacle, initializes the AirMineEnemy on the same object and shows the
    /// renderer again.
    /// </summary>
    public override void Initialize() {
        base.Initialize();
        GetComponent<AirMineEnemy>().Initialize();
        Reset();
    }

    public void MineExplode(){

        explodeParticles.gameObject.SetActive(true);
        explodeParticles.Play();
        SoundManager.Instance.Play3DSound(explodeSound, GetComponent<AudioSource>());

        RunbotPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>();

        if(player == null){
            Debug.LogError("[ERROR] - Doing damage to a null player");
        }
        else{
            float sqrDistance = (player.transform.position - transform.position).sqrMagnitude;
            // Damage falls with squared distance: with damage 10, distance 1 gives -2.5 + 10 + 1.5
            // = 9, distance 2 gives 1.5, and distance 3 gives -11, so nothing is dealt.
            float damageToDo = sqrDistance * (-damage)/(DISTANCE_TO_ZERO_DAMAGE) + damage + 1.5f;
            if(damageToDo > 0){
                player.RecieveDamage(damageToDo, gameObject, true);
            }
        }

        // The one-second delay lets the explosion effect and sound start before the object is
        // hidden.
        Invoke("DelayedDesactivate", 1f);
    }

    void DelayedDesactivate(){
        gameObject.SetActive(false);
    }

    void Reset() {
        GetComponent<Renderer>().enabled = true;
    }
}
