/*
 * Manages one pooled stretch of track. EnableModule attaches it to the previous stretch, orients
 * and positions it, then fills it with obstacles from a difficulty-filtered preset and with
 * collectible items. DisableModule undoes this and hands the module back to ModulesManager. Each
 * active module links to its predecessor, and enabling a new one disables the module two links
 * back, so only a short chain stays live. Item generation also reads and changes shared counters
 * on GameMode and tutorial settings on TutorialManager, so the order in which modules are
 * generated decides where boxes and tutorial power-ups appear.
 */
using UnityEngine;
using System.Collections.Generic;

public class Module : MonoBehaviour
{
	//Runtime data
	public string moduleId;
    [HideInInspector]
	public List<string> presets = new List<string>();
	
	[HideInInspector]
	public List<AbstractTrackElement> obstacles = new List<AbstractTrackElement>();
	
	[HideInInspector]
	public List<AbstractItem> items = new List<AbstractItem>();
    /// <summary>
    /// Holds the preset chosen by the last obstacle pass, or null when none matched the difficulty.
    /// </summary>
    public Preset CurrentLoadedPreset {get; protected set;}
	
	public float length;
	public float weight = 1;
	public ModulesManager.ZONE transitionZone;
	public bool hasFallTrigger;
	public CORNER_TYPE cornerType;
	public string nightScene = "GameNight";
	public Preset[] presetsToAdd;

    public int minimumDifficulty;

	[HideInInspector]
	public int selectedPresetIndex = -1;
	[HideInInspector]
	public int previousSelectedPresetIndex = -1;
	[HideInInspector]
	public Module extraPreviousModule = null;

	[HideInInspector]
	public bool itemsFreeMove;

	//Private
	Transform myTransform;
	/// <summary>
	/// Set by EnableModule and cleared by DisableModule. EnableModule walks this link two steps
	/// back to find the module to switch off.
	/// </summary>
	Module previousModule;
	/// <summary>
	/// Parts of this module that a following Both-corner module switched off. DisableModule turns
	/// them back on before the module returns to the pool.
	/// </summary>
	List<GameObject> disabledPartsForCorner = new List<GameObject>();
	bool boxInstanceOn;
	
	void Awake()
	{
		myTransform = transform;
	}

	void Start () 
	{

	}

	public bool IsInUse()
	{
		return gameObject.activeSelf;
	}

	//Instantiate a preset
	public virtual void EnableModule(Module _previousModule, Vector3 _attachPosition, CORNER_TYPE _corner, bool _generateObstacles, Preset _noRandomPreset = null)
	{
		gameObject.SetActive(true);

		if(_previousModule != null)
		{
			previousModule = _previousModule;
			// Disabling the module two links back keeps only this module and its predecessor from
			// the chain active. The guard covers a pooled instance that turns out to be its own
			// grand-predecessor.
			if(_previousModule.GetPreviousModule() != null && _previousModule.GetPreviousModule().GetPreviousModule() != null) 
			{
				Module antiPreviousModule = _previousModule.GetPreviousModule().GetPreviousModule();
				if (antiPreviousModule != this)
					antiPreviousModule.DisableModule ();
				else 
					Debug.LogError("[ERROR] Rare case, we can not disable previoius.previous module because is equal to this");
			}
			Vector3 forward = _previousModule.transform.forward;
			// Roof transitions ignore the previous direction and use a fixed orientation from the
			// manager before any corner turn is applied.
			if (transitionZone == ModulesManager.ZONE.ROOFS) 
			{
				forward = ModulesManager.specialFinalModuleOrientation;
			}
            // Corners turn the direction 90 degrees about the vertical axis. For example, a
            // previous forward of (0,0,1) becomes (1,0,0) for Right and (-1,0,0) for Left.
            if (_corner == CORNER_TYPE.Right)
            {
                forward = Quaternion.Euler(new Vector3(0, 90, 0)) * forward;
            }
            else if (_corner == CORNER_TYPE.Left)
            {
                forward = Quaternion.Euler(new Vector3(0, -90, 0)) * forward;
            }

            transform.forward = forward;
		}
		else
			Debug.LogWarning("No previous module for this module: " + gameObject.name);

        transform.position = _attachPosition;

        // The pooled fall trigger is placed 4 units below the next attach point along this
        // module's up axis, and only in play mode.
        if (hasFallTrigger && Application.isPlaying)
        {
            Pool p = PoolManager.Instance.GetPool(ModulesManager.Instance.fallKillTrigger, true);
            p.GetElement(GetNextModuleAttachPosition() + myTransform.up * -4, myTransform.rotation);
        }

        // In FLYING transition zones, obstacles and items are placed only once the saved tutorial
        // flag is set; every other zone always places them.
        if(transitionZone != ModulesManager.ZONE.FLYING || Blackboard.Instance.saveData.showTutorialsaved)
        {
            PlaceObstaclesAndItems(_generateObstacles, _noRandomPreset);
        }
        
		// Enable gameover triggers

        ModuleEnterTrigger moduleEnterTrigger = GetComponentInChildren<ModuleEnterTrigger>();
		if (moduleEnterTrigger != null)
			moduleEnterTrigger.Reset();
		// A module marked Both switches off the previous module's DisableForCorners parts and
		// stores them on that module, which reactivates them when it is disabled.
		if (cornerType == CORNER_TYPE.Both && _previousModule != null) 
		{
			DisableForCorners[] dfcs = _previousModule.GetComponentsInChildren<DisableForCorners>();
			foreach (DisableForCorners dfc in dfcs) {
				_previousModule.disabledPartsForCorner.Add(dfc.ToggleOff ());
			}
		}
	}

