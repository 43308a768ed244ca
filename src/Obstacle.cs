/*
 * Track obstacle that follows the runner entering and leaving its trigger, reports physical hits
 * to the runner and can be destroyed or zapped with pooled effects. Entering registers the
 * obstacle with the RunbotPlayer; leaving, or being handled through DisableOnAction, unregisters
 * it. Children of a MultiObstacle use the parent's destruction effect and notify the parent when
 * triggered. Clearing an obstacle adds to the mission counters for its action type.
 */
using UnityEngine;

public class Obstacle : AbstractTrackElement {
    public bool isDestroyable = true;
    public ActionTypes.OBSTACLES obstacleType;
    public bool autoPlay;
    public GameObject onDestroyParticles;
    public GameObject rayParticles;
    public bool destroyWithShield;
    public GameObject scanningMesh;
    public Transform passPoint;

    /// <summary>
    /// Set only when the parent holds a MultiObstacle; its presence switches destruction to the
    /// parent's effect.
    /// </summary>
    private MultiObstacle multiObstacle;
    /// <summary>
    /// Cached on trigger entry and reused on exit and in DisableOnAction.
    /// </summary>
    private RunbotPlayer runbotPlayer;
    private bool used;

    /// <summary>
    /// Clearing onDestroyParticles for MultiObstacle children makes DestroyOnCollision take the
    /// parent branch. Effects are registered with the pool here, before any destruction asks for
    /// them.
    /// </summary>
    void Awake() {
        if (transform.parent != null && transform.parent.GetComponent<MultiObstacle>() != null) {
            multiObstacle = transform.parent.GetComponent<MultiObstacle>();
            onDestroyParticles = null;
        }

        if (onDestroyParticles != null) {
            PoolManager.Instance.Register(onDestroyParticles);
        }
    }

