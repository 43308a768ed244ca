/*
 * Picks a reward category by a weighted roll and turns a category into the list of skin
 * definitions it can grant. RamdomRewardBox fills a list with one slot per percentage point of
 * each category and draws one of 100 indexes, so points left unfilled give NONE. ReceiveReward
 * then maps SKIN, MATERIAL and SPECIAL_SKIN to filtered catalogue lists and any other type to
 * null.
 */
using System.Collections.Generic;
using UnityEngine;
public enum RewardType
{
    SKIN,
    SPECIAL_SKIN,
    MATERIAL,
    MONEY,
    NONE,
    ARMOR,
    // The coins share of RamdomRewardBox, as the card and gift screens name it.
    COIN = MONEY,
    /// <summary>
    /// POWERUP and COINS_TYPE_C equal MONEY as well, so code that tests for MONEY matches all four
    /// names, and a switch can hold only one case for them.
    /// </summary>
    POWERUP = MONEY,
    COINS_TYPE_C = MONEY
}

namespace ElmeNex.Utils.Reward
{
    public static class RewardsUtils
    {
        /// <summary>
        /// Proporcionar los porcentages bajo 100, los cuales van añadiendose en base al
        /// RewardType enum
        /// </summary>
        /// <param name="pSpecialSkin"></param>
        /// <param name="pSkin"></param>
        /// <param name="pMaterial"></param>
        /// <param name="pScoins"></param>
        /// <returns></returns>
        public static RewardType RamdomRewardBox(float pSpecialSkin, float pSkin, float pMaterial, float pScoins)
        {
            List<RewardType> valuesShoot = new List<RewardType>();

            // Each loop adds one entry per started unit, since an int counter is compared with a
            // float: 2.5 adds three entries, and zero or a negative value adds none.
            for (int i = 0; i < pSpecialSkin; i++)
            {
                valuesShoot.Add(RewardType.SPECIAL_SKIN);
            }
            for (int i = 0; i < pSkin; i++)
            {
                valuesShoot.Add(RewardType.SKIN);
            }
            for (int i = 0; i < pMaterial; i++)
            {
                valuesShoot.Add(RewardType.MATERIAL);
            }
            for (int i = 0; i < pScoins; i++)
            {
                valuesShoot.Add(RewardType.MONEY);
            }
            // The int overload of Random.Range excludes 100, so the roll is 0 to 99. With 5, 20,
            // 30, 40 there are 95 entries: rolls 0-4 give SPECIAL_SKIN, 5-24 SKIN, 25-54 MATERIAL,
            // 55-94 MONEY, and 95-99 fall past the list and give NONE. Entries beyond index 99 can
            // never be drawn.
            var ramdomizer = Random.Range(0, 100);
            return ramdomizer >= valuesShoot.Count ? RewardType.NONE : valuesShoot[ramdomizer ];
        }
        /// <summary>
        /// Recibir recompensa seleccionada por RewardType
        /// </summary>
        /// <param name="rewardata"></param>
        /// <returns></returns>
        public static List<SkinsManager.ElementDefinition> ReceiveReward(RewardType rewardata)
        {
            // SPECIAL_SKIN reads the same MATERIAL collection as MATERIAL but drops CompleteSkins
            // instead of SpecialSkins. Each case builds a new list, so adding to or removing from
            // it leaves the catalogue collection as it was.
            switch (rewardata)
            {
                case RewardType.MATERIAL:
                    return new List<SkinsManager.ElementDefinition>
                        (SkinsManager.Instance.GetElementsFromCollection(SkinsManager.ElementType.MATERIAL))
                        .FindAll(x => x.category != "SpecialSkins");
                case RewardType.SKIN:
                    return new List<SkinsManager.ElementDefinition>
                        (SkinsManager.Instance.GetElementsFromCollection(SkinsManager.ElementType.SUBSTANCE))
                        .FindAll(x => x.category != "SpecialSkins");
                case RewardType.SPECIAL_SKIN:
                    return new List<SkinsManager.ElementDefinition>
                        (SkinsManager.Instance.GetElementsFromCollection(SkinsManager.ElementType.MATERIAL))
                        .FindAll(x => x.category != "CompleteSkins");
                // MONEY and its aliases, NONE and ARMOR have no element list and get null, which
                // callers must check.
                default:
                    return null;
            }
        }
    }
}