    /// <summary>
    /// When _obstacles is true, places a preset's obstacles and power items, using _noRandomPreset
    /// if given and otherwise a random preset for the current difficulty. When it is false, items
    /// are laid out in the flying pattern and no obstacles are placed.
    /// </summary>
    public void PlaceObstaclesAndItems(bool _obstacles = false, Preset _noRandomPreset = null, bool anySecretBox = false)
    {
        if (_obstacles)
        {
            Preset preset = null;
            if (_noRandomPreset == null)
            {
                preset = GetRandomPreset((int)GameMode.Instance.difficulty.currentValue);
            }
            else
            {
                preset = _noRandomPreset;
            }

            if (preset != null)
            {
                InstantiatePreset(preset);
                GenerateItems(preset, false);
            }

            // Recorded even when null, so a failed pick clears the value left from an earlier use.
            CurrentLoadedPreset = preset;
        }
        else
        {
			GenerateItems(null, true);
        }

    }

	public void DisableModule()
	{
		// An already inactive module is left unchanged, so calling this again does nothing.
		if(gameObject.activeSelf)
		{
            if (disabledPartsForCorner.Count > 0)
            {
                foreach (GameObject p in disabledPartsForCorner)
                {
                    p.SetActive(true);
                }
                disabledPartsForCorner.Clear();
            }
            gameObject.SetActive(false);
			
			// In play mode the extra module is recursively disabled and unlinked; in the editor it
			// is destroyed outright.
			if(extraPreviousModule != null)
            {
                if (Application.isPlaying)
                {
                    extraPreviousModule.DisableModule();
                    extraPreviousModule = null;
                }
                else
                {
                    DestroyImmediate(extraPreviousModule.gameObject);
                }
            }
            
			// Obstacles and items are returned before the manager is told. The predecessor link is
			// cleared last, so the next EnableModule starts from an empty chain link.
			ResetModule();
			ModulesManager.Instance.DisableModule(this);
			previousModule = null;
		}
	}

