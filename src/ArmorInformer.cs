/*
 * Runs a UI panel that previews the next armor reward tied to player rank, toggling an Animator
 * between in and out states on a countdown. Rank comes from Blackboard's experience data, and
 * armor steps come from BoxReward's levelsRangeForArmorReward. Update hides the panel once rank
 * reaches five steps, and while activateAnimation is true it ticks ShowArmorInformer.
 * SetInformation chooses the sprite and level label. ActiveAnimation, DelayAnimationHandler and
 * ResetAnimation let callers re-arm or close the cycle at rank boundaries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ArmorInformer : MonoBehaviour
{
    public Image backGround;
    public Button backGroundButton;
    public List<Sprite> armors = new List<Sprite>();
    public float timeToPlayAnimation = 3.0f;
    public float timeAnimationIn = 1f;
    public float timeAnimationOut = 3f;
    public Image armorImage;
    public Image ExperienceBar;
    public Text levelToUnlock;

    public int levelsToShowInfo = 3;
    public bool activateAnimation = true;

    private bool _playAnimation;
    private float _timeAnimationPlaying;
	private Animator anim;
    private bool _activateAnimationAtStart;

	public Text infoTextArmor;
	public string unlockText="UNLOCK \nNOW";

    public AnimationCondition animationCondition;

	public enum AnimationCondition
	{
		TIME,
		LEVEL,
	}

    void Start()
    {
        // The first toggle, into an in animation, happens one second after Start.
        _timeAnimationPlaying = 1.0f;
		anim = GetComponent<Animator>();
		SetInformation ();

    }

    void Update()
    {
        int _rank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        // For example, with a range of 5 the panel turns itself off from rank 25 on.
        if (_rank >= BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward * 5)
        {
            gameObject.SetActive(false);
        }
        if (activateAnimation)
        {
			ShowArmorInformer();
        }
    }
	
	IEnumerator DelayAnimation(float _delay)
	{
		int loopCounter = 0;
		
		// Polls every frame until the customization changer is playing CustomizerChangerOut, then
		// waits _delay, refreshes the labels and re-arms the cycle; _playAnimation is reset so the
		// next toggle plays an in animation.
		while (true)
		{
			if (BoxReward.instance.customizationChanger.GetComponent<Animation>().IsPlaying("CustomizerChangerOut"))
			{
				yield return new WaitForSeconds(_delay);
				SetInformation ();
				_playAnimation = false;
				activateAnimation = true;

				yield break; 
			}
			
			yield return null;
			loopCounter++;
			Debug.LogWarning("Ciclos!!!!!"+loopCounter);
		}
	}
	public void DelayAnimationHandler(float _delay)
	{
		int _rank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		// Only starts on an exact armor step: with a range of 5, rank 10 starts it and rank 11
		// does not.
		if (_rank % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward == 0)
		{
			StartCoroutine(DelayAnimation(_delay));
		}
	}
	public void ShowArmorInformer()
	{        
		int _rank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        bool _isArmorUnlocked = false;

        // When the countdown expires the phase toggles: an in phase then lasts timeAnimationOut,
        // and an out phase lasts timeAnimationIn.
        _timeAnimationPlaying -= Time.deltaTime;

        if (_timeAnimationPlaying <= 0)
        {
            _playAnimation = !_playAnimation;

            if (_playAnimation)
            {
				// Unlocked means the next rank completes an armor step and the experience bar is
				// full, e.g. range 5, rank 4, fillAmount 1.
				if((_rank+1)%BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward==0 && ExperienceBar.fillAmount==1f)
                {
                    _isArmorUnlocked = true;
                }
                else
                {
                    _isArmorUnlocked = false;
                }

                if (_isArmorUnlocked)
                {
                    backGroundButton.interactable = true;
                    unlockText = "UNLOCK \nNOW";
                    infoTextArmor.text = unlockText;
                    // _isArmorUnlocked is true here, so both conditions leave activateAnimation
                    // false and the cycle stops after this animation.
                    activateAnimation = (animationCondition == AnimationCondition.LEVEL) ? false : true;
					if(animationCondition!=AnimationCondition.LEVEL)
						activateAnimation = _isArmorUnlocked ? false : true;

                    anim.Play("InformerUnlockedIn");
                    _timeAnimationPlaying = timeAnimationOut;
                }
                else
                {
                    backGroundButton.interactable = false;
                    unlockText = "解锁等级";
                    infoTextArmor.text = unlockText;

                    anim.Play("InformerIn");
                    _timeAnimationPlaying = timeAnimationOut;
                }
            }
            else
            {
                anim.Play("InformerOut");

                // _isArmorUnlocked is still false in the out phase, so TIME keeps cycling while
                // LEVEL stops after this out animation.
                activateAnimation = (animationCondition == AnimationCondition.LEVEL) ? false : true;
                if(animationCondition!=AnimationCondition.LEVEL)
                    activateAnimation = _isArmorUnlocked ? false : true;

                _timeAnimationPlaying = timeAnimationIn;
            }
        }
    }

    public void SetInformation()
    {        
        int _rank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        int _range = BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward;

        int _currentArmor = 0;

        // Picks the first armor whose threshold range*(i+1) is above the rank. For example, with
        // range 5 and rank 7: i=0 fails (7<5 is false), i=1 passes (7<10), so sprite 1 is shown
        // and _currentArmor is 2.
        for(int i=0;i<armors.Count;i++)
        {
            if(_rank<_range* (i+1))
            {
                _currentArmor = i + 1;
                armorImage.sprite = armors[i];
                break;
            }
        }

        // This reduces to range*_currentArmor, the rank that unlocks the shown armor (10 in the
        // example). If no armor matched it is 0, and the label falls back to the range.
        _rank -= (_rank - (_range * _currentArmor));

        Debug.LogWarning("Nivel actual: " + _rank);

        if(_rank<=0)
        {
            levelToUnlock.text = _range.ToString();
        }
        else
        {
            levelToUnlock.text = _rank.ToString();
        }


    }
    
    public void ActiveAnimation(bool _active)
    {
        int _rank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);

        // Re-arms only on ranks that are multiples of levelsToShowInfo or one below an armor step;
        // clearing _playAnimation makes the next toggle an in animation.
        if (_rank % levelsToShowInfo == 0 || (_rank + 1) % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward == 0)
        {
            _playAnimation = false;
            activateAnimation = _active;
        }
    }

    public void ResetAnimation()
    {
		int _rank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		
		// Plays the unlocked-out clip only when rank sits exactly on an armor step.
		if (_rank % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward == 0)
		{
			anim.Play("InformerUnlockedOut");
		}
    }
}
