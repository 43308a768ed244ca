// The services the game keeps across scenes (Facebook session, analytics, local notifications,
// Everyplay) and the main menu's Facebook parts: the connect button, the settings' disconnect
// button and the friends' leaderboard with its invite buttons.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    internal static class Services
    {
        public const string FacebookAppId = "local-app";

        /// <summary>One object made at the splash and kept on every load, as the first scene's
        /// managers are.</summary>
        public static void Build()
        {
            GameObject go = new GameObject("Services");
            BravoFacebookManager facebook = go.AddComponent<BravoFacebookManager>();
            facebook.facebookAppId = FacebookAppId;
            facebook.readPermissions = new[] { "user_about_me", "user_games_activity", "friends_games_activity" };
            facebook.writePermissions = new[] { "publish_actions" };
            go.AddComponent<RunbotFacebookActions>();
            go.AddComponent<AnalyticsApp>();
            go.AddComponent<NManager>();
            go.AddComponent<BravoEveryplayManager>();
            go.AddComponent<RunbotNotificationManager>();
            Object.DontDestroyOnLoad(go);
        }

        /// <summary>The menu's Facebook parts: content is the menu's main panel, settings the
        /// panel with the sound toggles.</summary>
        public static void Menu(GameObject canvas, GameObject content, GameObject settings)
        {
            // The panel that the first login's coins fly from: kept inactive in the menu.
            ScoresResumeCanvas scorePanel = GameScene.Child(canvas, "ScoresResume", false).AddComponent<ScoresResumeCanvas>();

            GameObject connect = GameScene.Child(content, "Button Facebook Connect");
            FacebookLoginButtonCanvas login = connect.AddComponent<FacebookLoginButtonCanvas>();
            login.parent = content;
            login.extraCoins = Scenes.MenuText(connect, "ExtraCoins", "+200").gameObject;
            login.scorePanel = scorePanel;
            Button connectButton = connect.AddComponent<Button>();
            Scenes.MenuText(connect, "Text", "CONNECT");
            connectButton.onClick.AddListener(login.LoginButtonPressed);
            connectButton.onClick.AddListener(() => login.FacebookButton("menu"));

            GameObject disconnect = GameScene.Child(settings, "Button Facebook Disconect");
            FacebookLogoutButtonCanvas logout = disconnect.AddComponent<FacebookLogoutButtonCanvas>();
            logout.butonLogin = login;
            logout.label = Scenes.MenuText(disconnect, "Text", "Connect");
            disconnect.AddComponent<Button>().onClick.AddListener(logout.FacebookButtonPressed);

            // The friends' leaderboard: it shows itself once the session has all its info.
            GameObject board = GameScene.Child(content, "FacebookScores");
            FacebookScoresCanvas scores = board.AddComponent<FacebookScoresCanvas>();
            scores.animations = board.AddComponent<PopUpController>();
            scores.animations.anim = board.AddComponent<Animator>();
            scores.animations.nameAnimation = "Open";
            scores.inviteMsgKey = "FACEBOOK_INVITE_MSG";
            scores.title = "FACEBOOK_INVITE_TITLE";
            scores.maxRows = 5;
            scores.Rows = new FacebookScoreRowCanvas[scores.maxRows];
            for (int i = 0; i < scores.Rows.Length; i++)
                scores.Rows[i] = Row(GameScene.Child(board, "Row" + (i + 1), false));
            scores.fiendT = Row(GameScene.Child(board, "NextFriend", false));
            Scenes.MenuButton(board, "Button Invite", "INVITE", scores.FacebookInvite);
            Scenes.MenuButton(board, "Button Request", "ASK FRIENDS", scores.TestInviteFacebook);
        }

        static FacebookScoreRowCanvas Row(GameObject go)
        {
            FacebookScoreRowCanvas row = go.AddComponent<FacebookScoreRowCanvas>();
            row.facebookPicture = GameScene.Child(go, "Picture").AddComponent<Image>();
            row.leaderboardPosition = Scenes.MenuText(go, "Position", "");
            row.userScore = Scenes.MenuText(go, "Score", "");
            return row;
        }

        /// <summary>The in-run friends' board of the HUD (FacebookScores): active in the scene, it
        /// hides itself at Start while no session has its info.</summary>
        public static FacebookScores HudScores(GameObject parent)
        {
            FacebookScores scores = GameScene.Make<FacebookScores>(parent, "FacebookScores");
            scores.maxRows = 3;
            scores.rowSeparation = 1f;
            scores.exampleRow = HudRow(scores.gameObject, "Row");
            scores.userScoreRow = HudRow(scores.gameObject, "UserRow");
            scores.fiendT = HudRow(scores.gameObject, "NextFriend");
            return scores;
        }

        static FacebookScoreRow HudRow(GameObject parent, string name)
        {
            FacebookScoreRow row = GameScene.Make<FacebookScoreRow>(parent, name, false);
            row.facebookPicture = GameScene.Make<MeshRenderer>(row.gameObject, "Picture").gameObject;
            row.facebookPicture.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            row.leaderboardPosition = GameScene.Label(row.gameObject, "Position", true);
            row.userName = GameScene.Label(row.gameObject, "Name", true);
            row.userScore = GameScene.Label(row.gameObject, "Score", true);
            return row;
        }
    }
}
