// The game scene's intro cutscenes as the scene holds them: the long intro (the first game of a
// start) and the short one (after a skip, and the later games) as uSequencer timelines whose events
// act on the intro's props, and whose closing event calls GameMode.IntroEnds and brings the HUD in;
// and the night scene's own intro (instanceIntroNight), which binds its timeline to the control
// point of the props it makes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    /// <summary>A sequence event that sends a message to its affected object when it fires, as the
    /// scene's "send message" events do (GameMode.IntroEnds, GameHudCanvas.Initialize).</summary>
    public class SendMessageEvent : USEventBase
    {
        public string message;

        public override void FireEvent() { AffectedObject.SendMessage(message); }

        public override void ProcessEvent(float runningTime) { }
    }

    public static class Cutscenes
    {
        public const float LongIntro = 4f;
        public const float ShortIntro = 2f;

        public static void RegisterPrefabs()
        {
            Player.RegisterPrefab("Game/IntroNightProps", () =>
            {
                GameObject props = new GameObject("IntroNightProps");
                GameScene.Child(props, "PoliceCar").AddComponent<MeshRenderer>();
                GameScene.Child(props, "ControlPoint").tag = "CC_ControlPoint";
                return GameScene.Blank(props);
            });
        }

        static T Event<T>(USSequencer sequence, string name, float time, GameObject affected, float duration = -1f) where T : USEventBase
        {
            T e = GameScene.Make<T>(sequence.gameObject, name);
            e.FireTime = time;
            e.Duration = duration;
            if (affected != null) e.AffectedObject = affected;
            return e;
        }

        /// <summary>The closing events: the run starts and the HUD comes in.</summary>
        static void Ends(USSequencer sequence, GameMode gameMode, GameHudCanvas hud)
        {
            sequence.Duration = sequence == gameMode.sequence1 ? LongIntro : ShortIntro;
            Event<SendMessageEvent>(sequence, "IntroEnds", sequence.Duration, gameMode.gameObject).message = "IntroEnds";
            Event<SendMessageEvent>(sequence, "HudIn", sequence.Duration, hud.gameObject).message = "Initialize";
        }

        static BezierSplineComponent Spline(GameObject parent, string name, params Vector3[] points)
        {
            BezierSplineComponent spline = GameScene.Make<BezierSplineComponent>(parent, name);
            foreach (Vector3 p in points)
                spline.Spline.points.Add(new BezierSpline.BezierPoint(p, p - Vector3.forward, p + Vector3.forward));
            return spline;
        }

        /// <summary>The intro of the day scene: the props under "INTRO" (GameMode hides it after the
        /// intro), the dropship the robot falls from, its flight over a spline, the hangar door's
        /// clip, the robot's input off during the long intro, the pilot's voice.</summary>
        public static void Intro(GameMode gameMode, GameHudCanvas hud, RunbotPlayer robot)
        {
            GameObject intro = new GameObject("INTRO");
            GameObject ship = GameScene.Child(intro, "Dropship");
            ship.AddComponent<MeshRenderer>();
            GameObject door = GameScene.Child(intro, "HangarDoor");
            Animation doorAnimation = door.AddComponent<Animation>();
            doorAnimation.clip = new AnimationClip { name = "DoorOpen" };
            GameObject holder = GameScene.Child(intro, "RobotHolder");

            USSequencer sequence = gameMode.sequence1;
            uMakeParent parent = Event<uMakeParent>(sequence, "ShipToHolder", 0f, ship);
            parent.newParent = holder.transform;
            parent.moveToParent = true;
            uMoveOverSpline flight = Event<uMoveOverSpline>(sequence, "ShipFlight", 0.5f, ship, 3f);
            flight.moveBezierSpline = Spline(intro, "FlightPath", new Vector3(-20f, 10f, 0f), new Vector3(-5f, 6f, 0f), new Vector3(2f, 3f, 0f));
            Event<uSampleAnimation>(sequence, "DoorOpen", 1f, door);
            Event<USDeactivateComponent>(sequence, "InputOff", 0f, robot.gameObject).components = new Behaviour[] { robot.GetComponent<RobotInput>() };
            USPlayAudioEvent voice = Event<USPlayAudioEvent>(sequence, "PilotVoice", 0.5f, intro);
            voice.audioClip = new AudioClip();
            voice.gameObject.AddComponent<ClearAudioSourceByLanguage>();
            Ends(sequence, gameMode, hud);
            Ends(gameMode.sequence2, gameMode, hud);
        }

        /// <summary>The night scene's intro: instanceIntroNight makes its props and binds the
        /// timeline (a camera fly-by over the props' control point) to it.</summary>
        public static void NightIntro(GameMode gameMode)
        {
            GameObject night = new GameObject("IntroNight");
            instanceIntroNight instance = night.AddComponent<instanceIntroNight>();
            instance.introPrefabs = new[] { GamePrefabs.Get("IntroNightProps") };
            // The long intro's timeline: the first game of a start plays it.
            USTimelineContainer container = GameScene.Make<USTimelineContainer>(gameMode.sequence1.gameObject, "NightTimeline");
            uMoveOverSpline move = GameScene.Make<uMoveOverSpline>(container.gameObject, "ControlPointPath");
            move.FireTime = 0f;
            move.Duration = 1.5f;
            move.moveBezierSpline = Spline(night, "NightPath", new Vector3(0f, 8f, -10f), new Vector3(0f, 4f, 10f));
            instance.container = container;
        }
    }
}
