/*
 * Picks, grants and previews the reward of a level-up box, and spreads power-up gains over ranges
 * of player levels. Its state lives in three places: the shared save data on Blackboard.Instance,
 * the skin and armor loader on SkinsManager.Instance, and cached config values with per-range
 * counters held here. Unity calls Awake, then OnEnable, then Start, so OnEnable's InitializeBox
 * has already loaded the config, the cached level and the candidate lists by the time Start and
 * any reward call run. SetReward chooses rewardGift, and GiveReward acts on it. A granted item
 * waits in elementToUnlock until ControlEquipmentWhenEquip or ControlEquipmentWhenSell settles it
 * and chooses the next reward. OnDisable writes the counters back and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoxReward : MonoBehaviour
{
    // Publicas
    public List<PowerUpData> limitPowValue = new List<PowerUpData>();
    /// <summary>
    /// Fixed rewards indexed by player level: any level below Count takes its entry as the reward.
    /// Each entry's powReward list also receives the per-grant power-up values from SetPowReward.
    /// SetExperienceRequired indexes this list by levelDataDesign.levels, so it needs at least as
    /// many entries as there are levels.
    /// </summary>
    public List<RewardData> deterministicRewards = new List<RewardData>();
    /// <summary>
    /// minQuantity comes from rewardBoxConfig on LOAD, and moneyQuantity is recomputed for the next
    /// level (_playerLevel + 1) each time money is granted.
    /// </summary>
    public MoneyGift moneyReward = new MoneyGift();
    public int incrementArmorCollisions = 1;
    public float incrementSecondsPowerUp = 1;
    [HideInInspector]
    public RewardData rewardGift = new RewardData();

    // Colecion de puntero a la Instancia
    private static BoxReward _instance;
    /// <summary>
    /// Set in Awake only while still null, so the first BoxReward to wake keeps the slot.
    /// </summary>
    public static BoxReward instance { get; private set; }
    public Graph levelDataDesign;
    /// <summary>
    /// Supplies the range length used for forced armor and power-up spreading, the skin and
    /// special-skin caps per range, the level where special skins start, and the base money amount.
    /// </summary>
    public RewardBoxConfig rewardBoxConfig;

    /// <summary>
    /// Handed to SkinsManager as robotTransform before each load, so previews and equipped items
    /// are applied to this robot.
    /// </summary>
    public Transform robotCustomize;
    [HideInInspector]
    public SkinsManager.ElementDefinition elementToUnlock;
    public PopUpInfoBoxReward popUpInfo;
    /// <summary>
    /// Cached rank, refreshed by DataManagement LOAD and by SetReward; other methods read this
    /// cached value between refreshes.
    /// </summary>
    private int _playerLevel;
    private ExperienceModule _playerExperience;
    /// <summary>
    /// Length of a level range. Whenever (_playerLevel + 1) is a multiple of it, armor is forced
    /// and the skin counters reset. It must not be zero, because it is used as a modulo divisor.
    /// </summary>
    private int _limitLevelForRandom;

    /// <summary>
    /// Skins and special skins granted in the current range, persisted through DataManagement SAVE
    /// and LOAD.
    /// </summary>
    private int _numberOfSkinGetInRange;
    private int _numberOfSpecialskinGetInRange;

    /// <summary>
    /// Per-range caps and the special-skin start level, copied from rewardBoxConfig on LOAD.
    /// </summary>
    private int _skinsCanBeUnlockedPerRange;
    private int _specialSkinsCanBeUnlockedPerRange;
    private int _specialSkinsStartLevel;

    /// <summary>
    /// Its Animation component sets the timing of the preview in PreloadMaterials.
    /// </summary>
    public CustomizerChangerEffects customizationChanger;
    public ArmorInformer armorInformer;

    private bool _previousGeneratingTexture;
    private bool _isShowingArmorTexture;
    private bool isHiding;

    private bool showingItem;
    /// <summary>
    /// Candidate rewards not yet owned, built by LoadCustomizableItems and shrunk as items are
    /// granted.
    /// </summary>
    private List<SkinsManager.ElementDefinition> _skinsRewards;
    private List<SkinsManager.ElementDefinition> _armorRewards;
    private List<SkinsManager.ElementDefinition> _materialRewards;
    private List<SkinsManager.ElementDefinition> _specialSkinsRewards;
    bool elementLoaded = false;




    /// <summary>
    /// Registers the singleton and loads the skin asset bundle if none is present, so the skin
    /// loading done in OnEnable has a bundle to read.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this.GetComponent<BoxReward>();
        if(SkinsManager.Instance.GetAssetBundle() == null)
            SkinsManager.Instance.ReloadAssetBundle();
    }

    /// <summary>
    /// Runs after OnEnable, so _playerLevel and the config are already loaded here.
    /// </summary>
    void Start()
    {
            // The power-up shares are computed only while the save flag is set; after that the
            // saved increments are reused and only pushed into the reward table.
            if (Blackboard.Instance.saveData.firstTimePowRewardCalc == true)
            {
                CalculatePowReward();
                Blackboard.Instance.saveData.firstTimePowRewardCalc = false;
                ExperienceModule player_Experience = Blackboard.Instance.experienceModule;
                int playerLevel = player_Experience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
                // Marks the first level of the range that SetPowReward fills with values.
                Blackboard.Instance.saveData.initLevelPowReward = playerLevel;
            }
        SetPowReward();
    }

    /// <summary>
    /// InitializeBox comes first so that the config, the candidate lists and the reward are ready,
    /// and then the robot is dressed with the saved equipment.
    /// </summary>
    void OnEnable()
    {
        InitializeBox();
        SkinsManager.Instance.Initialize(robotCustomize, false);
        if (robotCustomize)
        {
            SkinsManager.Instance.robotTransform = robotCustomize;
            if (Blackboard.Instance.saveData.equipedArmor != null)
            {
                // Clears the body skin and any armor before loading the saved armor by name, so
                // the robot shows only the equipped piece.
                SkinsManager.Instance.ResetBodySkin();
                SkinsManager.Instance.RemoveArmor();
                SkinsManager.Instance.LoadArmor(Blackboard.Instance.saveData.equipedArmor.name);
            }
            if(Blackboard.Instance.saveData.equipedSkin != null)
            {
                // The skin goes through the preview coroutine, which plays the changer animation
                // before applying it.
                PreloadMaterialsHandler(Blackboard.Instance.saveData.equipedSkin);
            }
        }
    }

    IEnumerator ReloadAsync()
    {
        while (SkinsManager.Instance.GetAssetBundle() == null)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Persists the range counters and writes the save each time the box is disabled.
    /// </summary>
    void OnDisable()
    {
        DataManagement(DataOptionManagement.SAVE);
    }

    private void Update()
    {
        
    }

    //--------------------------------------------------------------
    // IMPLEMENTACION
    //--------------------------------------------------------------
   public void SetExperienceRequired()
    {
        // Copies each level's metersForLevel into the matching reward entry. Index i runs over
        // levelDataDesign.levels, so a shorter deterministicRewards list throws here.
        for (int i = 0; i < levelDataDesign.levels.Count; i++)
        {
            deterministicRewards[i].experienceRequired = levelDataDesign.levels[i].metersForLevel;
        }
    }

    /*
     * Entrega la recompensa del nivel actualmente desbloqueado
     */
    public RewardData GetcurrentReward()
    {
        // Clamps the rank to the last table entry. For example, rank 12 with 10 entries returns
        // entry 9. It needs _playerExperience from LOAD.
        int playerLevel = _playerExperience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        return deterministicRewards[Mathf.Min(playerLevel, deterministicRewards.Count - 1)];
    }

    /*
     * Con el tipo recompensa obtenido, entregar la recompensa determinada
     */
    public void GiveReward()
    {
        // A NONE reward pays out money, the same as MONEY.
        if (rewardGift.type == RewardType.NONE)
        {
            GetMoneyReward();
            return;
        }

        switch (rewardGift.type)
        {
            case RewardType.ARMOR:
                GetArmorReward();
                break;
            case RewardType.MATERIAL:
                GetSkinsReward(_materialRewards);
                break;
            case RewardType.SKIN:
                GetSkinsReward(_skinsRewards);
                break;
            case RewardType.SPECIAL_SKIN:
                GetSkinsReward(_specialSkinsRewards);
                // Special skins raise their own counter here, while GetSkinsReward raises the
                // general skin counter, so a granted special skin counts against both caps.
                _numberOfSpecialskinGetInRange++;
                break;
            case RewardType.MONEY:
                GetMoneyReward();
                break;
        }
    }

    /// <summary>
    /// Order matters: LOAD sets _playerExperience and _limitLevelForRandom, and
    /// LoadCustomizableItems fills the candidate lists, before SetReward reads all of them.
    /// </summary>
    public void InitializeBox()
    {
        SkinsManager.Instance.robotTransform = robotCustomize;
        if (Blackboard.Instance.saveData.equipedArmor != null)
            SkinsManager.Instance.LoadArmor(Blackboard.Instance.saveData.equipedArmor.name);
        DataManagement(DataOptionManagement.LOAD);
        LoadCustomizableItems();
        SetReward();
        Debug.LogWarning("CurrentSkin: " + SkinsManager.Instance.CurrentSkin.name);
    }

    /// <summary>
    /// Money rewards are recomputed for the next level and credited at once. Item rewards are
    /// credited by the sale price or by zero, depending on isForSale.
    /// </summary>
    public void SetPopUpInfo(RewardData rewardType, bool isForSale)
    {
        int newMoney = 0;
        if (rewardType.type == RewardType.MONEY)
        {
            moneyReward.moneyQuantity = moneyReward.AdaptMoneyRewardForLevel(_playerLevel + 1);
            Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, moneyReward.moneyQuantity);
            Debug.LogWarning("Recompensa!!!!!!!!!!!!!!!!!: " + moneyReward.moneyQuantity);
            Vector2 pivot = new Vector2(0.5f, 0.5f);
        }
        else
        {
            if (elementToUnlock != null)
            {
                // Either branch clears elementToUnlock, so a later equip or sell call finds no
                // pending item.
                if (isForSale == true)
                {
                    newMoney = (int)elementToUnlock.price;
                    Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, newMoney);
                    Texture2D texture = SkinsManager.Instance.LoadThumbnail(elementToUnlock.name);
                    Rect rect = new Rect(0, 0, texture.width, texture.height);
                    Vector2 pivot = new Vector2(0.5f, 0.5f);
                    Sprite newSprite = Sprite.Create(texture, rect, pivot);
                    elementToUnlock = null;
                }
                else
                {
                    string elementToUnlockName = elementToUnlock.name;
                    Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, newMoney);
                    Texture2D texture = SkinsManager.Instance.LoadThumbnail(elementToUnlock.name);
                    Rect rect = new Rect(0, 0, texture.width, texture.height);
                    Vector2 pivot = new Vector2(0.5f, 0.5f);
                    Sprite newSprite = Sprite.Create(texture, rect, pivot);
                    elementToUnlock = null;
                }
            }
        }
    }
    public void SetPopUpInfoCanvas(RewardData rewardType)
    {
        popUpInfo.Open(false);
    }

    /// <summary>
    /// Restores the previously equipped skin preview before saving the customization, so the sold
    /// item does not stay on the robot. The price credit goes through GetMoneyReward(int), which
    /// also calls SetReward. It needs a pending elementToUnlock, because its price is read.
    /// </summary>
    public void ControlEquipmentWhenSell()
    {
        // bodyMode is true when no armor is worn, so skins apply to the body; otherwise they apply
        // to the armor.
        bool bodyMode = SkinsManager.Instance.CurrentArmor ? false : true;

        if (Blackboard.Instance.saveData.equipedSkin != null)
            PreloadMaterialsHandler(Blackboard.Instance.saveData.equipedSkin);
        else
            PreloadMaterialsHandler(null);
        SkinsManager.Instance.SaveCurrentCustomization(bodyMode);
        moneyReward.moneyQuantity = (int)elementToUnlock.price;
        GetMoneyReward((int)elementToUnlock.price);
        elementToUnlock = null;
        SetReward();
    }

    /// <summary>
    /// Records the pending item as unlocked for the current mode, saves the outfit, notifies the
    /// parent GameOverLevelUpCanvas, which must exist, and then chooses the next reward.
    /// </summary>
    public void ControlEquipmentWhenEquip()
    {
        bool bodyMode = SkinsManager.Instance.CurrentArmor ? false : true;
        if (elementToUnlock != null)
            Blackboard.Instance.saveData.UnlockItem(elementToUnlock, bodyMode);
        Debug.LogWarning("Elemento desbloqueado: " + elementToUnlock);
        elementToUnlock = null;
        SkinsManager.Instance.SaveCurrentCustomization(bodyMode);
        transform.parent.GetComponent<GameOverLevelUpCanvas>().OnBatteryChangedHandler(0,0);
        SetReward();
    }
    //--------------------------------------------------------------
    public void PreloadMaterialsHandler(SkinsManager.ElementDefinition _element)
    {
        // Entry point for previews. A null element makes ShowItem restore the base look for the
        // current mode.
        bool bodyMode = SkinsManager.Instance.CurrentArmor ? false : true;
        bool check = (_element != null && SkinsManager.Instance.IsItemInUse(_element.name, bodyMode)) ? true : false;
        StartCoroutine(PreloadMaterials(_element));
    }

    /// <summary>
    /// Plays the changer-in animation at double speed, then polls it. Once nothing is playing, it
    /// applies the item through ShowItem and ends. While the animation still plays, it waits
    /// loadTime seconds (5 for armor, 3 otherwise or for null), queues the changer-out animation at
    /// normal speed, and checks again.
    /// </summary>
    private IEnumerator PreloadMaterials(SkinsManager.ElementDefinition _element)
    {
        SkinsManager.Instance.robotTransform = robotCustomize;
        int ciclosCoroutine = 0;
        bool _bodyMode = SkinsManager.Instance.CurrentArmor ? false : true;
        customizationChanger.GetComponent<Animation>()["CustomizerChangerIn"].speed = 2f;
        customizationChanger.GetComponent<Animation>().Play("CustomizerChangerIn");
        float loadTime;
        if (_element != null)
            loadTime = (_element.type != SkinsManager.ElementType.ARMOR) ? 3 : 5;
        else
            loadTime = 3;
        while (true)
        {
            bool elementLoaded = false;
            if (!elementLoaded)
            {
                if (!customizationChanger.GetComponent<Animation>().isPlaying)
                {
                    elementLoaded = true;
                    ShowItem(_element, _bodyMode);
                }
            }
            if (elementLoaded)
            {
                yield break;
            }
            ciclosCoroutine++;
            Debug.LogWarning("Ciclos de la coroutina: " + ciclosCoroutine);
            if (elementLoaded)
                yield return null;
            else
            {
                yield return new WaitForSeconds(loadTime);
                customizationChanger.GetComponent<Animation>().PlayQueued("CustomizerChangerOut").speed = 1;
            }
        }
    }
    public void SetReward()
    {
        // This check runs before _playerLevel is refreshed below, so its range reset uses the
        // previously cached level.
        bool ableToGetMoreSkins = IsAbleToGetMoreSkins();

        _playerLevel = _playerExperience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);

        //Si es el limite para darle una armadura forzosa al usuario
        if ((_playerLevel + 1) % _limitLevelForRandom == 0 && _armorRewards.Count > 0)
        {
            // Only the type is changed, so the rest of the previous rewardGift object is kept.
            rewardGift.type = RewardType.ARMOR;
        }
        else if (_playerLevel < deterministicRewards.Count)
        {
            rewardGift = deterministicRewards[_playerLevel];
        }
        else
        {
            //Generador de lista de posible recompensas
            List<RewardType> randomRewards = new List<RewardType>();
            randomRewards.Add(RewardType.NONE);
            if (ableToGetMoreSkins)
            {
                if (_skinsRewards.Count > 0)
                {
                    randomRewards.Add(RewardType.SKIN);
                }

                if (_materialRewards.Count > 0)
                {
                    randomRewards.Add(RewardType.MATERIAL);
                }

                if (_specialSkinsRewards.Count > 0
                    && _playerLevel >= _specialSkinsStartLevel
                    && IsAbleToGetMoreSpecialSkins())
                {
                    randomRewards.Add(RewardType.SPECIAL_SKIN);
                }
            }

            //Randomiza la posible recompensa
            int randomIndex = UnityEngine.Random.Range(0, randomRewards.Count);
            rewardGift.type = randomRewards[randomIndex];
        }
    }

    private void LoadCustomizableItems()
    {
        RunbotSaveGame data = Blackboard.Instance.saveData;
        _armorRewards = new List<SkinsManager.ElementDefinition>(SkinsManager.Instance.GetElementsFromCollection(SkinsManager.ElementType.ARMOR));
        _armorRewards.RemoveAll(x => x.name == data.customization.Find(n => n == x.name));
        _skinsRewards = new List<SkinsManager.ElementDefinition>(SkinsManager.Instance.GetElementsFromCollection(SkinsManager.ElementType.SUBSTANCE));
        _skinsRewards = _skinsRewards.FindAll(x => x.category != "SpecialSkins" && x.name != data.customization.Find(n => n == x.name));

        _materialRewards = new List<SkinsManager.ElementDefinition>(SkinsManager.Instance.GetElementsFromCollection(SkinsManager.ElementType.MATERIAL));
        _materialRewards = _materialRewards.FindAll(x => x.category != "SpecialSkins" && x.name != data.customization.Find(n => n == x.name));

        // The special list takes MATERIAL items outside "CompleteSkins", while the material list
        // takes those outside "SpecialSkins", so a material in any other category can appear in
        // both lists.
        _specialSkinsRewards = new List<SkinsManager.ElementDefinition>(SkinsManager.Instance.GetElementsFromCollection(SkinsManager.ElementType.MATERIAL));
        _specialSkinsRewards = _specialSkinsRewards.FindAll(x => x.category != "CompleteSkins" && x.name != data.customization.Find(n => n == x.name));
    }

    private IEnumerator WaitAndGiveMoney()
    {
        yield return new WaitForSeconds(1f);
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, moneyReward.moneyQuantity);
    }

    /// <summary>
    /// Recomputes the amount for the next level, applies the power-up gains of the level just
    /// reached, and chooses the next reward.
    /// </summary>
    public void GetMoneyReward()
    {
        moneyReward.moneyQuantity = moneyReward.AdaptMoneyRewardForLevel(_playerLevel + 1);
        GetPowIncrement();
        SetReward();
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 1);
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -1);
    }

    /// <summary>
    /// The argument is credited as the amount itself, and then the next reward is chosen.
    /// </summary>
    public void GetMoneyReward(int sellMultiplier)
    {
        moneyReward.moneyQuantity = sellMultiplier;
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, moneyReward.moneyQuantity);
        Debug.LogWarning("Vendido al postor por: " + moneyReward.moneyQuantity);
        SetReward();
    }

    /// <summary>
    /// Grants the first remaining armor, unlocks it at once in armor mode and removes it from the
    /// candidates. It then starts a new power-up range at the current level.
    /// </summary>
    public void GetArmorReward()
    {
        SkinsManager.Instance.ResetBodySkin();
        elementToUnlock = _armorRewards.Count > 0 ? _armorRewards[0] : null;
        if (elementToUnlock != null)
        {
            PreloadMaterialsHandler(elementToUnlock);
            Debug.LogWarning("Recompensa!!!!!!!!!!!!!!!!!: " + elementToUnlock.name);
            Blackboard.Instance.saveData.UnlockItem(elementToUnlock, false);
            _armorRewards.Remove(elementToUnlock);
            popUpInfo.SetPopUpInformation(elementToUnlock);
            moneyReward.moneyQuantity = moneyReward.AdaptMoneyRewardForLevel(_playerLevel+1);
        }
        GetPowIncrement();
        SetReward();
        // The new range begins at this level. Increments are zeroed before CalculatePowReward
        // because that method adds onto them.
        Blackboard.Instance.saveData.initLevelPowReward = _playerLevel;
        
        ResetIncrementValues();
        CalculatePowReward();
        SetPowReward();
        // The strength power-up's current value becomes the player's maximum collisions, and that
        // value is stored as the saved life count.
        GameMode.Instance.runbotPlayer.maxnumberOfCollisionsLeft = Blackboard.Instance.saveData.powerUpStrength.currentValue;
        Blackboard.Instance.saveData.playerLifeCollisions = (int)GameMode.Instance.runbotPlayer.maxnumberOfCollisionsLeft;
        // Each armor reward raises the money card reward's base and cap by their configured steps.
        Blackboard.Instance.saveData.moneyCardRewardData.initValue += Blackboard.Instance.saveData.moneyCardRewardData.incrementValue;
        Blackboard.Instance.saveData.moneyCardRewardData.maxValue += Blackboard.Instance.saveData.moneyCardRewardData.maxIncrementValue;
    }

    /// <summary>
    /// Picks a random candidate; for an empty list, Range(0, 0) returns 0 and the Count check
    /// yields null. The unlock is not recorded here: ControlEquipmentWhenEquip records it, and the
    /// equip or sell handler then chooses the next reward.
    /// </summary>
    public void GetSkinsReward(List<SkinsManager.ElementDefinition> customizables)
    {
        bool bodyMode = SkinsManager.Instance.CurrentArmor != null ? false : true;
        int randomIndex = UnityEngine.Random.Range(0, customizables.Count);
        elementToUnlock = customizables.Count > 0 ? customizables[randomIndex] : null;
        if (elementToUnlock != null)
        {
            PreloadMaterialsHandler(elementToUnlock);
            popUpInfo.SetPopUpInformation(elementToUnlock);
            moneyReward.moneyQuantity = moneyReward.AdaptMoneyRewardForLevel(_playerLevel + 1);
            Debug.LogWarning("Recompensa!!!!!!!!!!!!!!!!!: " + elementToUnlock.name);
            // Removes the item from the list passed in, which is one of the candidate fields, so
            // it cannot be offered again this session.
            customizables.Remove(elementToUnlock);
            _numberOfSkinGetInRange++;
        }
        GetPowIncrement();
    }

    void SendToPoolReward(SkinsManager.ElementDefinition rewardPooled)
    {

    }

    /// <summary>
    /// At a range boundary this also zeroes both counters. For example, with a range of 5 and
    /// cached level 9, 10 % 5 == 0 resets them. It returns true while the count is below the cap.
    /// </summary>
    private bool IsAbleToGetMoreSkins()
    {
        if ((_playerLevel + 1) % _limitLevelForRandom == 0)
        {
            _numberOfSkinGetInRange = 0;
            _numberOfSpecialskinGetInRange = 0;
        }
        return !(_numberOfSkinGetInRange >= _skinsCanBeUnlockedPerRange);
    }

    private bool IsAbleToGetMoreSpecialSkins()
    {
        return !(_numberOfSpecialskinGetInRange >= _specialSkinsCanBeUnlockedPerRange);
    }
    //--------------------------------------------------------------

    public void ShowItem(SkinsManager.ElementDefinition _element,bool bodyMode)
    {
        // A null element restores the base look: the body skin in body mode, or otherwise a reload
        // of the current armor, which must exist. The customization is saved for the mode at the
        // end in every case.
        if(_element == null)
        {
            if (bodyMode == true)
                SkinsManager.Instance.ResetBodySkin();
            else
                SkinsManager.Instance.LoadArmor2(SkinsManager.Instance.CurrentArmor.name);
        }
        else
        {
            // Armor first clears the skins currently applied, then removes the armor for
            // "DefaultArmor" or loads the new armor unless it is already in use.
            if (_element.type == SkinsManager.ElementType.ARMOR)
            {
                if (SkinsManager.Instance.CurrentArmor != null)
                {
                    SkinsManager.Instance.ResetBodyArmorSkin();
                    SkinsManager.Instance.ResetArmorSkin();
                }
                else
                {
                    SkinsManager.Instance.ResetBodySkin();
                }
                if (_element.name == "DefaultArmor")
                {
                    SkinsManager.Instance.RemoveArmor();
                }
                else
                {
                    if (!SkinsManager.Instance.IsItemInUse(_element.name, bodyMode))
                    {
                        SkinsManager.Instance.LoadArmor(_element.name);
                    }
                }
            }
            else
            {
                if (_element.name == "DefaultSkin")
                {
                    if (bodyMode == true)
                        SkinsManager.Instance.ResetBodySkin();
                    else
                        SkinsManager.Instance.ResetArmorSkin();
                    SkinsManager.Instance.RemoveArmor();
                    SkinsManager.Instance.LoadArmor(_element.name);
                }
                else
                {
                    // Ordinary skins load only when not already in use for the current mode.
                    if (!SkinsManager.Instance.IsItemInUse(_element.name, bodyMode))
                    {
                        SkinsManager.Instance.LoadSkin(_element.name, bodyMode);
                    }
                }
            }
        }
        SkinsManager.Instance.SaveCurrentCustomization(bodyMode);
    }

    /// <summary>
    /// For each of the six power-ups, counts how many grants of that type appear in the table over
    /// [level, level + range), clipped to the table end. Each count is then turned into a per-grant
    /// share, maxIncrementValue divided by the count, or 0 when there are no grants. For example, a
    /// maximum of 10 spread over 4 strength grants gives each grant 10 / 4.
    /// </summary>
    public void CalculatePowReward()
    {
        ExperienceModule player_Experience = Blackboard.Instance.experienceModule;
        int playerLevel = player_Experience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        // This gate uses the cached _playerLevel, while the loop starts from the freshly read
        // playerLevel.
        if (_playerLevel < deterministicRewards.Count)
        {
            for (int i = playerLevel; i < playerLevel + rewardBoxConfig.levelsRangeForArmorReward && i < deterministicRewards.Count; i++)
            {
                Blackboard.Instance.saveData.powerUpJetpack.incrementValue += deterministicRewards[i].powReward.FindAll(x => x.powType == Blackboard.Instance.saveData.powerUpJetpack.powType).Count;
                Blackboard.Instance.saveData.powerUpMagnetic.incrementValue += deterministicRewards[i].powReward.FindAll(x => x.powType == Blackboard.Instance.saveData.powerUpMagnetic.powType).Count;
                Blackboard.Instance.saveData.powerUpCoins.incrementValue += deterministicRewards[i].powReward.FindAll(x => x.powType == Blackboard.Instance.saveData.powerUpCoins.powType).Count;
                Blackboard.Instance.saveData.powerUpSpeed.incrementValue += deterministicRewards[i].powReward.FindAll(x => x.powType == Blackboard.Instance.saveData.powerUpSpeed.powType).Count;
                Blackboard.Instance.saveData.powerUpStrength.incrementValue += deterministicRewards[i].powReward.FindAll(x => x.powType == Blackboard.Instance.saveData.powerUpStrength.powType).Count;
                Blackboard.Instance.saveData.powerUpDistance.incrementValue += deterministicRewards[i].powReward.FindAll(x => x.powType == Blackboard.Instance.saveData.powerUpDistance.powType).Count;
            }
            Blackboard.Instance.saveData.powerUpJetpack.incrementValue = Blackboard.Instance.saveData.powerUpJetpack.incrementValue > 0
                                                                         ? Blackboard.Instance.saveData.powerUpJetpack.maxIncrementValue / Blackboard.Instance.saveData.powerUpJetpack.incrementValue
                                                                         : 0;
            Blackboard.Instance.saveData.powerUpMagnetic.incrementValue = Blackboard.Instance.saveData.powerUpMagnetic.incrementValue > 0
                                                                          ? Blackboard.Instance.saveData.powerUpMagnetic.maxIncrementValue / Blackboard.Instance.saveData.powerUpMagnetic.incrementValue
                                                                          : 0;
            Blackboard.Instance.saveData.powerUpCoins.incrementValue = Blackboard.Instance.saveData.powerUpCoins.incrementValue > 0
                                                                       ? Blackboard.Instance.saveData.powerUpCoins.maxIncrementValue / Blackboard.Instance.saveData.powerUpCoins.incrementValue
                                                                       : 0;
            Blackboard.Instance.saveData.powerUpSpeed.incrementValue = Blackboard.Instance.saveData.powerUpSpeed.incrementValue > 0
                                                                       ? Blackboard.Instance.saveData.powerUpSpeed.maxIncrementValue / Blackboard.Instance.saveData.powerUpSpeed.incrementValue
                                                                       : 0;
            Blackboard.Instance.saveData.powerUpStrength.incrementValue = Blackboard.Instance.saveData.powerUpStrength.incrementValue > 0
                                                                          ? Blackboard.Instance.saveData.powerUpStrength.maxIncrementValue / Blackboard.Instance.saveData.powerUpStrength.incrementValue
                                                                          : 0;
            Blackboard.Instance.saveData.powerUpDistance.incrementValue = Blackboard.Instance.saveData.powerUpDistance.incrementValue > 0
                                                                          ? Blackboard.Instance.saveData.powerUpDistance.maxIncrementValue / Blackboard.Instance.saveData.powerUpDistance.incrementValue
                                                                          : 0;
        }
    }

    public void ResetIncrementValues()
    {
        Blackboard.Instance.saveData.powerUpJetpack.incrementValue = 0;
        Blackboard.Instance.saveData.powerUpMagnetic.incrementValue = 0;
        Blackboard.Instance.saveData.powerUpCoins.incrementValue = 0;
        Blackboard.Instance.saveData.powerUpSpeed.incrementValue = 0;
        Blackboard.Instance.saveData.powerUpStrength.incrementValue = 0;
        Blackboard.Instance.saveData.powerUpDistance.incrementValue = 0;
    }

    /// <summary>
    /// Writes each power-up's per-grant share into the matching powReward entries, starting at
    /// initLevelPowReward for one range. It stops at the first level whose powReward list is empty.
    /// </summary>
    public void SetPowReward()
    {
        if(_playerLevel < deterministicRewards.Count)
        {
            for (int i = Blackboard.Instance.saveData.initLevelPowReward; i < Blackboard.Instance.saveData.initLevelPowReward + rewardBoxConfig.levelsRangeForArmorReward && i < deterministicRewards.Count; i++)
            {
                if (deterministicRewards[i].powReward.Count > 0)
                {
                    for (int j = 0; j < deterministicRewards[i].powReward.Count; j++)
                    {
                        switch (deterministicRewards[i].powReward[j].powType)
                        {
                            case PowType.STRENGTH:
                                deterministicRewards[i].powReward[j].value = Blackboard.Instance.saveData.powerUpStrength.incrementValue;
                                break;
                            case PowType.COIN_MULTIPLIER:
                                deterministicRewards[i].powReward[j].value = Blackboard.Instance.saveData.powerUpCoins.incrementValue;
                                break;
                            case PowType.DISTANCE_MULTIPLIER:
                                deterministicRewards[i].powReward[j].value = Blackboard.Instance.saveData.powerUpDistance.incrementValue;
                                break;
                            case PowType.JETPACK:
                                deterministicRewards[i].powReward[j].value = Blackboard.Instance.saveData.powerUpJetpack.incrementValue;
                                break;
                            case PowType.MAGNETIC:
                                deterministicRewards[i].powReward[j].value = Blackboard.Instance.saveData.powerUpMagnetic.incrementValue;
                                break;
                            case PowType.SPEED:
                                deterministicRewards[i].powReward[j].value = Blackboard.Instance.saveData.powerUpSpeed.incrementValue;
                                break;
                        }
                    }
                }
                else
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the entry for rank minus one, clamped at 0, so rank 3 reads entry 2 and rank 0 reads
    /// entry 0. It adds each grant's value to the current value of the matching power-up.
    /// </summary>
    public void GetPowIncrement()
    {
        ExperienceModule player_Experience = Blackboard.Instance.experienceModule;
        int playerLevel = player_Experience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        playerLevel = (playerLevel - 1) >= 0 ? (playerLevel - 1) : 0;
        if (playerLevel < deterministicRewards.Count)
        {
            if (deterministicRewards[playerLevel].powReward.Count > 0)
            {
                for (int i = 0; i < deterministicRewards[playerLevel].powReward.Count; i++)
                {
                    switch (deterministicRewards[playerLevel].powReward[i].powType)
                    {
                        case PowType.STRENGTH:
                            Blackboard.Instance.saveData.powerUpStrength.currentValue += deterministicRewards[playerLevel].powReward[i].value;
                            break;
                        case PowType.COIN_MULTIPLIER:
                            Blackboard.Instance.saveData.powerUpCoins.currentValue += deterministicRewards[playerLevel].powReward[i].value;
                            break;
                        case PowType.DISTANCE_MULTIPLIER:
                            Blackboard.Instance.saveData.powerUpDistance.currentValue += deterministicRewards[playerLevel].powReward[i].value;
                            break;
                        case PowType.JETPACK:
                            Blackboard.Instance.saveData.powerUpJetpack.currentValue += deterministicRewards[playerLevel].powReward[i].value;
                            break;
                        case PowType.MAGNETIC:
                            Blackboard.Instance.saveData.powerUpMagnetic.currentValue += deterministicRewards[playerLevel].powReward[i].value;
                            break;
                        case PowType.SPEED:
                            Blackboard.Instance.saveData.powerUpSpeed.currentValue += deterministicRewards[playerLevel].powReward[i].value;
                            break;
                    }
                }
            }
        }
    }

    internal enum DataOptionManagement
    {
        LOAD = 0,
        SAVE = 1,
        RESET = 2
    }

    /// <summary>
    /// LOAD caches the experience module, the level, the counters and the config, and then fills
    /// the experience thresholds. SAVE writes the counters back and saves the game. RESET zeroes
    /// the counters in memory and in the save data but does not write to disk.
    /// </summary>
    void DataManagement(DataOptionManagement option)
    {
        switch (option)
        {
            case DataOptionManagement.LOAD:
                _playerExperience = Blackboard.Instance.experienceModule;
                _playerLevel = _playerExperience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
                _numberOfSkinGetInRange = Blackboard.Instance.saveData.skinsGetInBoxReward;
                _numberOfSpecialskinGetInRange = Blackboard.Instance.saveData.specialSkinsGetInBoxReward;
                moneyReward.minQuantity = rewardBoxConfig.moneyRewardBase;
                _limitLevelForRandom = rewardBoxConfig.levelsRangeForArmorReward;
                _skinsCanBeUnlockedPerRange = rewardBoxConfig.skinsCanBeUnlockedPerRange;
                _specialSkinsStartLevel = rewardBoxConfig.specialSkinsStartLevel;
                _specialSkinsCanBeUnlockedPerRange = rewardBoxConfig.specialSkinsCanBeUnlockedPerRange;
                SetExperienceRequired();
                break;
            case DataOptionManagement.SAVE:
                Blackboard.Instance.saveData.skinsGetInBoxReward = _numberOfSkinGetInRange;
                Blackboard.Instance.saveData.specialSkinsGetInBoxReward = _numberOfSpecialskinGetInRange;
                Blackboard.Instance.SaveGame();
                break;
            case DataOptionManagement.RESET:
                _numberOfSkinGetInRange = 0;
                _numberOfSpecialskinGetInRange = 0;
                Blackboard.Instance.saveData.skinsGetInBoxReward = _numberOfSkinGetInRange;
                Blackboard.Instance.saveData.specialSkinsGetInBoxReward = _numberOfSpecialskinGetInRange;
                break;
        }
    }
}
