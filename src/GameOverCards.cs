/*
 * Runs a game-over card screen where the player spends keys to flip cards, and each card gives
 * coins, a run power-up or a skin that can be previewed, kept or sold. Keys come from boxes picked
 * up in the run (read in OnEnable), from spending battery cells, or from a rewarded-video flow
 * that goes either through an Android activity callback or a Fyber rewarded video. OnClickedGift
 * draws a reward type and hands it to PowerUpRan, the coin branch or the skin branch. It also
 * stores the card's Animator in anim, which acts as a lock until AnimatorPopUpCardOpen releases it
 * through UnAnim. RefreshKeys runs after every key change. When keys run out, it shows the
 * continue and video buttons, clears the first-time flags and saves the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using ElmeNex.Utils.Reward;
using GameAnalyticsSDK;
using FyberPlugin;

/// <summary>
/// A UI component for the card screen that keeps the key count, the last drawn reward and the
/// video-ad subscriptions in instance fields.
/// </summary>
public class GameOverCards : MonoBehaviour
{
    /// <summary>
    /// Shows the key count. OnEnable first writes the battery-cell total here, but the RefreshKeys
    /// call later in OnEnable overwrites it with the key count.
    /// </summary>
    public Text trys;
    public PopUpInfoCanvas popUp;
    public PopUpController popUpController;
    /// <summary>
    /// InterPSprite and InterPText are set in every reward branch, so they always mirror the most
    /// recently opened card.
    /// </summary>
    public Image InterPSprite;
    public Text InterPText;

    public Sprite rewardCoins;
    public Sprite rewardSkin;
    public Sprite rewardJetpack;
    public Sprite rewardArmor;
    public Sprite rewardMagnetic;
    public Sprite coinsx2;
    public Sprite coinsx3;
    public Sprite multiDistancex2;
    public Sprite multiDistancex3;
    public Sprite cardsCapacity;
    public Sprite jetpackTime15;
    public Sprite jetpackTime2;
    public Sprite magnetTime15;
    public Sprite magnetTime2;
    public Sprite money50;
    public Sprite money100;
    public Sprite noEnemies;
    public Sprite nightMode;
    public Sprite revive;
    public Sprite ExtraDificult;

    /// <summary>
    /// Cost in battery cells for one purchase of 3 keys in OnClickedSpendMoney.
    /// </summary>
    public int numberOfSpendCoins = 300;

    public Button interCard;

    public PointConverter objAnimationCoins;
    public ParticleForceEditor particleCoinAnim;

    /// <summary>
    /// The last drawn reward type. AnimatorPopUpCardOpen reads it later, so it must not change
    /// between the card click and that call.
    /// </summary>
    public RewardType data;

    /// <summary>
    /// These limits are overwritten from save data on every OnEnable. Because they go to
    /// Random.Range(int, int), the maximum is exclusive.
    /// </summary>
    public int minCoinRewardCard;
    public int maxCoinRewardCard;

    private int _numberOfKeys;
    /// <summary>
    /// Caps the keys granted by a finished Fyber video, so the total cards opened cannot exceed 9
    /// through that path.
    /// </summary>
    private int _maxCardsOpened = 9;
    /// <summary>
    /// Makes sure box keys are added only once, even though OnEnable runs every time the screen is
    /// shown. Nothing in this class sets it back to false.
    /// </summary>
    private bool _keysUpdate;

    public Transform robotCustom;
    /// <summary>
    /// The skin drawn by the latest skin card. TakeSkin and SellSkin act on it.
    /// </summary>
    private SkinsManager.ElementDefinition _skinReward;

    /// <summary>
    /// On the first-time path, rewards are taken from the front of this list, one per key. It needs
    /// at least as many entries as keys spent there, or index 0 fails.
    /// </summary>
    public List<RewardType> tutorialRewards;

    public GameObject watchVideoButton;
    public GameObject continueButton;

    private int _cardsOpened;

    /// <summary>
    /// Once true, later draws pass zero weights for the first three reward categories.
    /// </summary>
    private bool rewardSkinTake;
    /// <summary>
    /// The Animator of the card being opened. While it is non-null, OnClickedGift ignores new
    /// clicks.
    /// </summary>
    private Animator anim;

    /// <summary>
    /// Whether the watch-video button may show. It is false once _cardsOpened equals
    /// _maxCardsOpened.
    /// </summary>
    private bool active = true;

    /// <summary>
    /// The button passed to the Fyber flow. It is hidden when a video finishes and shown again when
    /// the video is aborted.
    /// </summary>
    private GameObject currentButton;
    /// <summary>
    /// The colour the key count settles on after the red fade in ChangeColorText.
    /// </summary>
    public Color colorAux;

    /// <summary>
    /// Unity runs Awake before OnEnable, so the asset bundle is reloaded here before OnEnable loads
    /// armor and skins onto the robot.
    /// </summary>
    void Awake()
    {
        _numberOfKeys = 0;
        SkinsManager.Instance.ReloadAssetBundle();
        CardUI();
        GGCard();
    }
    /// <summary>
    /// Clears GGIsReward, then calls the GGinit method on the current Unity Android activity
    /// through JNI. This only works on Android with an activity that defines that method.
    /// </summary>
    public void androidGGinit()
    {
        GameAnalyticsSDK.GameAnalytics.GGIsReward = false;
        AndroidJavaClass detector = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = detector.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("GGinit");
    }

    /// <summary>
    /// Runs the Android init only when GGInt equals "3". Any other value does nothing here.
    /// </summary>
    void GGCard()
    {
        if (GameAnalyticsSDK.GameAnalytics.GGInt == "3")
        {
            androidGGinit();
        }
    }

    /// <summary>
    /// GetComponentsInChildren also returns each button's own Transform. Only Text components whose
    /// content is exactly "CONTINUE" or "GET!" are replaced with the fixed Chinese labels; other
    /// texts are left alone.
    /// </summary>
    private void CardUI()
    {
        Transform[] trans1 = continueButton.transform.GetComponentsInChildren<Transform>();
        for(int i = 0; i < trans1.Length; i++)
        {
            Debug.Log("继续按钮" + trans1[i].name + i);
            if(trans1[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本"+ trans1[i].GetComponent<Text>().text + "空");
                if (trans1[i].GetComponent<Text>().text == "CONTINUE")
                {
                    trans1[i].GetComponent<Text>().text = "继续";
                }    
            }
            
        }
        Transform[] trans = watchVideoButton.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            Debug.Log("GG按钮" + trans[i].name + i);
            if (trans[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本" + trans[i].GetComponent<Text>().text + "空");
                if (trans[i].GetComponent<Text>().text == "GET!")
                {
                    trans[i].GetComponent<Text>().text = "免费抽奖";
                }
            }

        }
    }
    /// <summary>
    /// Example: with 2 boxes picked and the first-time flag off, keys go from 0 to 2. With the flag
    /// on, keys are set to exactly 3 whatever the box count, but only if at least one box was
    /// picked.
    /// </summary>
    void OnEnable()
    {
        trys.text = Blackboard.Instance.saveData.batteryCells.ToString();
        if (!_keysUpdate && GameMode.Instance.GetBoxPicked() > 0)
        {
            if (!Blackboard.Instance.saveData.firstTimeRewardCard)
            {
                _numberOfKeys += GameMode.Instance.GetBoxPicked();
            }
            else
            {
                _numberOfKeys = 3;
            }

            _keysUpdate = true;
        }

        RefreshKeys();

        // Points SkinsManager at the preview robot, then reapplies the saved armor before the
        // saved skin. Skin bodyMode is false whenever armor ended up loaded.
        if (robotCustom)
        {
            SkinsManager.Instance.robotTransform = robotCustom;

            if (Blackboard.Instance.saveData.equipedArmor != null)
            {
                SkinsManager.Instance.ResetBodySkin();
                SkinsManager.Instance.RemoveArmor();
                SkinsManager.Instance.LoadArmor(Blackboard.Instance.saveData.equipedArmor.name);
            }
            if (Blackboard.Instance.saveData.equipedSkin != null)
            {
                bool bodyMode = SkinsManager.Instance.CurrentArmor != null ? false : true;
                SkinsManager.Instance.LoadSkin(Blackboard.Instance.saveData.equipedSkin.name, bodyMode);
            }
        }
        // The card coin range comes from save data and is truncated to int, so a value of 10.9
        // becomes 10.
        minCoinRewardCard = (int)Blackboard.Instance.saveData.moneyCardRewardData.initValue;
        maxCoinRewardCard = (int)Blackboard.Instance.saveData.moneyCardRewardData.maxValue;

    }
    /// <summary>
    /// Clears the first-gameplay flag each time the screen is hidden.
    /// </summary>
    void OnDisable()
    {
        Blackboard.Instance.firstGamePlay = false;
    }

    /// <summary>
    /// Maps 0–16 to a power-up and skips ones the save already holds. Pairs (0,1), (2,3), (5,6),
    /// (7,8) and (9,10) share one check: if either variant is owned, the first member adds 2 and
    /// the second adds 1, so both land on the next case after the pair. Single cases add 1. Cases
    /// 15 and 16 grant without a check, so the recursion ends at 16 at the latest. Example: 7 with
    /// ExtraMagnetTime2 owned goes to 9; if Money100 is also owned it goes to 11.
    /// </summary>
    private void PowerUpRan(Image button, int random)
    {
        switch (random)
        {
            // Each granting branch passes its key and float value to popUp.ReciveRewardPowerUp,
            // sets the same sprite on the card and on InterPSprite, and logs a design event.
            case 0:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraCoinsX2") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraCoinsX3")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 2f, "ExtraCoinsX2");
                    InterPSprite.sprite = coinsx2;
                    InterPText.text = "Coins X2";
                    button.sprite = coinsx2;
                    //gameAnalytics calls

                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:ExtraCoinsX2");
                }
                else
                    PowerUpRan(button, random + 2);
                break;
            case 1:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraCoinsX2") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraCoinsX3")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 3f, "ExtraCoinsX3");
                    InterPSprite.sprite = coinsx3;
                    InterPText.text = "Coins X3";
                    button.sprite = coinsx3;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:ExtraCoinsX3");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 2:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("MultiDistanceX15") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("MultiDistanceX2")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 1.5f, "MultiDistanceX15");
                    InterPSprite.sprite = multiDistancex2;
                    InterPText.text = "Distance X1,5";
                    button.sprite = multiDistancex2;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:MultiDistanceX15");
                }
                else
                    PowerUpRan(button, random + 2);
                break;
            case 3:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("MultiDistanceX15") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("MultiDistanceX2")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 2f, "MultiDistanceX2");
                    InterPSprite.sprite = multiDistancex3;
                    InterPText.text = "Distance X2";
                    button.sprite = multiDistancex3;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:MultiDistanceX2");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 4:
                if (!Blackboard.Instance.saveData.extraPowerUp.ContainsKey("4Card"))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 1f, "4Card");
                    InterPSprite.sprite = cardsCapacity;
                    InterPText.text = "Card +1";
                    button.sprite = cardsCapacity;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:4Card");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 5:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraAfterburnerTime15") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraAfterburnerTime2")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 1.5f, "ExtraAfterburnerTime15");
                    InterPSprite.sprite = jetpackTime15;
                    InterPText.text = "Time x1,5";
                    button.sprite = jetpackTime15;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:ExtraAfterburnerTime15");
                }
                else
                    PowerUpRan(button, random + 2);
                break;
            case 6:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraAfterburnerTime15") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraAfterburnerTime2")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 2f, "ExtraAfterburnerTime2");
                    InterPSprite.sprite = jetpackTime2;
                    InterPText.text = "Time x2";
                    button.sprite = jetpackTime2;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:ExtraAfterburnerTime2");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 7:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraMagnetTime15") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraMagnetTime2")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 1.5f, "ExtraMagnetTime15");
                    InterPSprite.sprite = magnetTime15;
                    InterPText.text = "Time x1,5";
                    button.sprite = magnetTime15;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:ExtraMagnetTime15");
                }
                else
                    PowerUpRan(button, random + 2);
                break;
            case 8:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraMagnetTime15") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraMagnetTime2")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 2f, "ExtraMagnetTime2");
                    InterPSprite.sprite = magnetTime2;
                    InterPText.text = "Time x2";
                    button.sprite = magnetTime2;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:ExtraMagnetTime2");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 9:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Money50") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Money100")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 0.25f, "Money50");
                    InterPSprite.sprite = money50;
                    InterPText.text = "MoneyX3 50%";
                    button.sprite = money50;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:Money50");
                }
                else
                    PowerUpRan(button, random + 2);
                break;
            case 10:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Money50") || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Money100")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 0.5f, "Money100");
                    InterPSprite.sprite = money100;
                    InterPText.text = "MoneyX3 100%";
                    button.sprite = money100;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:Money100");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 11:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("NoEnemies")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 1f, "NoEnemies");
                    InterPSprite.sprite = noEnemies;
                    InterPText.text = "No Enemies";
                    button.sprite = noEnemies;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:NoEnemies");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 12:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Revive")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 1f, "Revive");
                    InterPSprite.sprite = revive;
                    InterPText.text = "Revive";
                    button.sprite = revive;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:Revive");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 13:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraAfterburner")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 8f, "ExtraAfterburner");
                    InterPSprite.sprite = rewardJetpack;
                    InterPText.text = "Jetpack";
                    button.sprite = rewardJetpack;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:Jetpack");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            case 14:
                if (!(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("NightMode")))
                {
                    popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 8f, "NightMode");
                    InterPSprite.sprite = nightMode;
                    InterPText.text = "Night";
                    button.sprite = nightMode;
                    //gameAnalytics calls
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:NightMode");
                }
                else
                    PowerUpRan(button, random + 1);
                break;
            // Shield is always granted here, which makes it the landing spot when case 14 is
            // skipped.
            case 15:
                popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 1f, "ExtraArmor");
                InterPSprite.sprite = rewardArmor;
                InterPText.text = "Shield";
                button.sprite = rewardArmor;
                //gameAnalytics calls
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:PowerUp:Shield");
                break;
            // Always granted and the final stop of every skip chain. Unlike the other cases, it
            // logs no analytics event.
            case 16:
                popUp.ReciveRewardPowerUp(popUp.imageBravoCoins, "PowerUp", 1f, "DificultExtra");
                InterPSprite.sprite = ExtraDificult;
                InterPText.text = "ExtraDificult";
                button.sprite = ExtraDificult;
                break;
        }
    }

    /// <summary>
    /// Each call spends one key and reveals one card. The anim check blocks a second card from
    /// opening until UnAnim clears it. If the card's parent has no Animator, anim stays null and no
    /// lock is held.
    /// </summary>
    public void OnClickedGift(Image button)
    {
        if (anim != null)
            return;

        anim = button.transform.parent.GetComponent<Animator>();

        // With no keys, the count is clamped to 0 and RefreshKeys shows the end-of-keys buttons.
        // The lock is released at once because nothing will animate.
        if (_numberOfKeys <= 0)
        {
            _numberOfKeys = 0;
            RefreshKeys();
            anim = null;
        }
        else
        {
            _numberOfKeys--;
            _cardsOpened++;
            // The four weights go to RewardsUtils.RamdomRewardBox. After a skin has been drawn,
            // only the last weight stays non-zero, so no further skins come from those categories.
            if (!Blackboard.Instance.saveData.firstTimeRewardCard)
            {
                if (!rewardSkinTake)
                {
                    data = RewardsUtils.RamdomRewardBox(2f, 4f, 8f, 80f);
                }
                else
                {
                    data = RewardsUtils.RamdomRewardBox(0f, 0f, 0f, 80f);
                }
            }
            else
            {
                // The first-time path replays fixed tutorial rewards in list order. Remove deletes
                // the first matching element, which is the one just read.
                data = tutorialRewards[0];
                tutorialRewards.Remove(tutorialRewards[0]);
            }
            // Refreshing before the reward is shown means the last key hides nothing: the continue
            // button appears while this card still animates.
            RefreshKeys();

            if (data == RewardType.POWERUP)
            {
                // Random.Range with ints excludes the upper bound, so 0–16 matches the cases in
                // PowerUpRan.
                int num = UnityEngine.Random.Range(0, 17);
                PowerUpRan(button, num);
                popUp.sellButton.gameObject.SetActive(false);
            }
            else if (data == RewardType.NONE)
            {
                // The maximum is exclusive. With 10 and 20 the reward is 10–19, and with equal
                // bounds it is exactly the minimum.
                int coinReward = UnityEngine.Random.Range(minCoinRewardCard, maxCoinRewardCard);
                popUp.ReciveReward(popUp.imageCoin, "Coins", coinReward, data);
                popUp.sellButton.gameObject.SetActive(false);
                InterPSprite.sprite = rewardCoins;
                InterPText.text = coinReward.ToString();
                button.sprite = rewardCoins;
                button.transform.parent.GetComponentInChildren<Text>().text = "+" + coinReward.ToString();
                //gameAnalytics calls
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", coinReward, "Card", "null");
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:Coin:" + coinReward);
            }
            else
            {
                // Any other reward type is a skin category. One skin is picked at random from the
                // list RewardsUtils returns, and the sell button is shown only on this path.
                popUp.sellButton.gameObject.SetActive(true);
                List<SkinsManager.ElementDefinition> skins = RewardsUtils.ReceiveReward(data);
                int auxIndex = UnityEngine.Random.Range(0, skins.Count);
                Texture2D thumbnail = SkinsManager.Instance.LoadThumbnail(skins[auxIndex].name);

                // Falls back to the popup's not-found image so a missing thumbnail still has a
                // texture.
                if (thumbnail == null)
                {
                    thumbnail = popUp.imageNotFound.texture;
                }
                Rect rect = new Rect(0, 0, thumbnail.width, thumbnail.height);
                Vector2 pivot = new Vector2(0.5f, 0.5f);
                popUp.ReciveReward(skins[auxIndex].name, (int)skins[auxIndex].price, data);
                popUp.SetSkinRobot(skins[auxIndex]);
                InterPSprite.sprite = rewardSkin;
                InterPText.text = string.Empty;
                button.sprite = rewardSkin;
                // Records the skin for TakeSkin and SellSkin, shows it on the preview robot, and
                // turns off skin weights for later draws.
                rewardSkinTake = true;
                _skinReward = skins[auxIndex];
                PreviewSkin(_skinReward);
            }


            // Enabling the Animator starts the card flip. Its end is expected to lead to
            // AnimatorPopUpCardOpen, which releases the lock.
            if (anim != null)
                anim.enabled = true;
        }
    }

    /// <summary>
    /// Opens the popup only for skin rewards, then releases the card lock. Until this or UnAnim
    /// runs, OnClickedGift ignores clicks.
    /// </summary>
    public void AnimatorPopUpCardOpen()
    {
        if (data != RewardType.POWERUP && data != RewardType.NONE)
        {
            popUp.Open(false);
        }

        UnAnim();
    }

    /// <summary>
    /// Disables the card Animator and clears anim so the next card can be opened.
    /// </summary>
    public void UnAnim()
    {
        if (anim != null)
        {
            anim.enabled = false;
            anim = null;
        }
    }


    /// <summary>
    /// The button argument is not used. The key grant goes through SpinADS3.
    /// </summary>
    public void OnClickedWatchVideo(GameObject button)
    {
        SpinADS3();

    }
    /// <summary>
    /// Adds a flat 3 keys without the _maxCardsOpened cap used by the Fyber path, then shows the
    /// Toast2 message from the Android activity.
    /// </summary>
    public void GGgain()
    {
        _numberOfKeys += 3;
        RefreshKeys();
        androidToast2();
    }
    public void androidToast2()
    {
        AndroidJavaClass detector = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = detector.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("Toast2");
    }
    /// <summary>
    /// When GGInt is "2" or "3", keys are granted only if the callback from
    /// GameAnalytics.instance.androidGGinit reports true, and GGIsReward is cleared only then. For
    /// any other value, keys are granted at once.
    /// </summary>
    void SpinADS3()
    {
        if (GameAnalyticsSDK.GameAnalytics.GGInt == "2" || GameAnalyticsSDK.GameAnalytics.GGInt == "3")
        {
            GameAnalyticsSDK.GameAnalytics.GGIsReward = true;
            androidToast1();
            Debug.Log("点击成功2");
            GameAnalyticsSDK.GameAnalytics.instance.androidGGinit(callback =>
            {
                Debug.Log("点击成功1"); ;
                if (callback)
                {
                    GGgain();
                    Debug.Log("点击成功");
                    GameAnalyticsSDK.GameAnalytics.GGIsReward = false;
                }
            });
        }
        else
            GGgain();
    }

    public void androidToast1()
    {
        AndroidJavaClass detector = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = detector.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("Toast1");
    }
    /// <summary>
    /// The handlers are subscribed before the request so any result can be caught. The popup is
    /// closed and a loading panel is shown until a handler reopens it.
    /// </summary>
    public void OnClickedWatchVideo11(GameObject button)
    {
        FyberCallback.AdFinished += OnVideoFinished;
        FyberCallback.AdNotAvailable += OnVideoNotAvariable;
        FyberCallback.NativeError += OnVideoNotAvariable;
        FyberCallback.RequestFail += OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError += OnVideoNotAvariable;
        FyberManager.Instance.RewardedVideoRequest();
        popUpController.Close();
        GameHudCanvas.Instance.loadingVideoPupUp.SetActive(true);
        currentButton = button;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:TapVideo:Cards");

    }

    /// <summary>
    /// Waits 3 seconds, then gives the same grant as a finished video. Example: with 7 cards
    /// opened, 9 − 7 = 2 keys are added instead of 3.
    /// </summary>
    IEnumerator OnWatchVideoEditor()
    {
        yield return new WaitForSeconds(3);
        popUpController.Open();
        if (_maxCardsOpened - _cardsOpened >= 3)
            _numberOfKeys += 3;
        else
            _numberOfKeys += _maxCardsOpened - _cardsOpened;
        continueButton.SetActive(false);
        RefreshKeys();
        currentButton.SetActive(false);
        if (_cardsOpened == _maxCardsOpened)
            active = false;
        else active = true;

    }


    /// <summary>
    /// Always hides the loading panel and reopens the popup, but grants keys only for a VIDEO
    /// result whose Message is exactly "CLOSE_FINISHED". Example: with 8 cards opened, 1 key is
    /// added.
    /// </summary>
    private void OnVideoFinished(AdResult result)
    {
        GameHudCanvas.Instance.loadingVideoPupUp.SetActive(false);
        popUpController.Open();
        switch (result.AdFormat)
        {
            case AdFormat.VIDEO:
                {
                    Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);
                    if (result.Message == "CLOSE_FINISHED")
                    {
                        if (_maxCardsOpened - _cardsOpened >= 3)
                            _numberOfKeys += 3;
                        else
                            _numberOfKeys += _maxCardsOpened - _cardsOpened;

                        continueButton.SetActive(false);
                        RefreshKeys();
                        currentButton.SetActive(false);
                        if (_cardsOpened == _maxCardsOpened)
                            active = false;
                        else active = true;
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:CardPack:1");
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:GetReward:Cards");
                    }

                    // On abort nothing is granted. The video button is shown again and replays its
                    // OnEnter animation so the player can retry.
                    if (result.Message == "CLOSE_ABORTED")
                    {
                        GameHudCanvas.Instance.loadingVideoPupUp.SetActive(false);
                        currentButton.SetActive(true);
                        currentButton.GetComponent<Animator>().Play("OnEnter");
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:CardPack:0");

                    }
                    break;
                }
            case AdFormat.INTERSTITIAL:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }

        FyberCallback.AdFinished -= OnVideoFinished;
        FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
    }

    /// <summary>
    /// The generic parameter lets one method handle every Fyber failure event whatever its argument
    /// type. It restores the UI and removes all five subscriptions made in OnClickedWatchVideo11.
    /// </summary>
    private void OnVideoNotAvariable<T>(T adFormat)
    {
        GameHudCanvas.Instance.loadingVideoPupUp.SetActive(false);
        popUpController.Open();
        FyberCallback.AdFinished -= OnVideoFinished;
        FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
        FyberCallback.NativeError -= OnVideoNotAvariable;
        FyberCallback.RequestFail -= OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:CardPack:0");
    }

    /// <summary>
    /// Checks batteryCells against the cost, then deducts through SetBankData with the Soft coin
    /// type. If the balance is short, nothing changes and the button stays visible.
    /// </summary>
    public void OnClickedSpendMoney(GameObject desactivate)
    {
        if (Blackboard.Instance.saveData.batteryCells >= numberOfSpendCoins)
        {
            _numberOfKeys += 3;
            Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -numberOfSpendCoins);
            RefreshKeys();
            desactivate.SetActive(false);
        }
    }

    /// <summary>
    /// bodyMode is true only when no armor is loaded, so the skin goes on the body instead of over
    /// armor.
    /// </summary>
    public void PreviewSkin(SkinsManager.ElementDefinition _skin)
    {
        bool bodyMode = SkinsManager.Instance.CurrentArmor != null ? false : true;
        SkinsManager.Instance.LoadSkin(_skin.name, bodyMode);
    }

    /// <summary>
    /// Unlocks the drawn skin in save data. If no skin card was opened, it does nothing.
    /// </summary>
    public void TakeSkin()
    {
        bool bodyMode = SkinsManager.Instance.CurrentArmor != null ? false : true;

        if (_skinReward != null)
        {
            Blackboard.Instance.saveData.UnlockItem(_skinReward, bodyMode);
        }
    }

    /// <summary>
    /// Only puts back the robot's previous look: the saved skin if one is equipped, otherwise a
    /// reset of the body or armor skin. This method itself adds no coins.
    /// </summary>
    public void SellSkin()
    {
        if (_skinReward != null)
        {
            bool bodyMode = SkinsManager.Instance.CurrentArmor != null ? false : true;
            if (Blackboard.Instance.saveData.equipedSkin != null)
            {
                SkinsManager.Instance.LoadSkin(Blackboard.Instance.saveData.equipedSkin.name, bodyMode);
            }
            else
            {
                if (bodyMode)
                    SkinsManager.Instance.ResetBodySkin();
                else
                    SkinsManager.Instance.ResetBodyArmorSkin();
                Blackboard.Instance.saveData.equipedSkin = null;
            }
        }
    }

    /// <summary>
    /// StopAllCoroutines halts any colour fade still running, and every other coroutine on this
    /// component, before a new one may start. When keys reach 0, it shows the continue button,
    /// shows the video button while cards remain, clears both first-time flags, saves, and fades
    /// the count from red.
    /// </summary>
    private void RefreshKeys()
    {
        StopAllCoroutines();
        if (_numberOfKeys <= 0)
        {
            if (_cardsOpened == _maxCardsOpened)
                active = false;
            else active = true;

            trys.text = _numberOfKeys.ToString();
            watchVideoButton.SetActive(active);
            if (watchVideoButton.GetComponent<Animator>())
                watchVideoButton.GetComponent<Animator>().Play("OnEnter");
            continueButton.SetActive(true);
            if (continueButton.GetComponent<Animator>())
                continueButton.GetComponent<Animator>().Play("OnEnter2");
            // Clearing this flag makes later draws random instead of taken from tutorialRewards.
            Blackboard.Instance.saveData.firstTimeRewardCard = false;
            Blackboard.Instance.saveData.showTutorialsaved = false;

            Blackboard.Instance.SaveGame();
            StartCoroutine(ChangeColorText());
        }
        else
        {
            trys.text = _numberOfKeys.ToString();
        }
        // Runs last so it can hide the video button even after the zero-key branch showed it.
        GGchange();
    }
    /// <summary>
    /// Any GGInt other than "2" or "3" hides the watch-video button, overriding the active flag.
    /// </summary>
    void GGchange()
    {
        if (GameAnalyticsSDK.GameAnalytics.GGInt != "2" && GameAnalyticsSDK.GameAnalytics.GGInt != "3")
        {
            watchVideoButton.SetActive(false);
        }
    }

    /// <summary>
    /// Lerps the key count's colour from red to colorAux over 0.5 seconds. time × 2 maps 0–0.5 onto
    /// 0–1, and the clamp makes the last frame hit exactly 1. Example: at time 0.25 the colour is
    /// halfway.
    /// </summary>
    private IEnumerator ChangeColorText()
    {
        float time = 0;
        while (time < 0.5f)
        {
            time += Time.deltaTime;
            if (time > 0.5f) time = 0.5f;
            trys.color = Color.Lerp(Color.red, colorAux, time * 2);
            yield return null;
        }
        trys.color = colorAux;

    }
}
