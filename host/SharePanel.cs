// The game over's share panel of the sprite HUD (GameOverLeaderboardPanel): the post-score
// button, which is also the button of the one-time share reward, the Everyplay button and the
// login text. Only GameOverHud's panel carousel opens it, and nothing in the game opens
// GameOverHud (the uGUI game over took its place), so it is built on demand (tests) under the
// given parent.
using UnityEngine;

namespace Host
{
    public static class SharePanel
    {
        public const string RewardId = "FacebookShareReward";

        static SpriteBorderButton Button(GameObject parent, string name)
        {
            GameObject go = GameScene.Child(parent, name);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<exSpriteBorder>();
            return go.AddComponent<SpriteBorderButton>();
        }

        static BravoText Label(GameObject parent, string name)
        {
            GameObject go = GameScene.Child(parent, name);
            go.AddComponent<TextMesh>();
            return go.AddComponent<BravoTextMesh>();
        }

        public static GameOverLeaderboardPanel Build(GameObject parent)
        {
            GameObject go = GameScene.Child(parent, "GameOverLeaderboardPanel");
            go.SetActive(false);
            GameOverLeaderboardPanel panel = go.AddComponent<GameOverLeaderboardPanel>();
            panel.title = Label(go, "Title");
            panel.facebookText = Label(go, "FacebookText");
            panel.loginBackground = GameScene.Child(go, "LoginBackground");
            panel.everyPlayButton = Button(go, "Button Everyplay");

            SpriteBorderButton post = Button(go, "Button Post Scores");
            panel.postScores = post.gameObject.AddComponent<FacebookPost>();
            panel.postScores.facebookActionButton = post;
            panel.postScores.titleKey = "POST_SCORES_TITLE";
            panel.postScores.linkUrl = "https://play.google.com/store/apps/details?id=local.runner";
            panel.postScores.imageUrl = "https://example.com/icon.png";

            GameObject rewardGo = GameScene.Child(go, "ShareReward");
            FacebookReward reward = rewardGo.AddComponent<FacebookReward>();
            reward.buttonOpenDialog = post;
            reward.coinType = RunbotSaveGame.COIN_TYPES.Soft;
            reward.quantity = 50;
            reward.rewardId = RewardId;
            reward.oneTime = true;
            reward.coinsText = Label(rewardGo, "Coins");
            reward.rewardType = FacebookReward.ACTION_TO_REWARD.DIALOG;
            panel.reward = reward;
            return panel;
        }
    }
}
