// The objective rewards' namespace, beside RewardsUtils' ElmeNex.Utils.Reward: GameOverHud imports
// it, and nothing of the game's code is declared in it.
namespace ElmeNex.Utils.Reward.ObjetiveReward
{
}
