// The game over's two pop-ups that GameOverCanvas opens: the level up (GameOverLevelUpCanvas with
// its level bar, power-up bars, level-up and "get it now" buttons, the double-coins video button,
// the level's box reward with its pop-up and the armor informer) and the cards (GameOverCards: the
// keys, nine cards, the reward pop-up); and the HUD's mini cards (CardView) of the power-ups that a
// run starts with.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    internal static class GameOverRewards
    {
        /// <summary>A blank sprite of that name (no art), distinct from every other.</summary>
        static Sprite Blank(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>Every public Sprite field of the component gets a blank sprite named after it.</summary>
        static void Sprites(Component component)
        {
            foreach (FieldInfo field in component.GetType().GetFields())
                if (field.FieldType == typeof(Sprite)) field.SetValue(component, Blank(field.Name));
        }

        /// <summary>The mini cards of the HUD: one slot for each power-up card.</summary>
        public static void MiniCards(GameObject canvas)
        {
            GameObject go = GameScene.Child(canvas, "MiniCards", false);
            CardView view = go.AddComponent<CardView>();
            Sprites(view);
            view.cards = new Image[18];
            for (int i = 0; i < view.cards.Length; i++) view.cards[i] = GameScene.Make<Image>(go, "MiniCard" + (i + 1), false);
            go.SetActive(true);
        }

        /// <summary>A bar of the level up: its fill, its value and what the level up adds to it.</summary>
        static Image Bar(GameObject parent, string name, out Text value, out Text increment)
        {
            Image bar = GameScene.Make<Image>(parent, name);
            value = Scenes.MenuText(bar.gameObject, "Value", "");
            increment = Scenes.MenuText(bar.gameObject, "Increment", "");
            return bar;
        }

        /// <summary>The robot that the pop-ups dress with the rewards, in the HUD's render panel (one for both).</summary>
        static Transform Robot(GameHudCanvas hud)
        {
            Transform made = hud.renderPanel.transform.Find("RobotCustomize");
            if (made != null) return made;
            GameObject robot = GameScene.Child(hud.renderPanel, "RobotCustomize");
            GameScene.Child(robot, "Body").AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "RobotCyborgMenu" };
            return robot.transform;
        }

        public static void LevelUp(PopUpController popUp, GameHudCanvas hud)
        {
            GameObject go = popUp.gameObject;
            GameOverLevelUpCanvas canvas = go.AddComponent<GameOverLevelUpCanvas>();
            canvas.coinsEarned = Scenes.MenuText(go, "CoinsEarned", "0");
            canvas.experience = Scenes.MenuText(go, "Experience", "0");
            canvas.distance = Scenes.MenuText(go, "Distance", "0");
            canvas.currentLevel = Scenes.MenuText(go, "CurrentLevel", "");
            canvas.nextLevel = Scenes.MenuText(go, "NextLevel", "");
            canvas.coinsForNextLevel = Scenes.MenuText(go, "CoinsForNextLevel", "");
            canvas.levelBar = GameScene.Make<Image>(go, "LevelBar");
            canvas.energyBar = Bar(go, "Resistance", out canvas.textEnergyBar, out canvas.textEnergyInc);
            canvas.jetPackBar = Bar(go, "Jetpack", out canvas.textJetPackBar, out canvas.textJetPackInc);
            canvas.magneticBar = Bar(go, "Magnet", out canvas.textMagneticBar, out canvas.textMagneticInc);
            canvas.coinMultiplierBar = Bar(go, "CoinVal", out canvas.textCoinMultiplierBar, out canvas.textCoinMultiplierInc);
            canvas.distanceMultiplierBar = Bar(go, "MDistance", out canvas.textDistanceMultiplierBar, out canvas.textDistanceMultiplierInc);
            canvas.speedMultiplierBar = Bar(go, "Velocity", out canvas.textSpeedMultiplierBar, out canvas.textSpeedMultiplierInc);
            canvas.colorYellow = Blank("ColorYellow");
            canvas.colorDefault = Blank("ColorDefault");

            // UNLOCK buys the next level; GET IT NOW ends its construction (through the video while it runs).
            canvas.levelUp = Scenes.MenuButton(go, "Button LevelUp", "UNLOCK", canvas.PressButtonNextLevel);
            canvas.levelUp.gameObject.AddComponent<Image>();
            canvas.levelUp.gameObject.AddComponent<Animator>();
            canvas.textLevelUp = canvas.levelUp.GetComponentInChildren<Text>(true);
            canvas.buttonLock = Blank("ButtonLock");
            canvas.buttonUnLock = Blank("ButtonUnLock");
            canvas.activeButton = Color.white;
            canvas.inactiveColor = Color.grey;
            canvas.ButtonUnlockSound = canvas.levelUp.gameObject.AddComponent<FXSoundPlayer>();
            canvas.ButtonUnlockSound.clips = new List<AudioClip> { new AudioClip(), new AudioClip() };
            GameObject getItNow = GameScene.Child(go, "Button GetItNow", false);
            canvas.getItNow = getItNow.AddComponent<Button>();
            canvas.getItNow.onClick.AddListener(() => canvas.WatchVideoGetItNow(getItNow));
            Scenes.MenuText(getItNow, "Text", "GET IT NOW!");
            canvas.textTimeGetItNow = Scenes.MenuText(getItNow, "Time", "");
            canvas.spriteVideo = GameScene.Child(getItNow, "video");
            canvas.timeToConstruction = 30;
            // DOUBLE: the run's coins once more for a video.
            Button watchVideo = null;
            watchVideo = Scenes.MenuButton(go, "Button Double", "DOUBLE", () => canvas.WatchVideoLevelUp(watchVideo.gameObject));
            GameScene.Child(watchVideo.gameObject, "video");

            canvas.loadingVideoPupUp = hud.loadingVideoPupUp;
            canvas.storePopUp = hud.store;
            canvas.cameraRender = GameScene.Child(go, "CameraRender", false);
            canvas.block = GameScene.Child(go, "Block", false);
            canvas.buttonRun = Scenes.MenuButton(go, "Button Run", "RUN", hud.RestryGame).gameObject;
            canvas.buttonHome = Scenes.MenuButton(go, "Button Home", "HOME", hud.GoToMainMenuScene).gameObject;
            canvas.particleCoin = Particles(go, canvas.coinsEarned.transform);

            // "You are now level n": its clip plays, then the box reward's pop-up opens.
            canvas.levelUpInformer = GameScene.Child(go, "LevelUpInformer", false);
            canvas.levelUpInformer.AddComponent<Animator>();
            Scenes.MenuText(canvas.levelUpInformer, "Level", "You are now");
            canvas.levelUpInformerScript = canvas.levelUpInformer.AddComponent<LevelUpInformer>();

            canvas.armorInformer = ArmorInformer(go, canvas.levelBar);
            Box(go, canvas, hud);
        }

        /// <summary>The coins' particles that fly from the earned coins to the bank.</summary>
        static ParticleForceEditor Particles(GameObject parent, Transform to)
        {
            ParticleForceEditor particles = GameScene.Make<ParticleSystem>(parent, "CoinsParticles").gameObject.AddComponent<ParticleForceEditor>();
            particles.destinyCoins = to;
            particles.destinyAnimation = GameScene.Make<Animator>(parent, "CoinsAnimator");
            particles.particlesToMove = 10;
            return particles;
        }

        /// <summary>The next armor: its picture and the level that unlocks it.</summary>
        static ArmorInformer ArmorInformer(GameObject parent, Image levelBar)
        {
            GameObject go = GameScene.Child(parent, "ArmorInformer", false);
            go.AddComponent<Animator>();
            ArmorInformer informer = go.AddComponent<ArmorInformer>();
            informer.backGround = go.AddComponent<Image>();
            informer.backGroundButton = go.AddComponent<Button>();
            for (int i = 1; i <= 5; i++) informer.armors.Add(Blank("Armor" + i));
            informer.armorImage = GameScene.Make<Image>(go, "Armor");
            informer.ExperienceBar = levelBar;
            informer.levelToUnlock = Scenes.MenuText(go, "LevelToUnlock", "");
            informer.infoTextArmor = Scenes.MenuText(go, "Info", "");
            go.SetActive(true);
            return informer;
        }

        /// <summary>
        /// The level's box reward, a child of the level up (BoxReward reads the canvas on its parent):
        /// levels 0 to 29 in its table, each needing 100 m more than the one before and raising one
        /// power-up; coins, a material or a special skin by turns, armor every fifth level.
        /// </summary>
        static void Box(GameObject parent, GameOverLevelUpCanvas canvas, GameHudCanvas hud)
        {
            GameObject go = GameScene.Child(parent, "BoxReward");
            BoxReward box = go.AddComponent<BoxReward>();
            box.levelDataDesign = ScriptableObject.CreateInstance<Graph>();
            box.levelDataDesign.levels = new List<ElementMeters>();
            RewardType[] types = { RewardType.NONE, RewardType.MATERIAL, RewardType.SPECIAL_SKIN };
            PowType[] pows = (PowType[])System.Enum.GetValues(typeof(PowType));
            for (int i = 0; i < 30; i++)
            {
                ElementMeters meters = ScriptableObject.CreateInstance<ElementMeters>();
                meters.Init(i, 100f * i);
                box.levelDataDesign.levels.Add(meters);
                box.deterministicRewards.Add(new RewardData { type = types[i % 3], powReward = new List<PowReward> { new PowReward(pows[i % pows.Length]) } });
            }
            box.levelDataDesign.maxLevels = 30;
            box.rewardBoxConfig = new RewardBoxConfig { moneyRewardBase = 50, skinsCanBeUnlockedPerRange = 2, specialSkinsStartLevel = 10, specialSkinsCanBeUnlockedPerRange = 1, levelsRangeForArmorReward = 5 };
            box.robotCustomize = Robot(hud);
            box.armorInformer = canvas.armorInformer;

            GameObject changer = GameScene.Child(go, "CustomizerChanger", false);
            changer.AddComponent<Animation>();
            box.customizationChanger = changer.AddComponent<CustomizerChangerEffects>();
            box.customizationChanger.hitFloor = GameScene.Child(changer, "HitFloor");
            box.customizationChanger.enableCustomizer = GameScene.Child(changer, "EnableCustomizer");
            changer.SetActive(true);

            // The reward's pop-up: armor with OK, a skin or material to equip or sell; the clips'
            // last frames close it (ClosePopUpAnim, the host's send).
            GameObject info = GameScene.Child(parent, "PopUpInfoBoxReward", false);
            info.AddComponent<Animator>();
            PopUpInfoBoxReward popUpInfo = info.AddComponent<PopUpInfoBoxReward>();
            Sprites(popUpInfo);
            popUpInfo.armorSprites = new List<Sprite>();
            popUpInfo.rewardImage = GameScene.Make<Image>(info, "Reward");
            popUpInfo.imageReward = popUpInfo.rewardImage;
            popUpInfo.textValue = Scenes.MenuText(info, "Value", "");
            popUpInfo.textValueShell = Scenes.MenuText(info, "ValueSell", "");
            popUpInfo.panelGift = GameScene.Child(parent, "Gift");
            popUpInfo.cameraRender = canvas.cameraRender;
            popUpInfo.store = hud.store;
            popUpInfo.takeButton = Scenes.MenuButton(info, "Button Equip", "EQUIP", () => { box.ControlEquipmentWhenEquip(); popUpInfo.PlayAnimation("PopUpBoxSkinEquip"); });
            popUpInfo.sellButton = Scenes.MenuButton(info, "Button Sell", "SELL", () => { box.ControlEquipmentWhenSell(); popUpInfo.PlayAnimation("PopUpBoxSkinSell"); }).gameObject;
            popUpInfo.okButton = Scenes.MenuButton(info, "Button Ok", "OK", popUpInfo.CloseArmorPopUp);
            box.popUpInfo = popUpInfo;
        }

        /// <summary>
        /// The cards: a key opens a card (its clip's events, the host's send, end it: the card's
        /// OnAnimationFinish, then the InterPopUp's OnInterFinish opens the reward pop-up for a skin).
        /// </summary>
        public static void Cards(PopUpController popUp, GameHudCanvas hud, PopUpController levelUp)
        {
            GameObject go = popUp.gameObject;
            GameOverCards cards = go.AddComponent<GameOverCards>();
            Sprites(cards);
            cards.popUpController = popUp;
            cards.robotCustom = Robot(hud);
            cards.trys = Scenes.MenuText(go, "Keys", "0");
            cards.colorAux = Color.white;
            cards.tutorialRewards = new List<RewardType> { RewardType.POWERUP, RewardType.NONE, RewardType.MATERIAL };
            cards.particleCoinAnim = Particles(go, cards.trys.transform);

            GameObject inter = GameScene.Child(go, "InterPopUp", false);
            inter.AddComponent<Animator>();
            cards.InterPSprite = GameScene.Make<Image>(inter, "Sprite");
            cards.InterPText = Scenes.MenuText(inter, "Text", "");
            CardAnimationEvent interEvents = inter.AddComponent<CardAnimationEvent>();
            interEvents.gameOverCard = cards;
            interEvents.InterPopUp = inter;

            for (int i = 1; i <= 9; i++)
            {
                GameObject card = GameScene.Child(go, "Card" + i);
                card.AddComponent<Image>();
                card.AddComponent<Animator>().enabled = false;
                CardAnimationEvent events = card.AddComponent<CardAnimationEvent>();
                events.gameOverCard = cards;
                events.InterPopUp = inter;
                Image face = GameScene.Make<Image>(card, "Button Card" + i);
                face.gameObject.AddComponent<Button>().onClick.AddListener(() => cards.OnClickedGift(face));
                Scenes.MenuText(card, "Text", "");
            }

            // The reward pop-up: a skin is taken for half its price or sold for all of it.
            GameObject info = GameScene.Child(go, "PopUpInfo", false);
            PopUpInfoCanvas reward = info.AddComponent<PopUpInfoCanvas>();
            Sprites(reward);
            reward.imageReward = GameScene.Make<Image>(info, "Reward");
            reward.textValue = Scenes.MenuText(info, "Value", "");
            reward.textValueShell = Scenes.MenuText(info, "ValueSell", "");
            reward.panelGift = GameScene.Child(go, "Gift");
            reward.cameraRender = GameScene.Child(go, "CameraRender", false);
            reward.store = hud.store;
            Scenes.MenuButton(info, "Button Take", "EQUIP", reward.TakeHandler);
            reward.sellButton = Scenes.MenuButton(info, "Button Sell", "SELL", () => { reward.SellHandler(); cards.SellSkin(); }).gameObject;
            cards.popUp = reward;

            Button watchVideo = null;
            watchVideo = Scenes.MenuButton(go, "Button WatchVideo", "GET!", () => cards.OnClickedWatchVideo(watchVideo.gameObject));
            cards.watchVideoButton = watchVideo.gameObject;
            cards.continueButton = Scenes.MenuButton(go, "Button CardsContinue", "CONTINUE", () => { popUp.Close(); levelUp.Open(); }).gameObject;
            Button spend = null;
            spend = Scenes.MenuButton(go, "Button SpendCoins", "300", () => cards.OnClickedSpendMoney(spend.gameObject));
        }
    }
}
