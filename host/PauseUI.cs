// The HUD's pause as the scene wires it: the uGUI pause button (MoneyPauseGamePlay's ButtonPause,
// hidden in the first game) opens the pause pop-up and arms the resume; the pop-up's Resume button
// closes it and starts MoneyPauseGamePlay's countdown, at whose end time runs again. (The old
// sprite HUD's PauseButton has no listener in the game's code: nothing subscribes its onTouch.)
using UnityEngine.UI;

namespace Host
{
    static class PauseUI
    {
        public static void Build(GameHudCanvas hud)
        {
            MoneyPauseGamePlay money = hud.hudMoneyPause;
            Button pause = money.buttonPause.gameObject.AddComponent<Button>();
            pause.onClick.AddListener(hud.PauseAction);
            pause.onClick.AddListener(money.ActiveResumeGame);

            PanelPauseCanvas popUp = hud.popUpPause;
            popUp.buttonPause.gameObject.name = "ResumeButton";
            Button resume = popUp.buttonPause.gameObject.AddComponent<Button>();
            resume.onClick.AddListener(hud.PauseAction);
            resume.onClick.AddListener(money.ActiveResumeGame);
        }
    }
}