	/// <summary>
	/// For None, the attach point is this module's position moved length units along the game
	/// direction; position (0,0,0), direction (0,0,1) and length 30 give (0,0,30). Left and Right
	/// read the points set on the CornerObstacle child, and Both logs an error and returns
	/// Vector3.zero.
	/// </summary>
	public virtual Vector3 GetNextModuleAttachPosition(CORNER_TYPE _corner = CORNER_TYPE.None)
	{
		Vector3 position = Vector3.zero;

		if (_corner == CORNER_TYPE.None)
		{
			position = transform.position + ModulesManager.Instance.GameDirection * length;
		}
		else if (_corner == CORNER_TYPE.Left)
		{
			CornerObstacle co = transform.GetComponentInChildren<CornerObstacle>();
			position = co.nextModuleLeftPosition.position;
		}
		else if (_corner == CORNER_TYPE.Right)
		{
			CornerObstacle co = transform.GetComponentInChildren<CornerObstacle>();
			position = co.nextModuleRightPosition.position;
		}
		else if (_corner == CORNER_TYPE.Both)
		{
			Debug.LogError("[ERROR] You can not use Corner = Both to get next module position, call this method two times with left and right instead");
		}
		return position;
	}

    public Module GetPreviousModule()
    {
        return previousModule;
    }

    public void CalculateDefaultColumnPositions(Preset _preset)
    {
        // Columns are spaced by the manager's row separation, so a separation of 2 puts columns 0,
        // 1 and 2 at offsets 0, 2 and 4. Cells are indexed from -1, so three cells get -1, 0 and
        // 1.
        for (int m = 0; m < _preset.columns.Count; m++)
        {
            _preset.columns[m].columnAxisOffset = ModulesManager.Instance.obstaclesRowSeparation * m;
            for (int n = 0; n < _preset.columns[m].cells.Length; n++)
            {
                _preset.columns[m].cells[n].cellIndex = n - 1;
            }            
        }
    }

    /// <summary>
    /// Fetches a pooled instance of the cell's obstacle and parents and positions it on this
    /// module. It then copies the cell's per-field overrides onto the instance before Initialize
    /// runs, so Initialize sees the overridden values.
    /// </summary>
    AbstractTrackElement PlaceObstacle(Cell _cell, Column _column)
	{
		AbstractTrackElement abstractTrackElementPrefab = _cell.obstacle.GetComponent<AbstractTrackElement>();

        if (_cell.disabled)
            return null;

        if (abstractTrackElementPrefab == null)
		{
			Debug.LogError("The obstacle: " + _cell.obstacle.name + " must have the script Obstacle attached");
			return null;
		}

        AbstractTrackElement trackElementInstance = ModulesManager.Instance.GetObstacleFromPool(_cell.obstacle.GetComponent<AbstractTrackElement>());

		

		Transform t = trackElementInstance.transform;
		if (Application.isPlaying)
        {
            t.parent = myTransform;
        }
		else
        {
            t.parent = transform;
        }

		t.position = _cell.GetPosition(this, _column);
		t.localRotation = Quaternion.identity;
		

		// Reflects over the prefab's public fields. Every Vector3 field is overwritten from the
		// cell, but a float field is overwritten only when the cell's value is non-zero, so a zero
		// keeps the instance's own value.
		var fields = abstractTrackElementPrefab.GetType().GetFields(); 
		foreach (var fieldInfo in fields) 
		{ 
			if (fieldInfo.FieldType == typeof(Vector3)) 
			{ 
				fieldInfo.SetValue(trackElementInstance, _cell.GetVectorValue(fieldInfo.Name)); 
			} 
			else if (fieldInfo.FieldType == typeof(float)) 
			{ 
				if (_cell.GetFloatValue(fieldInfo.Name) != 0)
					fieldInfo.SetValue(trackElementInstance, _cell.GetFloatValue(fieldInfo.Name)); 
			} 
			
		} 
		trackElementInstance.Initialize();

		return trackElementInstance;
	}

