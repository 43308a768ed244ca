// The game over's way into the pose editor: the level up's NEXT button, wired to
// GameHudCanvas.GoToScenePoseEditor (the pose editor when signed in with a friend surpassed, else
// the main menu). The inventory's way in is its POSE button (MenuExtras).
using UnityEngine;

namespace Host
{
    internal static class PoseEditorRoutes
    {
        public static void GameOver(GameHudCanvas hud)
        {
            GameObject levelUp = hud.gameOver.GetComponent<GameOverCanvas>().LevelUp.gameObject;
            Scenes.MenuButton(levelUp, "Button Next", "NEXT", hud.GoToScenePoseEditor);
        }
    }
}
