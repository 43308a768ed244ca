using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BitStrap;

/// <summary>
/// PopUp Info Box Reward. This class extends from PopUpInfoCanvas and implements functionality for what kind of
/// UI components will the box reward have
/// </summary>
public class PopUpInfoBoxReward : PopUpInfoCanvas
{
		public enum StatesAnim{
				ANIM_ARMORIN = 0,
				ANIM_ARMOROUT,
				ANIM_SKININ,
				ANIM_SKINTAKE,
				ANIM_SKINSELL
		}
		string[] _animations = new string[]{
				"PopUpBoxArmor",
				"PopUpBoxArmorOut",
				"PopUpBoxSkinIn",
				"PopUpBoxSkinSell",
				"PopUpBoxSkinEquip"
		};

		#region VariablesInspector / Variables
		public AudioClip[] sounds = new AudioClip[2];
		public Button takeButton;
		public Button okButton;
		public Sprite moneyCard;
		public Sprite skinCard;
		public Sprite armorCard;
		public List<Sprite> armorSprites;
		public Image rewardImage;
		string _animationToPlay;
		#endregion

		#region Methods
		/// <summary>
		/// Sets the PopUP Reward Box type and information(icons, text, etc).
		/// </summary>
		/// <param name="reward">reward.</param>
		public void SetPopUpInformation(SkinsManager.ElementDefinition reward)
		{
				if(reward.type == SkinsManager.ElementType.ARMOR)
				{
						if(gameObject.GetComponent<FXSoundPlayer>())
						{
								gameObject.GetComponent<FXSoundPlayer>().soundClip = sounds[0];
						}
						SetAnimationToPlay(_animations[0]);
						textValue.text = "-";
						rewardImage.sprite = armorCard;
						ButtonsActivator(false);
				}else
				{
						textValue.text = reward.price.ToString();
						rewardImage.sprite = skinCard;
						if(gameObject.GetComponent<FXSoundPlayer>())
						{
								gameObject.GetComponent<FXSoundPlayer>().soundClip = sounds[1];
						}
						SetAnimationToPlay(_animations[2]);
						ButtonsActivator(true);
				}
		}

		public void SetPopUpInformation(int _quantity)
		{
				textValue.text = _quantity.ToString();
				ButtonsActivator(false);
				rewardImage.sprite = moneyCard;
		}
		
		/// <summary>
		/// Activates/desactivates the buttons.
		/// </summary>
		/// <param name="_active">If set to <c>true</c> then the buttons will be activated otherwise desactivated..</param>
		private void ButtonsActivator(bool _active)
		{
				takeButton.gameObject.SetActive(_active);	
				sellButton.gameObject.SetActive(_active);
		}

		public void Close()
		{
				if (opened)
				{
						opened = false;

						gameObject.SetActive(false);
				}
		}

    /// <summary>
    /// Closes the pop up when the animation has finish. Is called in one frame of the animation.
    /// </summary>
		public void ClosePopUpAnim()
		{
				if (opened)
				{
						opened = false;
						gameObject.SetActive(false);
				}
		}

		public override void Open(bool _forceRefresh = false)
		{

				if (!opened)
				{
						if(_animationToPlay != null){
								panelGift.SetActive(false);
								opened = true;

								gameObject.SetActive(true);

								GetComponent<Animator>().Play(_animationToPlay);
								_animationToPlay = null;
						}
				}


		}
		/// <summary>
		/// Shows the armor image.
		/// </summary>
		/// <returns>The armor image.</returns>
		public Sprite ShowArmorImage()
		{
				int curRank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
				Sprite spr= null;
				for (int i = 0; i < armorSprites.Count; i++) 
				{
						if(curRank == i*BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward && curRank % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward == 0)
						{
								spr = armorSprites[i];
						}
				}
				return spr;
		}
		public void CloseArmorPopUp()
		{

				GetComponent<Animator>().Play(_animations[(int)StatesAnim.ANIM_ARMOROUT]);
		}

		public void SetAnimationToPlay(string _animName)
		{
				_animationToPlay = _animationToPlay == _animName? _animationToPlay: _animName;
		}
		public void PlayAnimation(string anim)
		{
				GetComponent<Animator> ().Play (anim);
		}
		#endregion
}