	/// <summary>
	/// Returns false when any collider outside the six excluded layers lies within the manager's
	/// security radius of the position.
	/// </summary>
	public bool IsValidBoundaries( Vector3 _obstaclePosition )
	{
		bool correctBoundaries = true;

		int layerIgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
		int layerFloor = LayerMask.NameToLayer("Floor");
		int layerObstacle = LayerMask.NameToLayer("Obstacle");
		int layerAutoShoot = LayerMask.NameToLayer("AutoShoot");
		int layerPlayer = LayerMask.NameToLayer("Player");
		int layerChangeColor = LayerMask.NameToLayer("ChangeColor");
        // The mask sets every layer bit except those six, so only colliders on other layers count.
        int layerMask = ~((1 << layerIgnoreRaycast) | (1 << layerFloor) | (1 << layerObstacle) | (1 << layerAutoShoot) | (1 << layerPlayer) | (1 << layerChangeColor));

        Collider[] cols = Physics.OverlapSphere(_obstaclePosition, ModulesManager.Instance.securityObstacleRadius, layerMask);
		
		if(cols.Length >= 1)
		{
			correctBoundaries = false;
		}
		
		return correctBoundaries;
	}

	/// <summary>
	/// Returns every obstacle and item through their Disable methods and empties both lists,
	/// skipping null entries.
	/// </summary>
	public void ResetModule()
	{
		DisableAllObstacles();

		foreach( AbstractItem ai in items )
		{
			if( ai != null )
				ai.Disable(name);
		}
		items.Clear();
	}

	public void DisableAllObstacles()
	{
		foreach(AbstractTrackElement element in obstacles)
		{
			if(element != null)
				element.Disable();
			
		}
		obstacles.Clear();
		
	}

	public void InstantiatePreset(Preset _preset)
	{
        for (int m = 0; m < _preset.columns.Count; m++)
		{
			Column column = _preset.columns[m];
			for (int n = 0; n < column.cells.Length; n++)
			{
				Cell cell = column.cells[n];

				// Disabled cells and empty cells are skipped here, so PlaceObstacle only receives
				// cells that hold an obstacle.
				if (!cell.disabled && cell.obstacle != null)
				{
					obstacles.Add(PlaceObstacle(cell, column));
				}
			}
		}
	}

