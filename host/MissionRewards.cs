// The missions' rewards as the mission assets hold them: each level's reward is paid through a
// RunbotMoneyReward (soft coins, the batteries) on the mission manager's prefab. The mission files
// carry only the quantities, so the prefab binds the reward type to the missions it loads.
using UnityEngine;

namespace Host
{
    static class MissionRewards
    {
        public static void Bind(GameObject manager, string path)
        {
            RunbotMoneyReward money = GameScene.Make<RunbotMoneyReward>(manager, "MoneyReward");
            money.coinType = RunbotSaveGame.COIN_TYPES.Soft;
            // The same cached assets the manager loads in its Awake.
            foreach (Object asset in Resources.LoadAll(path))
                if (asset is BravoMission mission && mission.rewards != null)
                    foreach (BravoMission.Reward reward in mission.rewards)
                        if (reward != null && reward.type == null) reward.type = money;
        }
    }
}
