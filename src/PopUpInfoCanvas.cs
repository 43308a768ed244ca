/*
 * Shows a won reward, credits it to the save data, and lets the player sell it for coins or take
 * the skin by paying half its value. Open and Close toggle the render camera object and the gift
 * panel, and switch the parent canvas between overlay and camera render modes. ReciveReward stores
 * value and fills the texts that SellHandler and TakeHandler later use. Update swaps a few English
 * labels among the children for Chinese text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using ElmeNex.Utils.Reward;

public class PopUpInfoCanvas : GameOverPanel
{
	public Image imageReward;

	public SpriteRenderer imageRewardSprite;

	public Sprite imageCoin;

	public Sprite imageNotFound;

	public Sprite imageBravoCoins;

	public Text textValue;

	public Text textValueShell;

	public GameObject sellButton;

	public GameObject panelGift;

	public PointConverter animationMoney;

	public GameObject cameraRender;

	public PopUpController store;

	/// <summary>
	/// The last granted amount: selling pays it in full, and taking the skin costs half of it.
	/// </summary>
	protected float value;

	protected SkinsManager.ElementDefinition skinRobot;

	/// <summary>
	/// The text "null" marks that no skin name came with the reward, so analytics events are
	/// skipped. Only the sprite overload of ReciveReward sets it.
	/// </summary>
	string nameSkin = "null";

	void Update()
	{
		Debug.Log("是否执行");
		// Every frame walks all child transforms, logs each one, and relabels matching Text and
		// TextMesh contents. Only exact matches change, so a label already replaced stays as it
		// is.
		var t = transform.GetComponentsInChildren<Transform>();
		for (int i = 0; i < t.Length; i++)
		{
			Debug.Log("皮肤界面" + t[i].name + i);
			if (t[i].GetComponent<Text>() != null)
			{
				Debug.Log("11文本" + t[i].GetComponent<Text>().text + "空");
				if (t[i].GetComponent<Text>().text == "SELL")
				{
					t[i].GetComponent<Text>().text = "出售";
				}
				if (t[i].GetComponent<Text>().text == "EQUIP")
				{
					t[i].GetComponent<Text>().text = "装备";
				}
				if (t[i].GetComponent<Text>().text == "New reward/nUNLOCKED!")
				{
					t[i].GetComponent<Text>().text = "解锁新皮肤！";
				}
				if (t[i].GetComponent<Text>().text == "New reward\nUNLOCKED!")
				{
					t[i].GetComponent<Text>().text = "解锁新皮肤！";
				}
			}
			if (t[i].GetComponent<TextMesh>() != null)
			{
				Debug.Log("22文本" + t[i].GetComponent<TextMesh>().text + "空");
				if (t[i].GetComponent<TextMesh>().text == "HOME")
				{
					t[i].GetComponent<TextMesh>().text = "主页";
				}
				if (t[i].GetComponent<TextMesh>().text == "HOME")
				{
					t[i].GetComponent<TextMesh>().text = "主页";
				}
				if (t[i].GetComponent<TextMesh>().text == "HOME")
				{
					t[i].GetComponent<TextMesh>().text = "主页";
				}
				if (t[i].GetComponent<TextMesh>().text == "HOME")
				{
					t[i].GetComponent<TextMesh>().text = "主页";
				}
			}
		}
	}
    public override void Open(bool _forceRefresh = false)
    {
            // A second Open does nothing; the opened flag is inherited from GameOverPanel.
            if (!opened)
            {
                cameraRender.SetActive(true);
                panelGift.SetActive(false);
                opened = true;
                gameObject.SetActive(true);
                GetComponentInParent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            }


    }

    public void Close()
    {
        if (opened)
        {
            cameraRender.SetActive(false);
            // Clearing skinRobot makes TakeHandler do nothing until a new skin is set.
            SetSkinRobot(null);
            opened = false;
            gameObject.SetActive(false);
            panelGift.SetActive(true);
        }
        // The pop-up is inactive here, so the canvas is looked up with inactive objects included.
        GetComponentsInParent<Canvas>(true)[0].renderMode = RenderMode.ScreenSpaceCamera;
    }

    public void ReciveReward(Sprite _texture, string _textInfo, int _value, RewardType type)
	{
		// MONEY also covers COIN, POWERUP and COINS_TYPE_C, which share its value; skin, material
		// and armor rewards credit nothing here.
		switch (type)
		{
			case RewardType.MONEY:
				Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, _value);
				break;
			case RewardType.NONE:
				Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, _value);
				break;
		}
		value = (float)_value;

		SetTexture(_texture);
		SetTextInfo(_textInfo);
		nameSkin = _textInfo;
		SetValue(_value);
	}

	public void ReciveReward(string _textInfo, int _value, RewardType type)
	{
		switch (type)
		{
			case RewardType.MONEY:
				Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, _value);
				break;
			case RewardType.NONE:
				Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, _value);
				break;
		}
		value = (float)_value;

		SetTextInfo(_textInfo);
		SetValue(_value);
	}

	public void ReciveRewardPowerUp(Sprite _texture, string _textInfo, float _value, string key)
	{
		// Power-up time adds up per key: a new key starts at _value, and an existing one grows by
		// it. A value of 5 shows as "+5 s.".
		if (!Blackboard.Instance.saveData.extraPowerUp.ContainsKey(key))
			Blackboard.Instance.saveData.extraPowerUp.Add(key, _value);
		else
			Blackboard.Instance.saveData.extraPowerUp[key] += _value;
		value = _value;

		SetTexture(_texture);
		SetTextInfo(_textInfo);
		textValue.text = "+" + _value.ToString() + " s.";
	}

	public void SetSkinRobot(SkinsManager.ElementDefinition _skinRobot)
	{
		skinRobot = _skinRobot;
	}

	protected void SetTexture(Sprite _texture)
	{
		imageReward.sprite = _texture;
	}

	protected void SetTextInfo(string _textInfo)
	{

	}

	protected void SetValue(int _value)
	{
		textValue.text = _value.ToString();
		// Integer division shows half the value, rounded down: 25 shows 12.
		textValueShell.text = (_value / 2).ToString();

	}

	public void SellHandler()
	{
		// Selling credits the whole stored value as soft coins before closing.
		Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, (int)value);
		if (nameSkin != "null")
		{
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", value, "Skin", nameSkin);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:Skin:" + nameSkin + ":" + SkinsManager.Instance.CurrentSkin.name + ":" + value);
		}
		Close();
	}

	public void TakeHandler()
	{
		if (skinRobot != null)
		{
			// Strictly more cells than half the value are needed: with value 25 the price is 12,
			// so 13 cells pass and 12 do not.
			if (Blackboard.Instance.saveData.batteryCells > ((int)value) / 2)  // value/2 == cells price.
			{
				Blackboard.Instance.saveData.equipedSkin = skinRobot;
				if (nameSkin != "null")
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gacha:Skin:" + nameSkin + ":" + SkinsManager.Instance.CurrentSkin.name + ":" + (-1));
				// C# division truncates toward zero, so -25 / 2 debits 12.
				Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -((int)value) / 2);
				GameHudCanvas.Instance.HandleRefreshLess();
				Close();
			}
			else
			{
				// Without enough cells, the store opens and the reward stays shown.
				store.Open();
			}
		}
	}

}