	/// <summary>
	/// Fills items from the preset's power item positions or, in flying mode, along a wandering
	/// line, then swaps some of them for secret boxes, tripled items or power-ups. _preset may be
	/// null only when _flyingMode is true, because otherwise the first test reads its powerItems.
	/// </summary>
	void GenerateItems( Preset _preset, bool _flyingMode )
    {
		items.Clear();
		
		if( _flyingMode || _preset.powerItems.Count > 0 )
		{
			if( myTransform == null )
				myTransform = transform;
			
			if( !_flyingMode )
			{
				// The item count comes from minPowerItems.SetPercentage, called with one minus the
				// difficulty percentage.
				int randomPowerItems = (int)GameDirector.Instance.minPowerItems.SetPercentage( 1f - GameMode.Instance.difficulty.GetPercentage() );
				List<int> itemPositionsUsed = new List<int>();

                // Using the value itself as the lower bound means Clamp only caps the count at the
                // number of available positions; for example, 5 wanted with 3 positions gives 3.
                // This cap also lets the distinct-index loop below finish.
                randomPowerItems = Mathf.Clamp(randomPowerItems, randomPowerItems, _preset.powerItems.Count);
				for( int m = 0; m < randomPowerItems; m++ )
				{
					// Rejection sampling picks distinct position indices, so no two items share a
					// position.
					int randVal = Random.Range( 0, _preset.powerItems.Count );
					while( itemPositionsUsed.Contains( randVal ) )
					{
						randVal = Random.Range( 0, _preset.powerItems.Count );
					}
					itemPositionsUsed.Add(randVal);
					Vector3 powerPos = _preset.powerItems[ randVal ];
					GameObject powerItem = ModulesManager.Instance.GetPowerItem();
					
					powerItem.transform.parent = transform;
					powerItem.transform.localPosition = powerPos;
					powerItem.GetComponent<PowerItem>().Initialize(name); 
					
					items.Add( powerItem.GetComponent<PowerItem>() );
				}
			}
			else
			{
				Vector3 spiralStartingPosition = myTransform.position + Vector3.up * 3;
				float distanceX1theta = 10;
				// Places one item per 10 units of module length, truncated. For example, a length
				// of 95 gives 9 items, spaced 10 units apart along forward and starting 3 units
				// above the module origin.
				int spiralLines = (int)(length / distanceX1theta);
				float previousX = -1;
				float previousY = -1;
				float radius = 3;
				
				for( int m = 0; m < spiralLines; m++ )
				{
					float x = Random.Range( -radius, radius );
					float y = Random.Range( -radius + 0.3f, radius - 0.3f );
					
					// Each step after the first takes 40 percent of a fresh random offset, adds it
					// to the previous offset and clamps the result to the radius of 3, so the line
					// wanders smoothly. For example, a previous value of 2.5 and a random value of
					// 2 give 3.3, which is clamped to 3.
					if( previousX != -1 )
					{
						x = (x * 0.4f) + previousX;
						x = Mathf.Clamp( x, -radius, radius );
					}
					
					if( previousY != -1 )
					{
						y = (y * 0.4f) + previousY;
						y = Mathf.Clamp( y, -radius, radius );
					}
					
					// Runs once with k equal to 0, so the forward offset is just 10 units times
					// the line index.
					for( int k = 0; k < 1; k++ )
					{
						GameObject instantiatedPowerItem = ModulesManager.Instance.GetPowerItem();
						items.Add( instantiatedPowerItem.GetComponent<PowerItem>() );
						instantiatedPowerItem.transform.parent = myTransform;
						instantiatedPowerItem.transform.position = spiralStartingPosition +
																	myTransform.up * x +
																	myTransform.right * y +
																	myTransform.forward * (distanceX1theta * m + 1.7f * k);
						instantiatedPowerItem.GetComponent<PowerItem>().Initialize(name); 
					}
					
					previousX = x;
					previousY = y;
				}
			}
			
			
			
			
			// Art
			int counter = 0;
			for( int m = 0; m < items.Count; m++ )
			{
				AbstractItem item = items[ m ];
                float raffle = Random.Range(0f, 1f);
                float superBoostChance = GameDirector.Instance.probabilityAdditionFor3XpowerItems.SetPercentage(GameMode.Instance.difficulty.GetPercentage());
                // The tripled-item chance sums the base probability, a difficulty-scaled bonus and
                // the player robot's cineticGenerator spec. It is compared against a uniform draw
                // in [0,1], so a total of 0.25 converts roughly a quarter of the items.
                superBoostChance = superBoostChance + GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>().robotSpecs.cineticGenerator;

                float totalSuperBoostChance = GameDirector.Instance.baseProbabilityToSpawnX3PowerItem + superBoostChance;
				
				// In the tutorial card's key module, the first quantity items become secret boxes,
				// and each one resets the module-distance counter.
				if( name.Contains(TutorialManager.Instance.card.keyModule) && counter < TutorialManager.Instance.card.quantity && Blackboard.Instance.showTutorial)
				{
					GameObject instantiatedSecreBox = ModulesManager.Instance.GetSecretBox();
					Vector3 itemLocalPosition = item.transform.localPosition;
                    item.Disable(name);
					items[ m ] = instantiatedSecreBox.GetComponent<AbstractItem>();
					items[ m ].Initialize(name);
					instantiatedSecreBox.transform.parent = myTransform;
					instantiatedSecreBox.transform.localPosition = itemLocalPosition;
					GameMode.Instance._distanceBetweenModules = GameMode.Instance.distanceBetweenModules;
					counter++;
				}
				
				// A random box needs a non-flying zone, a roll at or under probabilityBoxSpam out
				// of 100, fewer boxes picked than the maximum, and the distance counter at or
				// below zero. Spawning a box resets the counter, and the decrement at the end of
				// this method counts it down per module. With distanceBetweenModules at 3, the
				// counter drops to 2 after this module, so the next box can appear three modules
				// later.
				if(GameDirector.Instance.CurrentZone != ModulesManager.ZONE.FLYING && Random.Range(0f, 100f) <= GameMode.Instance.probabilityBoxSpam && GameMode.Instance.GetBoxPicked() < GameMode.Instance.maxBoxInGame && GameMode.Instance._distanceBetweenModules <= 0)
				{
					GameObject instantiatedSecreBox = ModulesManager.Instance.GetSecretBox();
					Vector3 itemLocalPosition = item.transform.localPosition;
                    item.Disable(name);
					items[m] = instantiatedSecreBox.GetComponent<AbstractItem>();
					items[m].Initialize(name);
					instantiatedSecreBox.transform.parent = myTransform;
					instantiatedSecreBox.transform.localPosition = itemLocalPosition;
					
					GameMode.Instance._distanceBetweenModules = GameMode.Instance.distanceBetweenModules;
				}
				else if (totalSuperBoostChance >= raffle)
				{
					GameObject ins_RaffleItem = ModulesManager.Instance.GetPowerItemX3();
					Vector3 itemLocalPosition = item.transform.localPosition;
                    item.Disable(name);
                    items[m] = ins_RaffleItem.GetComponent<AbstractItem>();
					items[m].Initialize(name);
					ins_RaffleItem.transform.parent = myTransform;
					ins_RaffleItem.transform.localPosition = itemLocalPosition;
				}
			}


            //Tutorial Stuff
            if (string.Compare(transform.name,TutorialManager.Instance.pow.keyModule) == 0 && Blackboard.Instance.saveData.showTutorialsaved)
            {
                if (items.Count >= TutorialManager.Instance.pow.quantity)
                {


                    for (int i = 0; i < items.Count; i++)
                    {
                        Vector3 itemPos = items[i].transform.localPosition;
                        if (itemPos.z >= 24)
                        {
                            if (items[i].transform.localPosition.z <= 25 && Blackboard.Instance.saveData.showTutorialsaved)
                            {
                                int itemIndex = Random.Range(0, items.Count);
                                AbstractItem item = items[i];
                                PowerUp pow = ModulesManager.Instance.GetPowerUp(TutorialManager.Instance.powType);
                                Vector3 itemLocalPosition = item.transform.localPosition;

                                pow.Initialize(name);
                                item.Disable(name);
                                
                                pow.transform.parent = myTransform;
                                pow.transform.localPosition = itemLocalPosition;

                                if( TutorialManager.Instance.pow.quantity == items.FindAll( x => x.GetType() == pow.GetType() ).Count )
                                    break;

                                items[i] = pow;
                            }
                        }
                    }

                    TutorialManager.Instance.pow.keyModule = "TUTORIAL FINISHED";
                }
                else
                    Debug.LogError("The powerUp quantity to instantiate doesn't match with the number of items to instantiate in the module\n Check the module preset or the powerUp quantity on the TutorialManager");
            }

			// Outside flying, a special raffle may swap one randomly chosen item for a power-up.
			// The draw retries null entries of the powerUps array up to 100 times and gives up if
			// every draw was null.
			if( GameDirector.Instance.CurrentZone != ModulesManager.ZONE.FLYING && !_flyingMode && GameDirector.Instance.SpawnSpecialItemRaffle() )
			{
				PowerUp powerUpToInstantiate = null;
                RunbotSaveGame rdata = Blackboard.Instance.saveData;

				int safeBreak = 100;
				while (powerUpToInstantiate == null && ModulesManager.Instance.powerUps.Length > 0 && safeBreak > 0)
				{
					int powerUpRand = Random.Range(0, ModulesManager.Instance.powerUps.Length);
					powerUpToInstantiate = ModulesManager.Instance.powerUps[powerUpRand];
					safeBreak--;
				}

				if(powerUpToInstantiate != null)
				{
					int itemRand = Random.Range(0, items.Count);
					AbstractItem item = items[itemRand];
					
					PowerUp p = ModulesManager.Instance.GetPowerUp(powerUpToInstantiate.type);
					Vector3 itemLocalPosition = item.transform.localPosition;
					
					p.Initialize(name); 
					item.Disable(name);
					p.transform.parent = myTransform;
					p.transform.localPosition = itemLocalPosition;
					
					items[itemRand] = p;
				}
			}
		}
        // Runs on every call, including flying mode, so each generated module lowers the box
        // spacing counter by one.
        GameMode.Instance._distanceBetweenModules--;
    }

