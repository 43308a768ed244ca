// The main menu's side jobs: the robot's bones (where armor parts go) and visual upgrades, the
// inventory of skins, the upgrades badge, the store, the difficulty toggle, the quality-bound
// objects and the share button.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>A localized label: a TextMesh whose text is the key BravoTextMesh translates in Awake.</summary>
        static BravoTextMesh MenuLabel(GameObject parent, string name, string key, bool active = true)
        {
            GameObject go = GameScene.Child(parent, name, active);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<TextMesh>().text = key;
            BravoTextMesh label = go.AddComponent<BravoTextMesh>();
            label.localizable = true;
            label.dimensions = new Vector2(4f, 1f);
            return label;
        }

        static void MenuExtras(GameObject canvas, GameObject content, GameObject robot, GameObject camera)
        {
            // The robot's bones, which armor parts named "<Armor><Bone>" are attached to, and the
            // visual upgrades on them (ConfigureRobotParts shows those bought).
            GameObject chest = GameScene.Child(robot, "Chest");
            GameObject head = GameScene.Child(chest, "Head");
            ConfigureRobotParts parts = robot.AddComponent<ConfigureRobotParts>();
            parts.upgradeChest = GameScene.Child(chest, "UpgradeChest");
            parts.upgradeHead = GameScene.Child(head, "UpgradeHead");
            parts.upgradeShoulderLeft = GameScene.Child(chest, "UpgradeShoulderLeft");
            parts.upgradeShoulderRight = GameScene.Child(chest, "UpgradeShoulderRight");
            parts.upgradeArmLeft = GameScene.Child(chest, "UpgradeArmLeft");
            parts.upgradeArmRight = GameScene.Child(chest, "UpgradeArmRight");
            parts.upgradeLegUpperLeft = GameScene.Child(robot, "UpgradeLegUpperLeft");
            parts.upgradeLegUpperRight = GameScene.Child(robot, "UpgradeLegUpperRight");
            parts.upgradeLegLowerLeft = GameScene.Child(robot, "UpgradeLegLowerLeft");
            parts.upgradeLegLowerRight = GameScene.Child(robot, "UpgradeLegLowerRight");

            // The inventory: the unlocked skins, left and right.
            GameObject inventory = GameScene.Child(canvas, "InventoryPopUp", false);
            InventoryCanvas inventoryCanvas = inventory.AddComponent<InventoryCanvas>();
            inventoryCanvas.number = MenuText(inventory, "NewSkins", "");
            inventoryCanvas.contSkin = MenuText(inventory, "SkinsCount", "");
            MenuButton(inventory, "Button Skin Left", "<", () => inventoryCanvas.ChangeSkin(false));
            MenuButton(inventory, "Button Skin Right", ">", () => inventoryCanvas.ChangeSkin(true));
            MenuButton(inventory, "Button Inventory Back", "BACK", () => inventory.SetActive(false));
            MenuButton(inventory, "Button Pose Editor", "POSE", inventoryCanvas.PoseEditor);
            MenuButton(content, "Button Inventory", "INVENTORY", () => inventory.SetActive(true));

            // The upgrades badge: how many upgrades can be bought now (all categories).
            GameObject badge = GameScene.Child(content, "UpgradesBadge");
            badge.AddComponent<MeshRenderer>();
            GameObject quantity = GameScene.Child(badge, "Quantity");
            quantity.AddComponent<MeshRenderer>();
            quantity.AddComponent<TextMesh>();
            badge.AddComponent<UpgradesAvailableBadge>().category = RunbotSaveGame.SHOP_CATEGORIES.NONE;

            // The store: four battery packs with their prices.
            GameObject store = GameScene.Child(canvas, "StorePopUp", false);
            PurchaseController purchase = store.AddComponent<PurchaseController>();
            purchase.coinText = MenuText(store, "Coins", "");
            purchase.coins = GameScene.Child(store, "CoinPacks");
            purchase.cards = GameScene.Child(store, "CardPacks", false);
            string[] amounts = { "200", "600", "2900", "5000" };
            Text[] prices = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject pack = GameScene.Child(purchase.coins, "Pack" + (i + 1));
                MenuText(pack, "Title", "Pack " + (i + 1) + "\n");
                MenuText(pack, "Amount", amounts[i]);
                prices[i] = MenuText(pack, "Price", "");
                string sku = "com.marvelous.runbot.batterypack" + (i + 1);
                MenuButton(pack, "Button Buy Pack" + (i + 1), "BUY", () => purchase.PurchaseAndroid1(sku));
            }
            purchase.Prices1 = prices[0];
            purchase.Prices2 = prices[1];
            purchase.Prices3 = prices[2];
            purchase.Prices4 = prices[3];
            purchase.buttonChange = MenuButton(store, "Button Change", "Coins", purchase.Selector).GetComponentInChildren<Text>(true);
            MenuButton(store, "Button Store Back", "BACK", () => store.SetActive(false));
            MenuButton(content, "Button Store", "STORE", () => store.SetActive(true));

            // The difficulty toggle (a mesh button): hard or normal.
            GameObject difficulty = GameScene.Child(content, "Toggle Difficulty");
            difficulty.AddComponent<BoxCollider>();
            difficulty.AddComponent<MeshButton>();
            ToggleDifficultyButton toggle = difficulty.AddComponent<ToggleDifficultyButton>();
            toggle.enableColor = Color.white;
            toggle.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            toggle.option1Background = GameScene.Child(difficulty, "Hard").AddComponent<exSpriteBorder>();
            toggle.option2Background = GameScene.Child(difficulty, "Normal").AddComponent<exSpriteBorder>();
            MenuLabel(toggle.option1Background.gameObject, "Label", "DIFFICULTY_HARD");
            MenuLabel(toggle.option2Background.gameObject, "Label", "DIFFICULTY_NORMAL");

            // Quality: the post effects follow the tier, the bloom is off at Medium and below, the
            // hangar's extra particles are gone at Medium and below, and a slow device lowers the tier.
            camera.AddComponent<MobileBloom>();
            camera.AddComponent<QualityAutoConfig>();
            QualitySettingsDeactivateComponent bloomOff = camera.AddComponent<QualitySettingsDeactivateComponent>();
            bloomOff.deactivateOn = QualitySettingsConfigurator.Quality.Medium;
            bloomOff.componentsToDeactivate = new Behaviour[] { camera.GetComponent<MobileBloom>() };
            GameScene.Child(null, "HangarDust").AddComponent<QualitySettingsDeactivateObject>().deactivateOn = QualitySettingsConfigurator.Quality.Medium;
            GameScene.Child(null, "QualityCheck").AddComponent<FPSQualityAutoSetting>().minAcceptableFramerate = 30f;

            // The share button: its first use grants coins once.
            GameObject share = GameScene.Child(content, "Button Share");
            ChangeTextF shareText = share.AddComponent<ChangeTextF>();
            shareText.firsTime = MenuLabel(share, "FirstTime", "SHARE_FIRST_TIME").gameObject;
            shareText.otherTime = MenuLabel(share, "OtherTime", "SHARE").gameObject;
            share.AddComponent<Button>().onClick.AddListener(shareText.FirstTimeShare);
        }
    }
}
