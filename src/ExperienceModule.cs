/*
 * Maps player experience to a rank and back through two animation curves, and derives coin
 * amounts, progress fractions and playtime estimates from levels. Awake must run first, since it
 * builds the inverse curve that GetLevelExp, and through it GetLevelProgress and the coin and
 * playtime helpers, evaluate; GetRank and its variants read the forward curve directly.
 */
using UnityEngine;

    
public class ExperienceModule : MonoBehaviour {


    public AnimationCurve experienceCurve;
    public int levelToCheck;
    public float topLevel = 100;
    public float maxExperienceToMaxLevel=100;
    public bool minLevelReturnsOne;
    public AnimationCurve invertedExperienceCurve;
    public float multiplierCoins = 0.05f;
    public int coinsMinAmount = 100;
    public int coinMultiplierPerLevel = 50;

    void Awake () {
        // Each key's time and value are swapped and its tangents inverted, so the new curve maps
        // normalized level back to normalized experience; keys are added to whatever the inverse
        // curve already holds.
        foreach (Keyframe keyframe in experienceCurve.keys) {
            Keyframe newKeyframe = new Keyframe(keyframe.value, keyframe.time, 1/ keyframe.inTangent, 1 / keyframe.outTangent);
            invertedExperienceCurve.AddKey(newKeyframe);
        }
    }

    /// <summary>
    /// Gets the level exp based on given level ignoring current level and rank experience.
    /// </summary>
    /// <returns>The level exp.</returns>
    /// <param name="_levelToCheck">Level to check.</param>
    public float GetLevelExp(float _levelToCheck){
        // Example: with topLevel 100, level 50 evaluates at 0.5; an inverse value of 0.25 with
        // maxExperienceToMaxLevel 100 gives 25 experience.
        float value = invertedExperienceCurve.Evaluate(_levelToCheck / topLevel); 
        return Mathf.Clamp(value * maxExperienceToMaxLevel,0,maxExperienceToMaxLevel);
    }


    public int GetLevelCoins(float _levelToCheck){
        return (int)(_levelToCheck*coinsMinAmount);
    }

    public float GetNormalizedLevelCoinsValue(int currentCoins, float _levelToCheck){
        return ((float)currentCoins/(GetLevelExp(_levelToCheck)*multiplierCoins));
    }


    public int GetCoinsLevel(int _levelToCheck){
        int rankModifier = _levelToCheck*coinMultiplierPerLevel;
        return rankModifier;
    }

    public float GetRank(float _experience){
        // Experience is normalized against maxExperienceToMaxLevel, run through the forward curve
        // and scaled to topLevel; the lower clamp is 1 or 0 depending on minLevelReturnsOne.
        float useExp = _experience/maxExperienceToMaxLevel;
        float barrierValue = experienceCurve.Evaluate(useExp);
        float returnValue = barrierValue * topLevel;
        if (minLevelReturnsOne) {
            return Mathf.Clamp (returnValue, 1, topLevel);
        } else {
            return Mathf.Clamp (returnValue, 0, topLevel);
        }
    }

    public float GetRankNumber(float _experience){
        return Mathf.Floor(GetRank(_experience));
    }

    public int GetRankNumberRounded(float _experience){
        return (int)Mathf.Round(GetRank(_experience));
    }

    private float GetRoundedRank(float _experience){
        float useExp = _experience/maxExperienceToMaxLevel;
        float barrierValue = experienceCurve.Evaluate(useExp);
        // Unlike GetRank this floors the level and always clamps at 0, ignoring
        // minLevelReturnsOne.
        return Mathf.Clamp(Mathf.Floor (barrierValue * topLevel),0,topLevel);
    }


    public float GetLevelProgress(float _experience){
        float currentLevel = GetRoundedRank(_experience);
        // -1 marks the top level, where there is no next level to measure against.
        if (currentLevel == topLevel) {
            return -1f;
        }
        float experienceBase = GetLevelExp (currentLevel);
        float experienceNext = GetLevelExp (currentLevel+1);
        // Example: base 20, next 30 and experience 25 give 0.5.
        float progress = (_experience - experienceBase) / (experienceNext - experienceBase);
        return progress;
    }

    private float CheckGlobalGameplayTimeForLevel(int _level,float _xpPerMinute){
        // Experience over experience per minute gives minutes; dividing by 60 gives hours.
        return GetLevelExp(_level) / _xpPerMinute / 60.0f;
    }

    private float CheckGameplayTimeSiceTheLastLevel(int _level,float _xpPerMinute){
        int prevLevel = Mathf.Clamp(_level-1,0,int.MaxValue);
        float levelSpecificXP = GetLevelExp(_level);
        float levelSpecificXPBefore = GetLevelExp(prevLevel);
        return ((levelSpecificXP - levelSpecificXPBefore) / _xpPerMinute) / 60.0f;
    }
}