    /// <summary>
    /// Creates a new Preset asset named after the module plus the current preset count, so a module
    /// named A with three presets names it A3. It then lays out default column positions and adds
    /// the name to the sorted names list.
    /// </summary>
    public Preset AddNewPreset(Vector3 _localDirection, int _rows, int _columns)
    {
        Preset p = ScriptableObject.CreateInstance<Preset>();

        p.Initialize( _rows, _columns, _localDirection, name + presets.Count.ToString() );

        CalculateDefaultColumnPositions(p);
        presets.Add(p.name);
        presets.Sort();

        return p;
    }

    public Preset AddNewPreset(Vector3 _localDirection, int _rows, Preset _oldPreset)
    {
        // The first overload has just added the module name plus the old count. That entry is
        // found here and replaced with the copy's name.
        Preset p = AddNewPreset(_localDirection, _rows, _oldPreset.columns.Count);
        p.name = _oldPreset.name + "Copy";
        presets[presets.IndexOf(name + (presets.Count - 1).ToString())] = p.name;

        // copy from old one if exist
        if (_oldPreset != null)
        {
            // Columns are copied index by index. The new preset took its column count from the old
            // one above, so the two match.
            for (int m = 0; m < p.columns.Count; m++)
            {
                Column newColumn = p.columns[m];
                Column oldColumn = _oldPreset.columns[m];
                newColumn.Copy(oldColumn);
            }
            
            p.minDifficulty = _oldPreset.minDifficulty;
            p.maxDifficulty = _oldPreset.maxDifficulty;


            foreach (Vector3 v3 in _oldPreset.powerItems)
            {
                p.powerItems.Add(v3);
            }
        }

        return p;
    }

