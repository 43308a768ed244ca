/*
 * Deactivates its GameObject once the attached particle system stops playing, so one-shot effects
 * switch themselves off.
 */
using UnityEngine;

public class DisableParticles : MonoBehaviour {

    private ParticleSystem cacheParticleSystem;

    // Use this for initialization
    void Awake() {
        cacheParticleSystem = GetComponent<ParticleSystem>();	
    }
	
    // Update is called once per frame
    void Update() {
        if (!cacheParticleSystem.isPlaying) {
            gameObject.SetActive(false);
        }
    }
}
