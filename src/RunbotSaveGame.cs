/*
 * Holds the player's persistent profile for the robot runner game: currencies, records, audio
 * settings, tutorial flags, upgrade levels and charges, owned customization items, sale prices and
 * timed bonuses. Upgrade levels and charges are keyed by the enum member's name, while shop
 * categories and purchasable counters are keyed by the enum's integer value written as a string.
 * SetBankData is the main path for currency changes: it updates spend totals, recounts affordable
 * upgrades through NumberOfPurchasableItems, saves through Blackboard and then raises the
 * bank-changed events. Many methods read the singletons Blackboard.Instance,
 * BravoMissionManager.Instance and SkinsManager.Instance, and several write to
 * Blackboard.Instance.saveData rather than to this, so they assume this instance is the loaded
 * save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RunbotSaveGame {

	/// <summary>
	/// Soft selects batteryCells and Hard selects bravoCoins in SetBankData, HasMoney and the bank
	/// events.
	/// </summary>
	public enum COIN_TYPES{
		Soft,
		Hard
	};
    /// <summary>
    /// Member names are the keys in robotUpgrades and robotCharges, so renaming a member changes
    /// the key its stored level is read from; integer values are the keys in
    /// shopCatergorieDictionary.
    /// </summary>
    public enum ROBOT_UPGRADES{
        EnergyPowerCore,
        EnergyBateryCells,
        EnergyConversor,
        EnergyCineticGenerator,
        EnergyOverdrive,        
        DefenseShieldGenerator,
        DefenseShieldCapacitor,
        DefenseAutoShield,
        DefenseArmorPlates,
        DefenseReactiveArmor,
        WeaponsPowerLaser,
        WeaponsElectronicSights,
        WeaponsAutoTargetMissiles,
        SystemsJetpack,
        SystemMagneticField,
        SystemNanoMachines,
        SystemAfterBurner,
        SystemRadar,
        VisualHead,
        VisualChest,
        VisualShoulders,
        VisualArms,
        VisualUpperLegs,
        VisualLowerLegs,
        None
    };

    /// <summary>
    /// NONE marks upgrades kept out of the shop categories, and GetPurchasablesUpgradeOfCategory
    /// takes it to mean the total over all categories.
    /// </summary>
    public enum SHOP_CATEGORIES
    {
        ENERGY,
        OFFENSIVE,
        DEFENSIVE,
        SYSTEMS,
        VISUAL,
        NONE
    };

    /// <summary>
    /// Each type has its own expiry string, written by SetDateTimeBonus and checked by
    /// CheckIfThereIsAnyActiveBonus.
    /// </summary>
    public enum TIME_BONUS_TYPES{
        XP,
        Batteries

    }

    /// <summary>
    /// Receives the balance after the change and the signed amount that was applied.
    /// </summary>
    public delegate void BatteryBankChanged(int _currentBatteryBank,int _quantity);

    /// <summary>
    /// Raised only by SetBankData, after the game is saved; EndGame changes batteryCells without
    /// raising it.
    /// </summary>
    public event BatteryBankChanged onBatteryBankChangedEvent;

    public delegate void BravoCoinsBankChanged(int _currentCoinsBank,int _quantity);
    public event BravoCoinsBankChanged onCoinsBankChangedEvent;

	public string date;
	public int version;

    //Audio Settings	
    public float soundVolumeOriginal = 1f;
    public float musicVolumeOriginal = 0.6f;
    public float soundVolume = 1f;
    public float musicVolume = 0.6f;

	public bool migrationDone = false;

	public bool isPurchased;
    public bool doubleCoinsPurchased;
    public bool doubleXpPurchased;

    /// <summary>
    /// Changed with save and events by SetBankData, and without either by EndGame.
    /// </summary>
    public int batteryCells;			//soft money
    public int bravoCoins;				//hard money 
    public float bestRecord;
    public float playerExperience;

    public string lastPlayerSurpassedID;
    public string lastPlayerSurpassedName;

    public int skinsGetInBoxReward;
    public int specialSkinsGetInBoxReward;

    /// <summary>
    /// Set by UnlockItem when an ARMOR element is unlocked.
    /// </summary>
    public SkinsManager.ElementDefinition equipedArmor;
    /// <summary>
    /// The getter returns the backing field as is, so it is null until something assigns it. The
    /// setter turns null into a new element named "RobotCyborgMenu", creates unlockedSkins if
    /// needed and adds the skin to it when Contains does not find it.
    /// </summary>
    public SkinsManager.ElementDefinition equipedSkin {
		get {
			return _equipedSkin;
		}
        set {
            if(value == null)
            {
                SkinsManager.ElementDefinition _default = new SkinsManager.ElementDefinition();
                _default.name = "RobotCyborgMenu";
                value = _default;
            }

            _equipedSkin = value;

            if (unlockedSkins == null)
            {
                unlockedSkins = new List<SkinsManager.ElementDefinition>();
            }

            if (!unlockedSkins.Contains(_equipedSkin))
            {
                unlockedSkins.Add(_equipedSkin);
            }
		} 
	}

    /// <summary>
    /// Being public, this can be assigned directly, which skips the null default and the
    /// unlockedSkins update done by the equipedSkin setter.
    /// </summary>
    public SkinsManager.ElementDefinition _equipedSkin;

    public List<SkinsManager.ElementDefinition> unlockedSkins;

	public int views;
	public bool inConstruction;
	public long timeR;

	public float powerUpTimeModule;

	public float currentPowerUpTime;
	public float maxPowerUpTime;

	/// <summary>
	/// Each power-up record is built with its matching PowType.
	/// </summary>
	public PowerUpData powerUpJetpack = new PowerUpData(PowType.JETPACK);					//JETPACK 		
	public PowerUpData powerUpMagnetic = new PowerUpData(PowType.MAGNETIC);					//MAGNETIC		
	public PowerUpData powerUpStrength = new PowerUpData(PowType.STRENGTH);					//STRENGTH		
	public PowerUpData powerUpSpeed = new PowerUpData(PowType.SPEED);				//SPEED
    public PowerUpData powerUpCoins = new PowerUpData(PowType.COIN_MULTIPLIER);				//COINS MULTIPLIER
    public PowerUpData powerUpDistance = new PowerUpData(PowType.DISTANCE_MULTIPLIER);			//DISTANCE MULTIPLIER
	/// <summary>
	/// Has no initializer, so it stays null until assigned.
	/// </summary>
	public PowerUpData moneyCardRewardData;				// MONEY CARD
	
	public float maxPowFlyValue;
	public float maxPowMagnetValue;
	public float initPowFlyValue;
	public float initPowMagnetValue;
	public float powerUpFlyTimeIncrement;
	public float powerUpMegnetTimeIncrement;
	public float currentprogressDistance = 0;
	public float currentCoinMultiplier = 1f;
	public float totalDistanceRun;
	public int initLevelPowReward;

	public bool showTutorialsaved = true;

	public bool firstTimeRewardCard = true;
	public bool firstTimePowMagnetic = true;
	public bool firstTimePowJetPack = true;
	public bool firstFlyingTutorial = true;
	public bool firstTimeCoinsAssigned = true;
	public bool firstTimePowRewardCalc = true;
	public bool firstTimeGamePlay = true;

	public bool firstTimeInterstitial = true;
	public bool firstTimeShare = true;

	public int currentDistProg;

	public int playerLifeCollisions;

	public float acelerometerSymbol = 1f;
	
	public float currentMuliplierXP;

	public bool headEnabled = false;
	public bool chestEnabled = false;
	public bool upperLegsEnabled = false;
	public bool lowerLegsEnabled = false;
	public bool shouldersEnabled = false;
	public bool armsEnabled = false;

    public int timesPlayed = 0;
    public bool goodPlayer = false;
    public string currentBodySkin;
    public string currentArmorSkin;
    public string currentArmor;

    public bool fiksuGoodPlayerSended;
    public float totalPlayedSeconds;

    public int casualCounter;
    public int hardcoreCounter;

    public int numberOfPurchases;
    public float totalBatteriesPicked;
    public float totalBravocoinsPicked;
    public int batteriesSpent;
    public int bravoCoinsSpent;

    public bool firsTimeLogFacebook = true;

    public bool firsTimePoseEditor = true;

    /// <summary>
    /// These are the upgrades that can be charged.
    /// </summary>
    List<ROBOT_UPGRADES> rechargableUpgrades = new List<ROBOT_UPGRADES>(){ROBOT_UPGRADES.DefenseReactiveArmor,ROBOT_UPGRADES.DefenseAutoShield,ROBOT_UPGRADES.WeaponsAutoTargetMissiles,ROBOT_UPGRADES.SystemAfterBurner};

    /// <summary>
    /// Keys are the integer value of an upgrade as a string. The four rechargeable upgrades map to
    /// NONE, which hides them from category lists and purchasable counts. WeaponsElectronicSights
    /// and None have no entry, and no upgrade maps to OFFENSIVE, so that category's list is empty
    /// and its counter stays 0. NumberOfPurchasableItems indexes this dictionary without
    /// ContainsKey, so any non-ignored attribute that reaches its category check needs an entry
    /// here.
    /// </summary>
    private Dictionary<string, RunbotSaveGame.SHOP_CATEGORIES> shopCatergorieDictionary = new Dictionary<string, RunbotSaveGame.SHOP_CATEGORIES>() { 
        {((int)RunbotSaveGame.ROBOT_UPGRADES.VisualArms).ToString(), RunbotSaveGame.SHOP_CATEGORIES.VISUAL }, 
        {((int)RunbotSaveGame.ROBOT_UPGRADES.VisualChest).ToString(), RunbotSaveGame.SHOP_CATEGORIES.VISUAL },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.VisualHead).ToString(), RunbotSaveGame.SHOP_CATEGORIES.VISUAL },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.VisualLowerLegs).ToString(), RunbotSaveGame.SHOP_CATEGORIES.VISUAL },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.VisualShoulders).ToString(), RunbotSaveGame.SHOP_CATEGORIES.VISUAL },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.VisualUpperLegs).ToString(), RunbotSaveGame.SHOP_CATEGORIES.VISUAL },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.WeaponsAutoTargetMissiles).ToString(), RunbotSaveGame.SHOP_CATEGORIES.NONE },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.DefenseAutoShield).ToString(), RunbotSaveGame.SHOP_CATEGORIES.NONE },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.EnergyPowerCore).ToString(), RunbotSaveGame.SHOP_CATEGORIES.ENERGY },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.DefenseShieldGenerator).ToString(), RunbotSaveGame.SHOP_CATEGORIES.DEFENSIVE },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.DefenseShieldCapacitor).ToString(), RunbotSaveGame.SHOP_CATEGORIES.DEFENSIVE },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.DefenseReactiveArmor).ToString(), RunbotSaveGame.SHOP_CATEGORIES.NONE },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.SystemsJetpack).ToString(), RunbotSaveGame.SHOP_CATEGORIES.SYSTEMS },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.SystemMagneticField).ToString(), RunbotSaveGame.SHOP_CATEGORIES.SYSTEMS },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.SystemNanoMachines).ToString(), RunbotSaveGame.SHOP_CATEGORIES.SYSTEMS },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.SystemAfterBurner).ToString(), RunbotSaveGame.SHOP_CATEGORIES.NONE },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.SystemRadar).ToString(), RunbotSaveGame.SHOP_CATEGORIES.SYSTEMS },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.WeaponsPowerLaser).ToString(), RunbotSaveGame.SHOP_CATEGORIES.SYSTEMS },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.EnergyBateryCells).ToString(), RunbotSaveGame.SHOP_CATEGORIES.ENERGY },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.DefenseArmorPlates).ToString(), RunbotSaveGame.SHOP_CATEGORIES.DEFENSIVE },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.EnergyConversor).ToString(), RunbotSaveGame.SHOP_CATEGORIES.ENERGY },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.EnergyCineticGenerator).ToString(), RunbotSaveGame.SHOP_CATEGORIES.ENERGY },
        {((int)RunbotSaveGame.ROBOT_UPGRADES.EnergyOverdrive).ToString(), RunbotSaveGame.SHOP_CATEGORIES.ENERGY }
    };
    /// <summary>
    /// One counter per category keyed by the category's integer value as a string; NONE has no key,
    /// which is why GetPurchasablesUpgradeOfCategory treats it separately. Reset and refilled by
    /// NumberOfPurchasableItems.
    /// </summary>
    public Dictionary<string, int> currentPurchasableUpgradesPerCategorie = new Dictionary<string, int>() {{((int)RunbotSaveGame.SHOP_CATEGORIES.ENERGY).ToString(),0 },{((int)RunbotSaveGame.SHOP_CATEGORIES.OFFENSIVE).ToString(),0}, 
        {((int)RunbotSaveGame.SHOP_CATEGORIES.DEFENSIVE).ToString(),0}, {((int)RunbotSaveGame.SHOP_CATEGORIES.SYSTEMS).ToString(),0},{((int)RunbotSaveGame.SHOP_CATEGORIES.VISUAL).ToString(),0} };
    public float lastDayTotalScore;
    public float currentDayTotalScore;
    public int lastYearDayNumber;

    public Dictionary<string, string> savedNotifications = new Dictionary<string, string>();

    /// <summary>
    /// Expiry moments stored as DateTime.ToString text of a UTC time; null or unparsable text means
    /// no active bonus.
    /// </summary>
    public string xpBonusDateTimeToFinish;
    public string batteriesBonusDateTimeToFinish;    

    /// <summary>
    /// Keyed by ROBOT_UPGRADES names; a missing key means level 0. The capacity only sizes the
    /// table, matching the 25 enum members.
    /// </summary>
    public Dictionary<string,int> robotUpgrades = new Dictionary<string, int>(25);

    /// <summary>
    /// Only rechargeable upgrades get entries, through UpdateCharge; the dictionary grows past the
    /// initial capacity of 3 if all four are charged.
    /// </summary>
    public Dictionary<string, int> robotCharges = new Dictionary<string, int>(3);

    /// <summary>
    /// Names of owned customization items; names containing "Default" count as owned without being
    /// listed here.
    /// </summary>
    public List<string> customization = new List<string>();

    public bool first5Minutes;
    public bool exitted;

    /// <summary>
    /// Excluded from JSON saving. Maps an item name to a price multiplier, so 0.5 halves the cost;
    /// upgrade lookups use the enum name, GetUpgradesOnSale uses the attribute name.
    /// </summary>
    [JsonFx.Json.JsonIgnore]
    public Dictionary<string, float> onSalePrices = new Dictionary<string, float>();

  
    /// <summary>
    /// Has no initializer, so it stays null until assigned.
    /// </summary>
    public Dictionary<string, float> extraPowerUp;

	/// <summary>
	/// All defaults come from the field initializers.
	/// </summary>
	public RunbotSaveGame(){
        
	}

    /// <summary>
    /// Overwrites the level with no range check and no mission reporting.
    /// </summary>
    public void SetUpgradeLevel(ROBOT_UPGRADES _upgradeToAdd, int _level)
    {
        if (!robotUpgrades.ContainsKey(_upgradeToAdd.ToString()))
        {
            robotUpgrades.Add(_upgradeToAdd.ToString(), 0);
        }

        robotUpgrades[_upgradeToAdd.ToString()] = _level;

    }

    /// <summary>
    /// Adds one level, treating a missing upgrade as level 0, so the first call returns 1. Missions
    /// are bumped only when a mission named "UPGRADE_&lt;enum name&gt;" exists, and then
    /// MAKE_UPGRADE is bumped too. Spends no currency and does not save.
    /// </summary>
    public int IncreaseUpgradeLevel(ROBOT_UPGRADES _upgradeToAdd)
    {
        if (!robotUpgrades.ContainsKey(_upgradeToAdd.ToString()))
        {
            robotUpgrades.Add(_upgradeToAdd.ToString(), 0);
        }

        robotUpgrades[_upgradeToAdd.ToString()]++;
        string NameMissionUpgrade = string.Format("UPGRADE_{0}", _upgradeToAdd.ToString());
        if(BravoMissionManager.Instance.Get(NameMissionUpgrade) != null)
        {
            BravoMissionManager.Instance.IncreaseValue(NameMissionUpgrade, 1.0f);
            BravoMissionManager.Instance.IncreaseValue("MAKE_UPGRADE", 1.0f);
        }

        return robotUpgrades[_upgradeToAdd.ToString()];
    }

    public int GetUpgradeLevel(ROBOT_UPGRADES _upgrade)
    {
        if (robotUpgrades.ContainsKey(_upgrade.ToString()))
        {
            return robotUpgrades[_upgrade.ToString()];
        }

        //So if the upgrade doesnt exist yet the level is 0
        return 0;
    }
    /// <summary>
    /// Returns true if the upgrade has limited number of uses and can be recharged
    /// </summary>
    public bool IsRechargable(ROBOT_UPGRADES _upgrade)
    {
        // True only for the four upgrades in rechargableUpgrades.
        return rechargableUpgrades.Contains(_upgrade);
    }

    /// <summary>
    /// With _relative false the charge is replaced, otherwise added: charges 2 with _quantity -1
    /// gives 1. No clamping, so relative changes can go below zero or past the capacity.
    /// Non-rechargeable upgrades are logged and left unchanged.
    /// </summary>
    public void UpdateCharge(ROBOT_UPGRADES _upgrade, int _quantity, bool _relative = false)
    {
        if (!IsRechargable(_upgrade))
        {
            UnityEngine.Debug.LogError("Upgrade: " + _upgrade + " is not in the list rechargableUpgrades and can not to be upgrades");
            return;
        }

        if (!robotCharges.ContainsKey(_upgrade.ToString()))
        {
            robotCharges.Add(_upgrade.ToString(), 0);
        }        

        if (!_relative)
        {
            robotCharges[_upgrade.ToString()] = _quantity;
        }
        else
        {
            robotCharges[_upgrade.ToString()] += _quantity;
        }

    }

    /// <summary>
    /// Returns 0 for upgrades never charged.
    /// </summary>
    public int GetCharges(ROBOT_UPGRADES _upgrade)
    {
        int charges = 0;

        if (robotCharges.ContainsKey(_upgrade.ToString()))
        {
            charges = robotCharges[_upgrade.ToString()];
        }
        return charges;
    }
    /// <summary>
    /// Returns true if the upgrade is enabled and at the max level for the upgrade in its current level
    /// </summary>
    public bool IsChargeAtFull(ROBOT_UPGRADES _upgrade)
    {
        // An upgrade never charged counts as not full. Otherwise charges must equal exactly the
        // improvement value of the upgrade's current level data, so a count above it also returns
        // false.
        if (!robotCharges.ContainsKey(_upgrade.ToString()))
        {
            return false;
        }

        RobotUpgradesDefinition robotUpgradesDefinition = Blackboard.Instance.robotUpgradesDefinition;

        RobotUpgradesDefinition.UpgradeLevelDefinition levelData = robotUpgradesDefinition.GetAttributeLevelData(_upgrade);

        if (levelData.improvement == GetCharges(_upgrade))
        {
            return true;
        }
        return false;

    }
    /// <summary>
    /// Returns all the upgrades list for its category in order
    /// </summary>
    public List<RobotUpgradesDefinition.RunBotAttribute> GetUpgradeOfShopCategory(SHOP_CATEGORIES _shopCategory)
    {
        // Keeps each definition attribute whose type maps to the requested category and skips
        // unmapped types; passing NONE returns the rechargeable upgrades. The sort reads level[1],
        // so every matching attribute needs at least two levels, and List.Sort is not stable, so
        // equal ranks may come out in any order.
        List<RobotUpgradesDefinition.RunBotAttribute> equipCategoryItems = new List<RobotUpgradesDefinition.RunBotAttribute>();
        foreach(RobotUpgradesDefinition.RunBotAttribute attr in Blackboard.Instance.robotUpgradesDefinition.attributes)
        {
            if (shopCatergorieDictionary.ContainsKey(((int)attr.upgradeType).ToString()))
            {
                if (shopCatergorieDictionary[((int)attr.upgradeType).ToString()] == _shopCategory)
                {
                    equipCategoryItems.Add(attr);
                }
               
            }
        }

        //The specifications for this sorting are in level 1 (level[1] ) since level [0] is not defined 
        equipCategoryItems.Sort((x, y) => x.level[1].rankRequired - y.level[1].rankRequired);

        return equipCategoryItems;
    }


    /// <summary>
    /// Matches attribute names against onSalePrices keys, so an upgrade is listed only if its sale
    /// entry uses the attribute name.
    /// </summary>
    public List<RobotUpgradesDefinition.RunBotAttribute> GetUpgradesOnSale()
    {
        List<RobotUpgradesDefinition.RunBotAttribute> itemsOnSale = new List<RobotUpgradesDefinition.RunBotAttribute>();
        foreach (RobotUpgradesDefinition.RunBotAttribute attr in Blackboard.Instance.robotUpgradesDefinition.attributes)
        {
            if (onSalePrices.ContainsKey(attr.name))
            {
               
                    itemsOnSale.Add(attr);
                
            }
        }

      
        // Orders by the rank required for level 1, lowest first; needs at least two levels per
        // listed attribute.
        itemsOnSale.Sort((x, y) => x.level[1].rankRequired - y.level[1].rankRequired);

        return itemsOnSale;
    }

    /// <summary>
    /// Plain key lookup, so the name must match the key form used when the sale was registered.
    /// </summary>
    public bool IsItemOnSale(string _itenName)
    {
        return onSalePrices.ContainsKey(_itenName);
    }    
    /// <summary>
    /// Gets the cost of the upgrade taking into consideration the discount
    /// </summary>
    /// <param name="_upgrade">Which upgrade do you wanna get the cost for</param>
    /// <param name="_nextLevel">This variable gets the price for the next level of an upgrade instead of the cost for the current level</param>
    public int GetOnSalePrice(ROBOT_UPGRADES _upgrade, bool _nextLevel = false)
    {
        // With _nextLevel the price is taken from the next level's data, otherwise from the
        // current level's.
        RobotUpgradesDefinition.UpgradeLevelDefinition levelData = null;

        if (!_nextLevel)
        {
            levelData = Blackboard.Instance.robotUpgradesDefinition.GetAttributeLevelData(_upgrade);
        }
        else
        {
            levelData = Blackboard.Instance.robotUpgradesDefinition.GetNextAttributeLevelData(_upgrade);
        }

        // int.MaxValue as the result makes any following affordability check fail.
        if ( ! onSalePrices.ContainsKey( _upgrade.ToString() ) )
        {
            Debug.LogError("[ERROR] You are getting a price for an item: " + _upgrade.ToString() + " that is not on sale. Use IsItemOnSale() before calling this method");
            return int.MaxValue;
        }
        // Only costSoft is used. Cost 1000 with multiplier 0.75 gives 750; the cast truncates, so
        // 333.3 becomes 333.
        return (int)((float)levelData.costSoft * onSalePrices[ _upgrade.ToString() ]);
    }

    /// <summary>
    /// Returns a float but truncates to a whole number; for items not on sale it returns
    /// int.MaxValue converted to float.
    /// </summary>
    public float GetOnSalePrice(SkinsManager.ElementDefinition _customizationElement)
    {
        if (! onSalePrices.ContainsKey( _customizationElement.name ) )
        {
            Debug.LogError("[ERROR] You are getting a price for an item: " + _customizationElement.name + " that is not on sale. Use IsItemOnSale() before calling this method");
            return  int.MaxValue;
        }
        return (int)((float)_customizationElement.price * onSalePrices[_customizationElement.name]);
    }    

    /// <summary>
    /// Any name containing "Default" anywhere, case-sensitive, counts as owned; a null name throws.
    /// </summary>
    public bool IsCustomizationItemBuyed(string _name)
    {
        if (_name.Contains("Default"))
        {
            return true;
        }

        return customization.Contains(_name);
    }

    /// <summary>
    /// Needs also a parameter with the material of the default skin, because when an object is saved a json gets created but then when it is deserialized there is no way to tell
    /// it is still referencing to a default material that was instanced and if something else is being loaded then it was just an instance
    /// </summary>
    public bool IsItemEquipped(string _itemName, bool _body, string _defaultMaterialName)
    {
        // _body picks currentBodySkin, otherwise currentArmorSkin; currentArmor is shared by both.
        // "DefaultArmor" is equipped when no armor is set, and "DefaultSkin" when the skin is null
        // or equals _defaultMaterialName. Otherwise the name is compared to the armor and the
        // selected skin; with currentBodySkin "Chrome", IsItemEquipped("Chrome", true, x) is true.
        if (_body)
        {
            if (_itemName == "DefaultArmor" && string.IsNullOrEmpty(currentArmor))
            {
                return true;
            }
            if (_itemName == "DefaultSkin")
            {
                if (currentBodySkin == _defaultMaterialName || currentBodySkin == null)
                {
                    return true;
                }
            }
            return (currentArmor == _itemName || currentBodySkin == _itemName);
        }
        else
        {
            if (_itemName == "DefaultArmor" && string.IsNullOrEmpty(currentArmor))
            {
                return true;
            }
            if (_itemName == "DefaultSkin")
            {
                if (currentArmorSkin == _defaultMaterialName || currentArmorSkin == null)
                {
                    return true;
                }
            }
            return (currentArmor == _itemName || currentArmorSkin == _itemName);
        }
        
    }



    /// <summary>
    /// The price is deducted through the loaded save before the ownership check, so buying an owned
    /// item still spends currency and only logs an error. Balance is not checked here, and the
    /// price is truncated, so 99.9 charges 99, while missions receive the full float price.
    /// </summary>
    public void BuyCustomizationItem(SkinsManager.ElementDefinition _element, COIN_TYPES _coinType, float _price)
    {
        Blackboard.Instance.saveData.SetBankData(_coinType, (int)(-_price));

        if (!IsCustomizationItemBuyed(_element.name))
        {
            customization.Add(_element.name);

            if (_coinType == COIN_TYPES.Soft)
            {
                BravoMissionManager.Instance.IncreaseValue("SPEND_BETTERIES_ON_SKINS", _price);
            }
            else
            {
                BravoMissionManager.Instance.IncreaseValue("SPEND_POWERCORES_ON_SKINS", _price);
            }

            // ARMOR purchases count toward the model-kit mission, every other type toward the
            // texture mission.
            if (_element.type == SkinsManager.ElementType.ARMOR)
            {
                BravoMissionManager.Instance.IncreaseValue("UNLOCK_MODEL_KIT", 1.0f);
            }
            else
            {
                BravoMissionManager.Instance.IncreaseValue("UNLOCK_MODEL_TEXTURE", 1.0f);
            }
        }
        else
        {
            Debug.LogError("[ERROR] You are buying an item that is already buyed: " + _element.name);
        }

        
    }

    /// <summary>
    /// Grants the item at no cost. Already owned items are left as they are and not equipped.
    /// </summary>
    public void UnlockItem(SkinsManager.ElementDefinition _element, bool bodyMode)
    {

       

        if (!IsCustomizationItemBuyed(_element.name))
        {
            customization.Add(_element.name);

            //Now for some reason after you unlock a new item it has to be equipped automatically
            if (_element.type == SkinsManager.ElementType.ARMOR)
            {
                // Assigning null runs the equipedSkin setter, which puts the default
                // "RobotCyborgMenu" skin in place.
                Blackboard.Instance.saveData.equipedArmor = _element;
                Blackboard.Instance.saveData.equipedSkin = null;
            }
            else
            {
                Blackboard.Instance.saveData.equipedSkin = _element;
            }

            //Once it is equipped it has to also trigger saving the customization so the item is really unlocked and saved
            SkinsManager.Instance.SaveCurrentCustomization(bodyMode);

        }
    }


    /// <summary>
    /// Returns true in every case; no state is read.
    /// </summary>
    public bool ThereAreEquippedItems()
    {
        bool itemsEquipped = true;

        return itemsEquipped;
    }

    /// <summary>
    /// Positive _quantity adds and negative spends, with no lower bound on the balance. For example
    /// batteryCells 500 and _quantity -120 adds 120 to batteriesSpent, leaves 380, saves and raises
    /// the battery event with (380, -120). Returns the new balance of the chosen currency.
    /// </summary>
    public int SetBankData(COIN_TYPES _coinType, int _quantity){

        // Zero returns the balance with no recount, save or event.
        if (_quantity == 0)
        {
            return (_coinType == COIN_TYPES.Hard ) ? bravoCoins : batteryCells;
        }

        int bank = 0;

        if (_coinType == COIN_TYPES.Soft)
        {
            if (_quantity <= 0)
            {
                Blackboard.Instance.saveData.batteriesSpent += Mathf.Abs(_quantity);
            }
            	
            batteryCells += _quantity;
            bank = batteryCells;
        }
		else
        {
            if (_quantity <= 0)
            {
                Blackboard.Instance.saveData.bravoCoinsSpent += Mathf.Abs(_quantity);
            }
            
            bravoCoins += _quantity;
            bank = bravoCoins;
        }

        // Recounting before the save keeps the stored counters in step with the new balance.
        NumberOfPurchasableItems();

        Blackboard.Instance.SaveGame();


        if (_coinType == COIN_TYPES.Soft)
        {
            if (onBatteryBankChangedEvent != null)
            {
                onBatteryBankChangedEvent(batteryCells,_quantity);
            }
        }
		else
        {
            if (onCoinsBankChangedEvent != null)
            {
                onCoinsBankChangedEvent(bravoCoins,_quantity);
            }
        }

        return bank;
    }

    public void NumberOfPurchasableItems()
    {
        
        //First reset the current dictionary
        foreach(string key in new List<string>(currentPurchasableUpgradesPerCategorie.Keys) )
        {
            // Keys are copied to a list because assigning through the indexer while enumerating
            // Keys invalidates the enumerator.
            currentPurchasableUpgradesPerCategorie[key] = 0;
        }

        // Rank is derived from the loaded save's experience, not from this instance.
        int currentRank = (int)Blackboard.Instance.experienceModule.GetRank(Blackboard.Instance.saveData.playerExperience);

        // For each non-ignored attribute, levels above the current one are scanned until one is
        // affordable at the player's rank; that level adds one to its category and the scan moves
        // to the next attribute, so each attribute counts at most once.
        foreach (RobotUpgradesDefinition.RunBotAttribute attr in Blackboard.Instance.robotUpgradesDefinition.attributes)
        {
            if (attr.ignore)
                continue;

            // Starts above the owned level, so level 0 is never examined.
            for (int i = GetUpgradeLevel(attr.upgradeType) + 1; i < attr.level.Length; i++)
            {
                if (attr.level[i].rankRequired <= currentRank)
                {
                    // A level is affordable when either currency has a nonzero cost the matching
                    // balance covers; a level priced 0 in both currencies never counts.
                    if ((attr.level[i].costSoft > 0 && batteryCells >= attr.level[i].costSoft) || (attr.level[i].costHard > 0 && bravoCoins >= attr.level[i].costHard))
                    {
                        // NONE and VISUAL attributes keep scanning higher levels but never add to
                        // a counter.
                        if (shopCatergorieDictionary[((int)attr.upgradeType).ToString()] != RunbotSaveGame.SHOP_CATEGORIES.NONE)
                        {
                            if (shopCatergorieDictionary[((int)attr.upgradeType).ToString()] == RunbotSaveGame.SHOP_CATEGORIES.VISUAL)
                                continue;

                            currentPurchasableUpgradesPerCategorie[((int)shopCatergorieDictionary[((int)attr.upgradeType).ToString()]).ToString()]++;
                            break;
                        }
                        continue;
                    }
                }

                // A level out of rank stops the scan when it costs more than the balance in either
                // currency; otherwise the next level is tried. Example: level 2 needs rank 5 at
                // rank 3, costs 200 soft with 300 batteries, so level 3 is checked next.
                if (attr.level[i].costSoft > batteryCells || attr.level[i].costHard > bravoCoins)
                {
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Returns the count of purchasable items for a given category or the total count of purchasable upgrades (except Visual type) if NONE is passed.
    /// </summary>
    public int GetPurchasablesUpgradeOfCategory(SHOP_CATEGORIES _upgradeCategory)
    {
        // Counts are those from the last NumberOfPurchasableItems run; nothing is recounted here.
        if (_upgradeCategory == SHOP_CATEGORIES.NONE)
        {
            return TotalNumberOfPurchasableUpgrades();
        }
        else
        {
            return currentPurchasableUpgradesPerCategorie[((int)_upgradeCategory).ToString()];
        }
    }

    /// <summary>
    /// Sums every category counter; VISUAL is never incremented, so it adds nothing.
    /// </summary>
    private int TotalNumberOfPurchasableUpgrades()
    {
        int total = 0;
        foreach (KeyValuePair<string, int> item in currentPurchasableUpgradesPerCategorie)
        {
            total += item.Value;
        }

        return total;
    }

    /// <summary>
    /// Inclusive comparison of the whole-number balance against the float amount.
    /// </summary>
    public bool HasMoney(float _quantity,COIN_TYPES _type)
    {
        if (_type == COIN_TYPES.Hard)
        {
            return ( bravoCoins >= _quantity );
        }
        else
        {
            return ( batteryCells >= _quantity );
        }
    }

    /// <summary>
    /// Multiplies points by the XP bonus factor and the server multiplier. For example 1000 points
    /// with an active XP time bonus, double XP purchased and server multiplier 1.5 gives 1000 * 4 *
    /// 1.5 = 6000.
    /// </summary>
    public static float GetExperienceBasedOnGamePoints(float _points)
    {
        int xpBonus = 1;
        float xpServerMultiplier = 1;
        // The server multiplier applies only when the loader and its data exist and the server
        // flag is on; otherwise it stays 1.
        if (LoadServerData.Instance != null && LoadServerData.Instance.serverDataSave != null && LoadServerData.Instance.serverDataSave.UseServerDataProperty)
        {
            xpServerMultiplier =  LoadServerData.Instance.serverDataSave.ServerExperienceMuliplierProperty;
        }

        List<RunbotSaveGame.TIME_BONUS_TYPES> listOfBonus = Blackboard.Instance.saveData.CheckIfThereIsAnyActiveBonus();
        if (listOfBonus.Count > 0 && listOfBonus.Contains(RunbotSaveGame.TIME_BONUS_TYPES.XP))
        {
            xpBonus = 2;
        }

        if (Blackboard.Instance.saveData.doubleXpPurchased)
        {
            xpBonus *= 2;
        }
       
        return (_points * xpBonus * xpServerMultiplier);
    }

    /// <summary>
    /// Adds the run's rewards directly, with no save, event, recount or spend tracking. A record
    /// needs strictly more meters than bestRecord, so an equal distance returns false.
    /// </summary>
    public bool EndGame(int _energyCells,int _bravoCoins,float _meters){

        bool newRecord = false;

        batteryCells += _energyCells;
        
        bravoCoins += _bravoCoins;

        if(_meters > bestRecord){
			bestRecord = _meters;		

            newRecord = true;
        }

        return newRecord;
	}

    /// <summary>
    /// Expiry is now in UTC plus _timeToExpire hours; a new call replaces any running expiry of
    /// that type instead of extending it, then saves.
    /// </summary>
    public void SetDateTimeBonus(float _timeToExpire,TIME_BONUS_TYPES _type )
    {
        string result =DateTime.UtcNow.AddHours(_timeToExpire).ToString();
        if (_type == TIME_BONUS_TYPES.XP)
        {
            xpBonusDateTimeToFinish = result;
        }else
        {
            batteriesBonusDateTimeToFinish = result;
        }

        Blackboard.Instance.SaveGame();
    }

    /// <summary>
    /// Returns XP before Batteries when both are active, or an empty list. The text is parsed with
    /// the current culture, so the culture in effect when it was written must be able to read it;
    /// the parsed value is compared by ticks with UtcNow.
    /// </summary>
    public List<TIME_BONUS_TYPES> CheckIfThereIsAnyActiveBonus()
    {
        List<TIME_BONUS_TYPES> resultList = new List<TIME_BONUS_TYPES>();
        DateTime resultDate;
        if (DateTime.TryParse(xpBonusDateTimeToFinish,out resultDate))
        {
            if (DateTime.UtcNow < resultDate)
            {
                resultList.Add(TIME_BONUS_TYPES.XP);
            }
        }

        if (DateTime.TryParse(batteriesBonusDateTimeToFinish, out resultDate))
        {
            if (DateTime.UtcNow < resultDate)
            {
                resultList.Add(TIME_BONUS_TYPES.Batteries);
            }
        }

        return resultList;

    }

    /// <summary>
    /// Gets the player type base in the number of casual games and hardcore games played
    /// </summary>
    public string GetPlayerType()
    {
        // Ratio is hardcore games over casual games. No casual games, including 0 of both, gives
        // HardcorePlayer; with 10 casual games, 8 hardcore gives CasualPlayer, 10 gives
        // MiddlePlayer and 12 gives HardcorePlayer.
        string playerType = "MiddlePlayer";
        if (casualCounter == 0)
        {
            playerType = "HardcorePlayer";
        }
        else
        {
            float deltaCasual = 0f;
            deltaCasual = (float)hardcoreCounter / casualCounter;
            if (deltaCasual <= 0.9f)
            {
                playerType = "CasualPlayer";
            }
            else if (deltaCasual >= 1.1f)
            {
                playerType = "HardcorePlayer";
            }
        }
        
        return playerType;
    }
    
}