    void OnEnable() {
        if (GetComponent<Collider>() != null) {
            GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Reactivates the obstacle and re-enables its collider so it can be reused.
    /// </summary>
    public override void Initialize() {
        gameObject.SetActive(true);
        used = false;
        if (GetComponent<Collider>() != null) {
            GetComponent<Collider>().enabled = true;
        }
    }

    public virtual void OnTriggerEnter(Collider _collider) {
        if (used) {
            return;
        }
        if (_collider.CompareTag("Player")) {
            runbotPlayer = _collider.GetComponent<RunbotPlayer>();
            runbotPlayer.RegisterObstacle(this);            

            // Land obstacles turn off their collider once the runner enters, so the runner does
            // not collide with them afterwards.
            if (obstacleType == ActionTypes.OBSTACLES.Land) {
                GetComponent<Collider>().enabled = false;
            }

            if (scanningMesh != null) {
                scanningMesh.SetActive(true);                
            }
            if (multiObstacle != null) {
                multiObstacle.SetActivatedObstacle(this);
            }
        }
    }

    public virtual void OnTriggerExit(Collider _collider) {
        if (used) {
            return;
        }
        if (_collider.CompareTag("Player")) {
            // Relies on the runbotPlayer cached by OnTriggerEnter.
            runbotPlayer.UnRegisterObstacle(this);
        }
    }


    /// <summary>
    /// Hits that the runner does not accept as valid are reported to the runner as obstacle
    /// collisions.
    /// </summary>
    void OnCollisionEnter(Collision _collision) {
        RunbotPlayer runbotPlayer = _collision.transform.GetComponent<RunbotPlayer>();
        if (runbotPlayer != null) {
            bool validObstacleCollision = runbotPlayer.IsValidObstacleCollision(this);
            if (!validObstacleCollision) {
                runbotPlayer.ObstacleCollision(this);
            }
        }

    }

    /// <summary>
    /// Repeats the check on every physics step while contact lasts, so a hit that becomes invalid
    /// during contact is still reported.
    /// </summary>
    void OnCollisionStay(Collision _collision) {
        RunbotPlayer runbotPlayer = _collision.transform.GetComponent<RunbotPlayer>();
        if (runbotPlayer != null) {
            bool validObstacleCollision = runbotPlayer.IsValidObstacleCollision(this);
            if (!validObstacleCollision) {
                runbotPlayer.ObstacleCollision(this);
            }
        }
    }


    /// <summary>
    /// Unregisters from the runner, adds one to the per-run and overall counters for jump, slide or
    /// dodge obstacles, and disables this component. Other obstacle types add nothing.
    /// </summary>
    public void DisableOnAction() {
        if (runbotPlayer != null) {
            runbotPlayer.UnRegisterObstacle(this);
        }
        switch (obstacleType) {
            case ActionTypes.OBSTACLES.JumpWithHands:
                BravoMissionManager.Instance.IncreaseValue("JUMP_OVER_OBSTACLE", 1f);
                BravoMissionManager.Instance.IncreaseValue("JUMP_OVER_IN_A_PLAY", 1f);
                break;
            case ActionTypes.OBSTACLES.SlideUnder:
                BravoMissionManager.Instance.IncreaseValue("SLIDE_UNDER_OBSTACLE", 1f);
                BravoMissionManager.Instance.IncreaseValue("SLIDE_UNDER_IN_A_PLAY", 1f);
                break;
            case ActionTypes.OBSTACLES.Dodge:
                BravoMissionManager.Instance.IncreaseValue("DODGE_OBSTACLE", 1f);
                BravoMissionManager.Instance.IncreaseValue("DODGE_OBSTACLE_IN_A_PLAY", 1f);
                break;
        }
        enabled = false;
    }

    /// <summary>
    /// An obstacle with its own effect spawns it one unit above itself and hides only itself.
    /// A standalone one without an effect logs that and hides only itself, with no effect.
    /// Otherwise the parent MultiObstacle is hidden and its shared effect is placed one unit up and
    /// one unit back, or two units back for a triple. Simulate advances the effect slightly before
    /// Play.
    /// </summary>
    public void DestroyOnCollision() {
        GameObject go = null;
        if (onDestroyParticles != null) {
            go = PoolManager.Instance.GetPool(onDestroyParticles).GetElement().gameObject;
            go.transform.position = transform.position + new Vector3(0, 1, 0);
            go.transform.rotation = transform.rotation;
            gameObject.SetActive(false);
        } else {
            // A missing effect is logged only for standalone obstacles.
            if (multiObstacle == null) {
                Debug.LogError("[ERROR] The obstacle: " + name + " does not have destroyParticles assigned");
                gameObject.SetActive(false);
                DisableOnAction();
                return;
            }
            Transform parent = transform.parent;
            parent.gameObject.SetActive(false);
            go = PoolManager.Instance.GetPool(parent.GetComponent<MultiObstacle>().multiObstacleParticleDestroy, false).GetElement().gameObject;
            if(parent.GetComponent<MultiObstacle>().isTriple){
                go.transform.position = parent.position + new Vector3(0, 1, -2);                
            }
            else{
                go.transform.position = parent.position + new Vector3(0, 1, -1);
            }
            go.transform.rotation = parent.rotation;
        }
        if (go != null) {
            go.SetActive(true);
            go.GetComponent<ParticleSystem>().Simulate(.005f);
            go.GetComponent<ParticleSystem>().Play();
            DisableOnAction();
        }
    }

    /// <summary>
    /// Spawns the ray effect one unit above the hit point, facing the obstacle's forward direction.
    /// It also disables every collider under the obstacle, or under its MultiObstacle parent, so no
    /// further hits register. Nothing happens without rayParticles.
    /// </summary>
    public void FxOnCollision(Vector3 _position) {
        if (rayParticles != null) {
            GameObject go = null;
            go = PoolManager.Instance.GetPool(rayParticles).GetElement().gameObject;
            Transform target = transform;
            if (transform.parent.GetComponent<MultiObstacle>() != null) {
                target = transform.parent;
            }
            foreach (Collider collider in target.GetComponentsInChildren<Collider>()) {
                collider.enabled = false;
            }
            if (go != null) {                
                go.transform.position = _position + Vector3.up;
                go.transform.rotation = Quaternion.LookRotation(transform.forward);
                go.SetActive(true);
                go.GetComponent<ParticleSystem>().Simulate(.005f);
                go.GetComponent<ParticleSystem>().Play();
                DisableOnAction();
            }
        }
    }
}
