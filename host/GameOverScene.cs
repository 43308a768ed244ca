// The end of a run in the game scene: the save-me pop-up with its countdown, the store pop-up it
// opens when coins fall short, the end-of-run summary (the scores resume) and the game over canvas
// it leads to. GameScene.Hud hands the HUD canvas here.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    internal static class GameOverUI
    {
        /// <summary>
        /// A pop-up that PopUpController opens by playing its clip: the Animator on a holder object,
        /// the pop-up itself an inactive child that the clip shows and hides (PopUpClip).
        /// </summary>
        static PopUpController PopUp(GameObject parent, string name)
        {
            GameObject holder = GameScene.Child(parent, name + "Animator");
            Animator anim = holder.AddComponent<Animator>();
            PopUpController popUp = GameScene.Make<PopUpController>(holder, name, false);
            popUp.anim = anim;
            popUp.nameAnimation = "PopUpIn";
            popUp.nameAnimationBack = "PopUpOut";
            PopUpClip clip = holder.AddComponent<PopUpClip>();
            clip.anim = anim;
            clip.target = popUp.gameObject;
            clip.open = popUp.nameAnimation;
            clip.back = popUp.nameAnimationBack;
            return popUp;
        }

        public static void Build(GameHudCanvas hud)
        {
            GameObject canvas = hud.gameObject;
            // The Facebook manager the summary asks (a second copy from an earlier scene removes itself).
            new GameObject("BravoFacebookManager").AddComponent<BravoFacebookManager>().facebookAppId = "runbot";
            hud.saveMePopUp = SaveMe(canvas, hud);

            hud.store = PopUp(canvas, "Store");
            Scenes.MenuText(hud.store.gameObject, "Title", "STORE");
            // Closing the store starts the save-me countdown again where the robot waits.
            SaveMePopUp saveMe = hud.saveMePopUp.GetComponent<SaveMePopUp>();
            PopUpController store = hud.store;
            Scenes.MenuButton(store.gameObject, "Button Close", "CLOSE", store.Close).onClick.AddListener(saveMe.changePause);

            hud.gameOver = GameOver(canvas, hud);
            hud.preGameOver = ScoresResume(canvas, hud, "PreGameOver");
            hud.preGameOverOnline = ScoresResume(canvas, hud, "PreGameOverOnline");
            GameOverRewards.MiniCards(canvas);
        }

        /// <summary>"YOU DIED!": the bar counts down; the button saves the robot for coins (or a video).</summary>
        static GameObject SaveMe(GameObject canvas, GameHudCanvas hud)
        {
            GameObject go = GameScene.Child(canvas, "SaveMePopUp", false);
            SaveMePopUp saveMe = go.AddComponent<SaveMePopUp>();
            saveMe.time = 5f;
            saveMe.bar = GameScene.Make<Image>(go, "Bar");
            Scenes.MenuText(go, "Title", "YOU DIED!");
            Button button = Scenes.MenuButton(go, "Button SaveMe", "SAVE ME!", saveMe.PressSaveMe);
            GameScene.Child(button.gameObject, "video");
            Scenes.MenuText(button.gameObject, "WatchVideo", "Watch Video");
            return go;
        }

        /// <summary>The end-of-run summary: the run's distance (or the gap to the next friend), then CONTINUE.</summary>
        static PopUpController ScoresResume(GameObject canvas, GameHudCanvas hud, string name)
        {
            PopUpController popUp = PopUp(canvas, name);
            GameObject go = popUp.gameObject;
            Scenes.MenuText(go, "Title", "WELL DONE!");
            Scenes.MenuText(go, "Passed", "You just passed");
            ScoresResumeCanvas resume = go.AddComponent<ScoresResumeCanvas>();
            resume.popUpOnePos = PopUp(go, "PopUpOnePos");
            resume.currentDistanceValue = Scenes.MenuText(go, "CurrentDistance", "");
            resume.friendPhoto = GameScene.Make<Image>(go, "Photo");
            resume.facebookChild = GameScene.Child(go, "Button Facebook Connect").transform;
            resume.coins = GameScene.Child(go, "Coins");
            GameObject gameOver = hud.gameOver;
            resume.continueCanvas = Scenes.MenuButton(go, "Button Continue", "CONTINUE", () =>
            {
                popUp.Close();
                gameOver.SetActive(true);
            });
            return popUp;
        }

        /// <summary>The game over: the cards when boxes were picked in the run, else the level up.</summary>
        static GameObject GameOver(GameObject canvas, GameHudCanvas hud)
        {
            GameObject go = GameScene.Child(canvas, "GameOver", false);
            GameOverCanvas gameOver = go.AddComponent<GameOverCanvas>();
            gameOver.renderPanel = hud.renderPanel;
            gameOver.Cards = PopUp(go, "Cards");
            gameOver.LevelUp = PopUp(go, "LevelUp");
            GameOverRewards.LevelUp(gameOver.LevelUp, hud);
            GameOverRewards.Cards(gameOver.Cards, hud, gameOver.LevelUp);
            return go;
        }
    }

    /// <summary>
    /// Stands in for a pop-up's open and close clips: when its Animator switches to the open state
    /// the pop-up shows, to the close state it hides, as the clips' active curves would do.
    /// </summary>
    public class PopUpClip : MonoBehaviour
    {
        public Animator anim;
        public GameObject target;
        public string open;
        public string back;
        string seen = "";

        void LateUpdate()
        {
            AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
            string now = state.IsName(open) ? open : state.IsName(back) ? back : "";
            if (now == seen) return;
            seen = now;
            if (now == open) target.SetActive(true);
            else if (now == back) target.SetActive(false);
        }
    }
}
