// The menu's mechanical arms as the hangar holds them: each arm (MehcanicalArms) has its sparks,
// the spark light that flashes and an audio source; its idle animation's events (StartSoldering,
// MechanicMovement) make the sparks fly and the motors sound.
using UnityEngine;

namespace Host
{
    static class MenuCutscene
    {
        public static void Arm(GameObject arm)
        {
            arm.AddComponent<AudioSource>();
            MehcanicalArms mechanical = arm.AddComponent<MehcanicalArms>();
            mechanical.sparks = GameScene.Make<ParticleSystem>(arm, "Sparks");
            mechanical.sparkLight = GameScene.Make<Light>(arm, "SparkLight").gameObject;
            mechanical.sparkLight.AddComponent<Animation>().clip = new AnimationClip { name = "SparkFlash" };
        }
    }
}
