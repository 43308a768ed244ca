using UnityEngine;

public class PopUpInfo : GameOverPanel {

	#region Properties / Variables Inspector
		public MeshRenderer imageReward;
		public SpriteRenderer imageRewardSprite;
		public Texture2D imageCoin;
		public Texture2D imageNotFound;
		public Texture2D imageBravoCoins;
		public TextMesh textInfo;
		public TextMesh textValue;
		public SpriteBorderButton sellButton;
		public SpriteBorderButton takeButton;
		public GameOverGifts panelGift;
		protected int value;
		protected SkinsManager.ElementDefinition skinRobot;
 	#endregion

	#region MonoBehaviour
	//Llama a los metodos SellHandler y TakeHandler cuando interaccionas con los sprites/botones.
	private void OnEnable () {
		sellButton.onTouch += SellHandler;
		takeButton.onTouch += TakeHandler;
	}
    //Deja de llamar a los metodos SellHandler y TakeHandler al desactivarse.
	private void OnDisable()
	{
			sellButton.onTouch -= SellHandler;
			takeButton.onTouch -= TakeHandler;
	}

    //Abre y activa la ventana de información.
	public override void Open(bool _forceRefresh = false) {
			if (!opened) {
					panelGift.Close();
					opened = true;

					gameObject.SetActive(true);
			}
	}
    //Cierra y desactiva la ventana de información.
	public void Close() {
			if (opened) {
					SetSkinRobot(null);
					opened = false;

					gameObject.SetActive(false);

					panelGift.Open(false);
				 }
	}


    /// <summary>
    /// Recibe los parametros para mostrar en popup.
    /// </summary>
    /// <param name="_texture">Icono que se mostrará en el popup.</param>
    /// <param name="_textInfo">Texto con información para a mil.</param>
    /// <param name="_value">Cantidad del material recompensado.</param>
	public void ReciveReward(Sprite _texture, string _textInfo, int _value, RewardType type) {
		switch (type) {
			case RewardType.MONEY:
				Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, _value);
				break;
			case RewardType.NONE:
				Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, _value);
				break;
		}
		
		value = _value;
		SetTexture(_texture);
		SetTextInfo(_textInfo);
		SetValue(_value);
	}

    /// <summary>
    /// Sets de Skin of the item that will be shown in pop up.
    /// </summary>
    /// <param name="_skinRobot">The skin to be shown in pop up.</param>
	public void SetSkinRobot( SkinsManager.ElementDefinition _skinRobot)
	{
		skinRobot = _skinRobot;
	}

    /// <summary>
    /// Sets the texture of the pop up.
    /// </summary>
    /// <param name="_texture">Texture (image) to be shown in pop up.</param>
	protected void SetTexture(Sprite _texture) {
		imageRewardSprite.sprite = _texture;
	}

    /// <summary>
    /// Sets the text info of the pop up.
    /// </summary>
    /// <param name="_textInfo">Text info to be shown in pop up.</param>
	protected void SetTextInfo(string _textInfo) {
			textInfo.text = _textInfo;
	}
	
    /// <summary>
    /// Sets the value of the item that will be shopwn in pop up
    /// </summary>
    /// <param name="_value">Value of the item to be shown in pop up.</param>
	protected void SetValue(int _value) {
			textValue.text = _value.ToString();
	}

    /// <summary>
    /// Sell handler when an item is sold in the pop up.
    /// </summary>
    /// <param name="_collisionInfo">Collision info of the event, hit info</param>
	private void SellHandler(InputManager.TouchCollision _collisionInfo) {
		Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft,value);
		Close ();
	}

    /// <summary>
    /// Take Handler when the item of the pop up is wanted to be saved.
    /// </summary>
    /// <param name="_collisionInfo">Collision info of the event, hit info.</param>
	private void TakeHandler(InputManager.TouchCollision _collisionInfo) {
			if(skinRobot != null){
					bool equipedArmor = SkinsManager.Instance.CurrentArmor ? false : true;
					Blackboard.Instance.saveData.equipedSkin = skinRobot;
			}
			Close();
	}
	#endregion
}
