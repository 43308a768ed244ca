/*
 * Runs the gift-box screen shown after a run, where the player spends keys to open gift buttons
 * and each opened gift shows a random reward in the popup. Keys come from a box picked during the
 * run, from spending soft currency, or from finishing a rewarded video, and each path calls
 * RefreshKeys so the labels match the counter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ElmeNex.Utils.Reward;

using FyberPlugin;

public class GameOverGifts : GameOverPanel 
{
	public SpriteBorderButton[] gifts;
	public TextMesh numberOfKeysText;
	public SpriteBorderButton keysForWatchVideo;
	public SpriteBorderButton keysForSpendMoney;
	public TextMesh coinsText;
	public PopUpInfo popUp;

	/// <summary>
	/// Set to zero only in Awake, so keys from earlier enables carry over while the object lives.
	/// </summary>
	private int _numberOfKeys = 0;
	

	public int numberOfSpendCoins = 300;
	public string keyText = string.Empty;

	void Awake()
	{
		_numberOfKeys = 0;

		SkinsManager.Instance.ReloadAssetBundle();
	}

	void OnEnable()
	{
		coinsText.text = Blackboard.Instance.saveData.batteryCells.ToString();
		// Grants three keys on each enable while GetBoxPicked returns above zero.
		if(GameMode.Instance.GetBoxPicked() > 0)
		{
			_numberOfKeys+=3;
		}
		RefreshKeys();
		foreach(SpriteBorderButton sb in gifts)
		{
			sb.onTouch += OnClickedGift;
		}

		keysForWatchVideo.onTouch += OnClickedWatchVideo;
		keysForSpendMoney.onTouch += OnClickedSpendMoney;
		
	}

	void OnDisable()
	{
		foreach(SpriteBorderButton sb in gifts)
		{
			sb.onTouch -= OnClickedGift;
		}
		keysForWatchVideo.onTouch -= OnClickedWatchVideo;
		keysForSpendMoney.onTouch -= OnClickedSpendMoney;
	}
	
	public override void Open(bool _forceRefresh = false)
	{
		// The opened guard makes repeated Open calls do nothing until Close clears it.
		if(!opened)
		{
			opened = true;
			gameObject.SetActive(true);
			RefreshKeys();
		}
	}
	
	public void Close()
	{
		opened = false;
		gameObject.SetActive(false);
		
	}

	private void OnClickedGift(InputManager.TouchCollision _collisionInfo)
	{
		if(_numberOfKeys <= 0)
		{
			_numberOfKeys = 0;
			return;
		}

		_numberOfKeys--;
		RefreshKeys();

		// Hides the touched gift button so it cannot be opened again.
		_collisionInfo.touchInfo.uicontrol.gameObject.SetActive(false);

		RewardType type = ElmeNex.Utils.Reward.RewardsUtils.RamdomRewardBox(5f, 10f, 20f, 30f);

		if(type == RewardType.COINS_TYPE_C)
		{
			Rect rect = new Rect(0, 0, popUp.imageBravoCoins.width, popUp.imageBravoCoins.height);
			Vector2 pivot = new Vector2(0.5f, 0.5f);
			Sprite newSprite = Sprite.Create(popUp.imageBravoCoins, rect, pivot);
			// Random.Range with ints excludes the upper bound, so this gives 1 or 2 special coins,
			// and the coin branch below gives 10 to 199.
			popUp.ReciveReward(newSprite, "Special Coins", UnityEngine.Random.Range(1,3), type);
			popUp.sellButton.gameObject.SetActive(false);
			
		}else if (type == RewardType.NONE)
		{
			Rect rect = new Rect(0, 0, popUp.imageCoin.width, popUp.imageCoin.height);
			Vector2 pivot = new Vector2(0.5f, 0.5f);
			Sprite newSprite = Sprite.Create(popUp.imageCoin, rect, pivot);
			popUp.ReciveReward(newSprite, "Coins", UnityEngine.Random.Range(10,200), type);
			popUp.sellButton.gameObject.SetActive(false);
		}else
		{
			// Skin rewards pick one entry of the list for the type, fall back to imageNotFound
			// when no thumbnail loads, and pass the price as the amount.
			popUp.sellButton.gameObject.SetActive(true);
			
			List<SkinsManager.ElementDefinition> localList = ElmeNex.Utils.Reward.RewardsUtils.ReceiveReward(type);
			int random = UnityEngine.Random.Range(0, localList.Count);
			
			Texture2D Texture = SkinsManager.Instance.LoadThumbnail(localList[random].name);
			
			if(Texture == null)
			{
				Texture = popUp.imageNotFound;
			}
			
			Rect rect = new Rect(0, 0, Texture.width, Texture.height);
			Vector2 pivot = new Vector2(0.5f, 0.5f);
			Sprite newSprite = Sprite.Create(Texture, rect, pivot);
			
			popUp.ReciveReward(newSprite, localList[random].name, (int)localList[random].price, type);
			popUp.SetSkinRobot(localList[random]);
			
		}
		
		popUp.Open();
	}
	
	private void OnClickedSpendMoney(InputManager.TouchCollision _collisionInfo)
	{
		// Keys are bought only when the balance covers the cost, and the debit goes through
		// SetBankData as a negative amount.
		if(Blackboard.Instance.saveData.batteryCells >= numberOfSpendCoins)
		{
			_numberOfKeys+=3;
			Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -numberOfSpendCoins);
		}
		RefreshKeys();
	}
	
	private void OnClickedWatchVideo(InputManager.TouchCollision _collisionInfo)
	{
		// Removing before adding keeps at most one subscription from this panel, however often the
		// button is tapped.
		FyberCallback.AdFinished -= OnVideoFinished;
		FyberCallback.AdFinished += OnVideoFinished;
		FyberManager.Instance.RewardedVideoRequest();
	}
	
	private void OnVideoFinished(AdResult result)
	{
		switch(result.AdFormat) 
		{
		case AdFormat.REWARDED_VIDEO:
			Debug.Log("video closed with result: "+result.Status+ "and message: "+result.Message);
			// Only a rewarded video whose message is CLOSE_FINISHED grants three keys; the handler
			// unsubscribes after any result.
			if(result.Message == "CLOSE_FINISHED")
			{
				_numberOfKeys+=3;
				RefreshKeys();
			}
			break;
		}
		FyberCallback.AdFinished -= OnVideoFinished;
	}
	
	private void RefreshKeys()
	{
		coinsText.text = Blackboard.Instance.saveData.batteryCells.ToString();
		numberOfKeysText.text = _numberOfKeys.ToString() + " " + keyText;
	}
}
