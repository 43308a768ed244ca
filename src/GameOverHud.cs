/*
 * Drives the end-of-run screen, where game-over panels are shown two at a time, left and right,
 * and the next and back buttons slide the set by two panels with tweens while panelIndex tracks
 * the right-hand panel. Open(true) switches to the gift-box screen instead and Open() returns to
 * the first pair. On the first play a tutorial turns off every active control's collider and
 * highlights only the next button. Button handlers are attached on enable and removed on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeNex.Utils.Reward;
using ElmeNex.Utils.Reward.ObjetiveReward;

public class GameOverHud : MonoBehaviour 
{
	
	public Transform robotRender;
	public SpriteBorderButton backButton;
	public SpriteBorderButton customizeButton;
	public SpriteBorderButton nextButton;
	public SpriteBorderButton exitButton;
	public GameOverGifts boxReward;
	public GameOverPanel[] gameOverPanels;
	public Transform leftSide;
	public Transform rightSide;
	public string retryKey;
	public string nextKey;
	public CustomSoftClip leftSoftClip;
	public CustomSoftClip rightSoftClip;
	public GameObject tutorialHelper;
	
	private int nextButtonPressedCounter = 0;
	/// <summary>
	/// Index of the right-hand panel; the move methods read the entries on either side of it.
	/// </summary>
	private int panelIndex;
	/// <summary>
	/// True while the gift-box screen is shown; the next button then returns to the panels.
	/// </summary>
	private bool boxRewardActive = false;
	private List<UIControl> enabledUIControls = new List<UIControl>();
	
	void Awake()
	{
		for (int i = 0; i < gameOverPanels.Length; i++) 
		{
			GameOverPanel panel = gameOverPanels[i];
			// Only the first panel named MissionsPanel is replaced by a copy, placed 1500 units
			// right of rightSide and parented beside panel 0; the array then holds the copy.
			if(panel.name == "MissionsPanel")
			{
				gameOverPanels[i] = Instantiate(gameOverPanels[i],rightSide.position + Vector3.right * 1500, Quaternion.identity) as GameOverPanel;
				gameOverPanels[i].name = "2 - " +panel.name;
				gameOverPanels[i].transform.parent = gameOverPanels[0].transform.parent;
				break;
			}
		}
		
		exitButton.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		Debug.Log("1234 OPEN");
		backButton.onTouch += BackButtonHandler;
		customizeButton.onTouch += CustomizeButtonHandler;
		nextButton.onTouch += NextButtonHandler;
		exitButton.onTouch += ExitButtonHandler;
	}
	
	void OnDisable()
	{
		backButton.onTouch -= BackButtonHandler;
		customizeButton.onTouch -= CustomizeButtonHandler;
		nextButton.onTouch -= NextButtonHandler;
		exitButton.onTouch -= ExitButtonHandler;
	}
	
	void Update()
	{
	}
	
	private void BackButtonHandler (InputManager.TouchCollision _collisionInfo)
	{
		BackAction();
	}
	
	public void BackAction()
	{
		// From the first pair, back leaves the panels: Close hides panels 0 and 1 and opens the
		// gift box.
		if(panelIndex == 1)
		{
			backButton.gameObject.SetActive(false);
			Close();
			boxReward.Open();
			return;
		}
		else if(panelIndex == 3)
		{
			NotInLastPanel();
		}else
		{
			NotInLastPanel();
		}
		// Each call moves by one panel, so two turn back a whole pair: from panelIndex 3, panels 0
		// and 1 end up shown and 2 and 3 go off to the right.
		MoveToPreviousPanel();
		MoveToPreviousPanel();
	}

	private void NextButtonHandler (InputManager.TouchCollision _collisionInfo)
	{
		// In gift-box mode the next button only reopens the first pair.
		if(boxRewardActive)
		{
			Open();
			return;
		}
		// With 8 panels it slides from index 1 to 3; at 3 InLastSection sets the retry label and
		// shows customize and exit before sliding to 5; at 5 NoMorePanels holds, so EnableRetry
		// restarts the run and hides this HUD.
		if(InLastSection())
		{
			LastPanel();
		}else if(NoMorePanels())
		{
			EnableRetry(null);
		}
		
		if(!boxRewardActive) 
			backButton.gameObject.SetActive(true);
		

		if(!NoMorePanels())
		{
			MoveToNextPanel();
			MoveToNextPanel();
		}
		if(Blackboard.Instance.firstTime == true)
		{
			DisableButtonsForTutorial();
			// Only the next button is re-enabled until panelIndex reaches 5; after that the
			// tutorial ends unless an EnergyPowerCore object exists.
			if(panelIndex<5)
			{
				EnableButton(nextButton);
			}
			else
			{
				GameObject energyCore = GameObject.Find("EnergyPowerCore");
				if(energyCore != null)
					return;
				EndTutorial();
			}
		}
	}
	
	private void MoveToNextPanel()
	{
		// The panel left of the index slides out and the pair at index and index+1 take the left
		// and right spots before the index moves to the new right panel.
		PutOutsideLeft(gameOverPanels[panelIndex-1],0);
		PutOnLeft(gameOverPanels[panelIndex],0);
		PutOnRight(gameOverPanels[panelIndex+1],0);
		panelIndex++;
		gameOverPanels[panelIndex].Open();
		gameOverPanels[panelIndex-1].Open();
		ActivateRobotRender(panelIndex);
	}
	
	private void MoveToPreviousPanel()
	{
		panelIndex--;
		PutOnLeft(gameOverPanels[panelIndex-1],0);
		PutOnRight(gameOverPanels[panelIndex],0);
		PutOutsideRight(gameOverPanels[panelIndex+1],0);
		gameOverPanels[panelIndex-1].Open();
		gameOverPanels[panelIndex].Open();
		ActivateRobotRender(panelIndex);
	}
	
	private void ActivateRobotRender(int _index)
	{
		if(_index == 1)
		{
			robotRender.gameObject.SetActive(true);
		}
		else
		{
			robotRender.gameObject.SetActive(false);
		}
	}
	
	private void EnableRetry(InputManager.TouchCollision _collisionInfo)
	{
		GameMode.Instance.Retry(true);
		gameObject.SetActive(false);
	}
	
	private void CustomizeButtonHandler (InputManager.TouchCollision _collisionInfo)
	{
		GameMode.Instance.ExitGame("Customize", true);
		gameObject.SetActive(false);
	}

	private void ExitButtonHandler (InputManager.TouchCollision _collisionInfo)
	{
		GameMode.Instance.ExitGame("MainMenu", true);
		gameObject.SetActive(false);
	}
	
	public void Close()
	{
		GameOverPanel missionPanel = gameOverPanels[0];
		GameOverPanel medalsPanel = gameOverPanels[1];
		
		missionPanel.gameObject.SetActive(false);
		medalsPanel.gameObject.SetActive(false);
		Open(true);
		
	}
	
	public void Open(bool box = false)
	{
		
		if(box)
		{
			boxRewardActive = true;
			gameObject.SetActive(true);
			customizeButton.gameObject.SetActive(false);
			backButton.gameObject.SetActive(false);
			boxReward.Open();
		}
		
		else{
			boxRewardActive = false;
			boxReward.Close();
			Debug.Log("123 OPEN");
			gameObject.SetActive(true);
			customizeButton.gameObject.SetActive(false);
			backButton.gameObject.SetActive(true);
			
			
			GameOverPanel missionPanel = gameOverPanels[0];
			GameOverPanel medalsPanel = gameOverPanels[1];
			
			PutOnLeft(missionPanel,0);
			PutOnRight(medalsPanel,0);
			
			missionPanel.Open();
			medalsPanel.Open();
			panelIndex = 1;
			
			
			
			if(Blackboard.Instance.firstTime == true)
			{
				Blackboard.Instance.firstTime = false;
			}
			if(Blackboard.Instance.firstTime == true)
			{
				DisableButtonsForTutorial();
				EnableButton(nextButton);
			}
		}
	}
	
	private void LastPanel()
	{
		nextButton.GetComponentInChildren<BravoText>().SetKey(retryKey);
		customizeButton.gameObject.SetActive(true);
		exitButton.gameObject.SetActive(true);
	}
	
	private void NotInLastPanel()
	{
		nextButton.GetComponentInChildren<BravoText>().SetKey(nextKey);
	}
	
	private void PutOnLeft(GameOverPanel _panel, float _time)
	{
		// Killing tweens on the transform first stops an unfinished slide from fighting the new
		// one; moving stays true until the 0.3 second tween calls EndMoving.
		Go.killAllTweensWithTarget(_panel.transform);
		Go.to(_panel.transform, 0.3f, new TweenConfig().vector3Prop("position",leftSide.position).onComplete(delegate{_panel.EndMoving();}));
		_panel.moving = true;
	}
	
	private void PutOnRight(GameOverPanel _panel, float _time)
	{
		Go.killAllTweensWithTarget(_panel.transform);
		Go.to(_panel.transform, 0.3f, new TweenConfig().vector3Prop("position",rightSide.position).onComplete(delegate{_panel.EndMoving();}));
		_panel.moving = true;
	}
	
	private void PutOutsideLeft(GameOverPanel _panel, float _time)
	{
		Vector3 destiny = leftSide.position + Vector3.left * 1500;
		Go.killAllTweensWithTarget(_panel.transform);
		Go.to(_panel.transform, 0.3f, new TweenConfig().vector3Prop("position",destiny).onComplete(delegate{_panel.EndMoving();}));
		_panel.moving = true;
	}
	
	private void PutOutsideRight(GameOverPanel _panel, float _time)
	{
		Vector3 destiny = rightSide.position + Vector3.right * 1500;
		Go.killAllTweensWithTarget(_panel.transform);
		Go.to(_panel.transform, 0.3f, new TweenConfig().vector3Prop("position",destiny).onComplete(delegate{_panel.EndMoving();}));
		_panel.moving = true;
	}
	
	private bool InLastSection()
	{
		return panelIndex==gameOverPanels.Length-5;
	}
	
	private bool NoMorePanels()
	{
		return panelIndex>=gameOverPanels.Length-3;
	}
	
	private void DisableButtonsForTutorial()
	{
		// Records every active UIControl and turns off its collider, so none takes touches until
		// re-enabled.
		foreach(UIControl _control in FindObjectsOfType(typeof(UIControl)))
		{
			if(_control.gameObject.activeSelf == true)
			{
				enabledUIControls.Add(_control);
				_control.GetComponent<Collider>().enabled = false;
			}
		}
	}

	private void RestoreButtonsAfterTutorial()
	{
		foreach(UIControl _control in enabledUIControls)
		{
			_control.GetComponent<Collider>().enabled = true;
		}
		enabledUIControls.Clear();
		enabledUIControls = null;
		tutorialHelper.gameObject.SetActive(false);
		Blackboard.Instance.firstTime = false;
	}

	private void EnableButton(UIControl _controlToEnable)
	{
		// Drops the control from the list and moves the helper to its x and y, keeping the
		// helper's z; parenting makes the helper follow it.
		_controlToEnable.GetComponent<Collider>().enabled = true;
		enabledUIControls.Remove(_controlToEnable);
		tutorialHelper.gameObject.SetActive(true);
		tutorialHelper.transform.position = new Vector3(_controlToEnable.transform.position.x, _controlToEnable.transform.position.y, tutorialHelper.transform.position.z);
		tutorialHelper.transform.parent = _controlToEnable.transform;
	}
	
	private void EndTutorial()
	{
		Blackboard.Instance.firstTime = false;
		tutorialHelper.gameObject.SetActive(false);
		RestoreButtonsAfterTutorial();
	}
}