    public void AddPresetReference(Preset _oldPreset)
    {
        presets.Add(_oldPreset.name);
    }

	public void RemovePreset(int _index)
	{
		presets.RemoveAt(_index);
	}

	/// <summary>
	/// Resolves the stored name through ModulesManager. A missing preset is logged with the module
	/// id and returned as null.
	/// </summary>
	public Preset LoadPreset(int _index)
	{
		Preset preset = ModulesManager.Instance.GetLoadedPreset(presets[_index]);
		
		if(preset == null)
        {
            Debug.LogError("Preset: " + presets[_index] + " not found in: " + moduleId);
        }

		return preset;
	}

    public string[] GetPresetNames()
    {
        return presets.ToArray();
    }

    public List<Preset> GetFilteredPresetsByDifficulty(int _difficulty)
    {
        List<Preset> result = new List<Preset>();

        for (int m = 0; m < presets.Count; m++)
		{
			Preset p = LoadPreset(m);
            // A preset qualifies when it is enabled, its difficulty range includes the value at
            // both ends, and its pasiveTutorial flag matches whether GameMode is in passive
            // tutorial mode.
            if (p != null && _difficulty <= p.maxDifficulty && _difficulty >= p.minDifficulty && p.enabled)
            {
                if ( (p.pasiveTutorial && GameMode.Instance.IsPasiveTutorialMode()) || ( !p.pasiveTutorial && !GameMode.Instance.IsPasiveTutorialMode() ) )
                    result.Add(p);
                
            }
        }
        return result;
	}

	public Preset GetRandomPreset(int _difficulty)
    {
        List<Preset> posiblePresets = GetFilteredPresetsByDifficulty(_difficulty);

        // Lowers the difficulty until some preset qualifies, trying as low as -1. For example,
        // asking for 3 when presets exist only at 1 tries 3, then 2, then 1, and picks uniformly
        // among the presets found.
        while (posiblePresets.Count == 0 && _difficulty >= 0)
        {
            _difficulty--;
            posiblePresets = GetFilteredPresetsByDifficulty(_difficulty);
        }

        if (posiblePresets.Count == 0)
        {
            return null;
        }

        Preset result = posiblePresets[Random.Range(0, posiblePresets.Count)];
        posiblePresets.Clear();
        return result;
    }

	public enum CORNER_TYPE{None, Both, Left, Right};
}
