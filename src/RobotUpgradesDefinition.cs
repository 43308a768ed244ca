/*
 * Holds the inspector-configured upgrade tiers for each robot attribute and answers lookups
 * against the player's saved upgrade level, rank and currencies read from Blackboard.
 * CanBuyUpgrade chains the next-tier lookup with an ExperienceModule rank check and a balance
 * check for whichever currency that tier is priced in.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotUpgradesDefinition : MonoBehaviour {

    [System.Serializable]
    public class UpgradeLevelDefinition {
        public int costHard;
        public int costSoft;
        public float improvement;
        public string valueDescription;
        public int rankRequired;
        public bool equipable;
    }
    [System.Serializable]
    public class RunBotAttribute {
        public string name;
        public string iconName;
        public RunbotSaveGame.ROBOT_UPGRADES upgradeType;
        public UpgradeLevelDefinition[] level;
        public bool ignore;
    }
    /// <summary>
    /// Result of CanBuyUpgrade: rankRequiered is the rank still needed or -1 when already met, and
    /// hasMoney tells whether the matching balance covers cost.
    /// </summary>
    public class PurchaseUpgradeCheckInfo{
        public int rankRequiered;
        public int cost;
        public RunbotSaveGame.COIN_TYPES coinType;
        public bool hasMoney;
    }
    public RunBotAttribute[] attributes;

    public UpgradeLevelDefinition GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES _attribute){
        int levelToGet = Blackboard.Instance.saveData.GetUpgradeLevel(_attribute);
        Debug.Log("Level for: "+_attribute+" "+levelToGet);
        return GetAttributeInfo(_attribute,levelToGet);
    }

    public UpgradeLevelDefinition GetNextAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES _attribute){
        // A saved level of -1 becomes 0 here and is then raised to 1, so an unset level and level
        // 0 both request tier index 1.
        int levelToGet = Blackboard.Instance.saveData.GetUpgradeLevel(_attribute)+1;
        if (levelToGet==0) {
            levelToGet=1;
        }
        return GetAttributeInfo(_attribute,levelToGet);
    }

    public UpgradeLevelDefinition GetAttributeInfo(RunbotSaveGame.ROBOT_UPGRADES _attribute, int _level) {
        int attributeIndex = SearchAttribute (_attribute);
        int levelToLook=_level;
        // -1 reads the first tier, while the range check below still tests the unadjusted _level;
        // a level at or past the tier count logs a warning and yields null.
        if(levelToLook==-1){
            levelToLook=0;
        }
        if(_level>=attributes[attributeIndex].level.Length){
            Debug.LogWarning("WARNING: Level can not to be major than max level: "+_level+" >= "+attributes[attributeIndex].level.Length);
            return null;
        }
        return attributes[attributeIndex].level [levelToLook]; 
    }

    public RunBotAttribute GetUpgradeAttribute(RunbotSaveGame.ROBOT_UPGRADES _attribute){
        return attributes[SearchAttribute (_attribute)];
    }

    /// <summary>
    /// Returns the index of the first attribute whose upgradeType matches, or attributes.Length
    /// when none does.
    /// </summary>
    private int SearchAttribute(RunbotSaveGame.ROBOT_UPGRADES _attribute){
        int i = 0;
        for (i = 0; i<attributes.Length; i++) {
            if (_attribute==attributes[i].upgradeType) {
                break;
            }
        }
        return i;
    }

    public List<RunBotAttribute> GetAttributesForLevel(int _level){
        List<RunBotAttribute> availableAttributes = new List<RunBotAttribute> ();
        foreach (RunBotAttribute attribute in attributes) {
            if(attribute.ignore){
                continue;
            }
            foreach (UpgradeLevelDefinition upgradeLevel in attribute.level) {
                // An attribute is listed once if any of its tiers requires exactly this rank;
                // ignored attributes are skipped.
                if(upgradeLevel.rankRequired==_level){
                    availableAttributes.Add(attribute);
                    break;
                }
            }
        }
        return availableAttributes;
    }

    public PurchaseUpgradeCheckInfo CanBuyUpgrade(RunbotSaveGame.ROBOT_UPGRADES _attribute){
        // None has no tier data, so no check result is built.
        if (_attribute==RunbotSaveGame.ROBOT_UPGRADES.None) {
            return null;
        }
        UpgradeLevelDefinition useNextLevel = GetNextAttributeLevelData(_attribute);
        PurchaseUpgradeCheckInfo upgradeInfo = new PurchaseUpgradeCheckInfo ();
        // The rank from GetRank is truncated to an int before comparing, so 4.9 counts as rank 4.
        if (useNextLevel.rankRequired>(int)Blackboard.Instance.GetComponent<ExperienceModule>().GetRank(Blackboard.Instance.saveData.playerExperience)) {
            upgradeInfo.rankRequiered=useNextLevel.rankRequired;
        }else{
            upgradeInfo.rankRequiered=-1;
        }
        // A positive hard cost takes precedence and is checked against bravoCoins; otherwise the
        // soft cost is checked against batteryCells. Example: costHard 0, costSoft 500 and 400
        // cells give Soft, cost 500, hasMoney false.
        if (useNextLevel.costHard>0) {
            upgradeInfo.cost=useNextLevel.costHard;
            upgradeInfo.coinType=RunbotSaveGame.COIN_TYPES.Hard;
            if (useNextLevel.costHard>Blackboard.Instance.saveData.bravoCoins) {
                upgradeInfo.hasMoney=false;
            }else{
                upgradeInfo.hasMoney=true;
            }
        }else{
            upgradeInfo.cost=useNextLevel.costSoft;
            upgradeInfo.coinType=RunbotSaveGame.COIN_TYPES.Soft;
            if (useNextLevel.costSoft>Blackboard.Instance.saveData.batteryCells) {
                upgradeInfo.hasMoney=false;
            }else{
                upgradeInfo.hasMoney=true;
            }
        }
        return upgradeInfo;
    }
}
