/*
 * Drives the in-game player HUD: distance and best-distance text, the level number, energy and
 * experience fill bars, the avatar for the worn armor, and three power-up fill meters. Start and
 * Reset set the initial state from the save data in Blackboard, and Update rewrites the distance
 * text every frame. HandleEnergyBar and HandleExperienceBar start coroutines that move a bar
 * linearly from its tracked fill to a new ratio over _timeBarValue seconds. A power-up meter is
 * shown only when its extra power-up key is in the save data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class HUDPlayerGamePlay : MonoBehaviour
{
    /// <summary>
    /// Pairs an armor name with its sprite; SetAvatarImage looks entries up by this name.
    /// </summary>
    [System.Serializable]
    public class AvatarImage
    {
        public string name;
        public Sprite avatar;

        public AvatarImage(string _name)
        {
            name = _name;
        }

        public AvatarImage(string _name, Sprite _avatar)
        {
            name = _name;
            avatar = _avatar;
        }
    }

    public Color enable;
    public Color disable;
    public GameObject fp;
    public List<AvatarImage> avatars = new List<AvatarImage>();
    public Text currentDistance, bestDistance, currentLevel;
    public Image energyBar, experienceBar;
    public Image avatarImage;
    public Image jetpack, Magnetic, Armor;

    /// <summary>
    /// Fill ratios tracked apart from the images so the coroutines can step from them; energy
    /// starts full.
    /// </summary>
    private float _currentExperience;
    private float _currentEnergy = 1;
    /// <summary>
    /// Seconds that one bar animation takes: each frame moves the bar by offset * deltaTime / 0.5.
    /// </summary>
    private float _timeBarValue = .5f;

    void Start()
    {
        SetLevelText();
        InitializeBars();
        SetAvatarImage();
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraAfterburner"))
        {
            jetpack.gameObject.SetActive(true);
            jetpack.color = enable;
        }
        
        if(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraMagnetic"))
        {
            Magnetic.gameObject.SetActive(true);
            Magnetic.color = enable;
        }
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraArmor"))
        {
            Armor.gameObject.SetActive(true);
            Armor.color = enable;
        }
    }

    void OnEnable()
    {
        fp.SetActive(true);
    }

    void OnDisable()
    {
        fp.SetActive(false);
    }

    void Update()
    {
        UpdateDistanceRunScore();
    }

    void UpdateDistanceRunScore()
    {
        var _best = Mathf.Round(Blackboard.Instance.saveData.bestRecord);
        var _current = Mathf.Floor(GameMode.Instance.GetDistance());

        currentDistance.text = "里程数: " + _current.ToString();
        // Shows the larger of the rounded saved record and the floored current distance, so the
        // record rises live once passed: record 1200 and distance 1350.7 show 1350.
        bestDistance.text = "最高纪录: " + (_best > _current ? _best.ToString() : _current.ToString());
    }

    void SetLevelText()
    {
        currentLevel.text = Blackboard.Instance.experienceModule
            .GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience).ToString();
    }

    public void InitializeBars()
    {
        _currentEnergy = 1;
        energyBar.fillAmount = 1;
        var getLVL =  Blackboard.Instance.GetComponent<ExperienceModule>()
            .GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience) + 1;
        // Fill is the saved battery cells divided by GetLevelCoins for the rank after the current
        // one; 300 cells over 1000 gives 0.3.
        _currentExperience = Blackboard.Instance.saveData.batteryCells/
                             (float)Blackboard.Instance.experienceModule.GetLevelCoins(getLVL);
        experienceBar.fillAmount = _currentExperience;
        
        Debug.LogWarning("Money Available: " +  Blackboard.Instance.saveData.batteryCells);
    }

    IEnumerator AnimationEnergy(float currentEnergy, float maxEnergy)
    {
        // The per-frame step is a fixed share of the starting gap, so the drop is linear and then
        // snaps onto the target: going from 1 to 0.4 moves 0.6 over 0.5 s. A target above the
        // current fill leaves the bar unchanged.
        float progress = currentEnergy / maxEnergy;
        float offset = _currentEnergy - progress;
        while (_currentEnergy > progress)
        {
            _currentEnergy -= offset * (Time.deltaTime / _timeBarValue);
            energyBar.fillAmount = _currentEnergy;
            if (_currentEnergy <= progress)
            {
                _currentEnergy = progress;
                energyBar.fillAmount = _currentEnergy;
                break;
            }

            yield return null;
        }
    }

    IEnumerator AnimationExperience(float currentXP, float max_XP)
    {
        float progress = currentXP / max_XP;
        // Mirror of the energy animation that only moves upward; a target at or below the current
        // fill leaves the bar unchanged.
        float offset = progress - _currentExperience;
        while (_currentExperience < progress)
        {
            _currentExperience += offset * (Time.deltaTime / _timeBarValue);
            experienceBar.fillAmount = _currentExperience;
            if (_currentExperience > progress)
            {
                _currentExperience = progress;
                experienceBar.fillAmount = _currentExperience;
                break;
            }
            yield return null;
        }
    }

    public void SetAvatarImage()
    {
        string armorName = string.Empty;
        if(SkinsManager.Instance.CurrentArmor!= null)
        {
            armorName = SkinsManager.Instance.CurrentArmor.name;
        }
        else
        {
            armorName = "Default";
        }

        // With no armor worn the 'Default' entry is used; every armor name needs an entry, because
        // Find returns null and reading .avatar then throws.
        avatarImage.sprite = avatars.Find(x => x.name == armorName).avatar;
    }

    public void HandleEnergyBar(float _currentEnergy, float _maxEnergy)
    {
        // Zero or negative energy starts no animation, so the bar keeps its last fill.
        if (_currentEnergy > 0)
        {
            StartCoroutine(AnimationEnergy(_currentEnergy, _maxEnergy));
        }
    }

    public void HandleExperienceBar(float _currentXP, float _max_XP)
    {
        // Experience above the maximum is ignored rather than clamped.
        if (_currentXP <= _max_XP)
        {
            StartCoroutine(AnimationExperience(_currentXP, _max_XP));
        }
    }

    public void Reset()
    {
        SetLevelText();
        InitializeBars();
        SetAvatarImage();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets the matching image's fill to time, which Unity clamps to 0 through 1; other power-up
    /// types change nothing.
    /// </summary>
    public void FPowerUp(PowerUp.POWERUP_TYPE typePowerUp, float time)
    {
        switch (typePowerUp)
        {
            case (PowerUp.POWERUP_TYPE.Jetpack):
                jetpack.fillAmount = time;
                break;
            case (PowerUp.POWERUP_TYPE.Magnetic):
                Magnetic.fillAmount = time;
                break;
            case (PowerUp.POWERUP_TYPE.AutoArmorRefill):
                Armor.fillAmount = time;
                
                break;
        }
    }
}
