/*
 * Keeps the prefab catalogue for a track built from modules and hands out live copies of it. On
 * Awake it registers each zone's module arrays, the jetpack landing module, the obstacles, pickups
 * and power-ups with PoolManager, and caches every Preset those modules and tutorial entries name,
 * loaded from Resources/ModulePresets. In play mode the Get methods take copies from those pools.
 * Outside play mode they create fresh clones with Instantiate and read presets straight from
 * Resources. GetModule and GetRandomCompatibleModule choose the next module by weight and
 * difficulty, EnableModule and EnableModulesForTCorners attach chosen copies after the current
 * module, and ChangeZone switches the GameDirector zone and starts the new zone's track.
 */
using UnityEngine;
using System.Collections.Generic;


public class ModulesManager : MonoBehaviour
{
	// GAME VARIABLES
	[System.Serializable]
	public class ZoneModulesCollection{
		
		/// <summary>
		/// Lookups return the first collection whose zone matches, so a second collection for the
		/// same zone is registered in Awake but never returned by GetAllModulesFromZone or
		/// GetCollectionFromZone.
		/// </summary>
		public ZONE zone;
		public MinMax modulesToChangeZone;
		/// <summary>
		/// Read by ChangeZone: moving from a zone where this is true to one where it is false
		/// clears the enemies on screen.
		/// </summary>
		public bool spawnEnemies;

		public Module[] normalModules;
		public Module[] rareModules;
		/// <summary>
		/// ChangeZone takes from these the first module whose transitionZone equals the zone being
		/// left; if this array is empty it falls back to normalModules.
		/// </summary>
		public Module[] startModules;
		public Module[] finalModules;
		public Module[] cornerModules;
		public Module[] altitudeModules;
	}

	public ZoneModulesCollection[] availibleModulesByZone;
	public AbstractTrackElement[] availibleObstacles;


	[System.Serializable]
	public class TutorialEntry{
		/// <summary>
		/// Awake preloads the preset of each entry that has one, keyed by the preset's asset name,
		/// so GetLoadedPreset can find it in play mode.
		/// </summary>
		public Module module;
		public Preset preset;
	}

	public enum ZONE
	{
		/// <summary>
		/// NONE is the zone given to the jetpack landing module, and GetRandomZone rejects it
		/// unless its retries run out.
		/// </summary>
		NONE = 0,
		ROOFS = 1,
		FLYING = 2,
		HELICOPTER = 3,
	}

	public TutorialEntry[] tutorialModules;

    private static ModulesManager instance;
    
    /// <summary>
    /// World-space direction of play, set by ChangeZone from the current module's local axes or
    /// directly by SetGameDirection.
    /// </summary>
    public Vector3 GameDirection { get; protected set; }

    /// <summary>
    /// Outside play mode this searches the scene on every access and caches nothing; in play mode
    /// it caches the found object, which Awake also sets and OnDestroy clears.
    /// </summary>
    public static ModulesManager Instance
    {
        get
        {
            if (!Application.isPlaying)
                return FindObjectOfType(typeof(ModulesManager)) as ModulesManager;

            if (instance == null)
                instance = FindObjectOfType(typeof(ModulesManager)) as ModulesManager;

            return instance;
        }
        private set { instance = value; }
    }

    #region  Variables to configure 
	public int tracksNumber; 
	public float tracksWidth;
	public float obstaclesRowSeparation;
	public float securityObstacleRadius;
	public float minDitanceBetweenObstacles;
	
	public GameObject fallKillTrigger;

    public GameObject powerItem;
    public GameObject powerItemX3;
    public GameObject bravoCoinItem;
    public GameObject secretBox;
    public PowerUp[] powerUps;

    public Module moduleToLandWithJetpack;
    #endregion

    public static Vector3 specialFinalModuleOrientation;

    /// <summary>
    /// How many times Awake passes each zone's module arrays, and each obstacle, to the
    /// registration calls; on the repeat passes the presets are already cached and are not loaded
    /// again.
    /// </summary>
    readonly int NUMBER_OF_MODULE_COPIES = 2;
    readonly int NUMBER_OF_OBSTACLE_COPIES = 2;

    private bool lastUserChangeDirectionWasRight;

    /// <summary>
    /// Filled only in Awake, keyed by preset asset name; in play mode GetLoadedPreset reads nothing
    /// else, so a preset not listed on a registered module or a tutorial entry is reported missing.
    /// </summary>
    private Dictionary<string, Preset> loadedPresets = new Dictionary<string, Preset>();

	// Use this for initialization
	void Awake ()
	{
        // Claims the static slot at once, so Instance skips its scene search.
        instance = this;
		foreach( ZoneModulesCollection zone in availibleModulesByZone )
		{
            for( int i = 0; i < NUMBER_OF_MODULE_COPIES; i ++ )
			{
				ZONE currentZone = zone.zone;
				RegisterModule(                  zone.cornerModules  , currentZone);
				RegisterModule(                  zone.normalModules  , currentZone);
				RegisterModule(                  zone.startModules   , currentZone);
				RegisterModule(                  zone.finalModules   , currentZone);
				RegisterModule(                  zone.rareModules    , currentZone);
				RegisterModule(                  zone.altitudeModules, currentZone);
			}
		}

		// The jetpack landing module is in no zone collection, so it is registered once on its
		// own, wrapped in a one-element array.
		RegisterModule(new Module[] { moduleToLandWithJetpack } , ZONE.NONE);

		foreach( AbstractTrackElement obstacle in availibleObstacles )
		{
            for( int i = 0; i < NUMBER_OF_OBSTACLE_COPIES; i ++ )
			{
				RegisterObstacle(obstacle);
			}
		}

        PoolManager.Instance.Register(powerItem);
        PoolManager.Instance.Register(powerItemX3);
        PoolManager.Instance.Register(bravoCoinItem);
        PoolManager.Instance.Register(secretBox);

        foreach (var powerUp in powerUps)
        {
            PoolManager.Instance.Register(powerUp.gameObject);
        }

		foreach (TutorialEntry te in tutorialModules) {
            if (te.preset==null) continue;
            // If Resources.Load finds nothing, the name is stored with a null value; the key then
            // exists, so it is never reloaded and GetLoadedPreset logs it as missing.
            if (!loadedPresets.ContainsKey(te.preset.name))
            {
                loadedPresets.Add(te.preset.name, 
                    Resources.Load("ModulePresets/"+te.preset.name, typeof(Preset)) as Preset);
            }
		}
	}

	/// <summary>
	/// Registers each module's GameObject with PoolManager and caches every preset name listed on
	/// that module that is not already a key.
	/// </summary>
	public void RegisterModule( Module[] _modulesCollection, ZONE _zone )
	{
		foreach( Module module in _modulesCollection )
		{
			PoolManager.Instance.Register(module.gameObject);

            foreach (string presetName in module.presets)
            {
                if (!loadedPresets.ContainsKey(presetName))
                {
                    loadedPresets.Add(presetName,
                                      Resources.Load("ModulePresets/" + presetName, typeof(Preset)) as Preset);
                }
            }
        }
    }

    /// <summary>
    /// In play mode only the cache is consulted and a missing or null entry logs an error and
    /// returns null; outside play mode the asset is loaded from Resources on every call.
    /// </summary>
    public Preset GetLoadedPreset(string _presetName)
	{
		Preset loadedPreset = null;
        if( Application.isPlaying )
        {
			if( loadedPresets.ContainsKey(_presetName) )
            	loadedPreset =  loadedPresets[_presetName];

			if(loadedPreset == null)
				Debug.LogError("[ERROR] The preset: " + _presetName + " does not exist");
		}
		else
		{
			loadedPreset = Resources.Load("ModulePresets/"+_presetName, typeof(Preset)) as Preset;
		}
		
		return loadedPreset;
    }

	/// <summary>
	/// With a current module, the new one attaches at the point the current module reports for its
	/// own cornerType; without one, it stays at its present position with no corner.
	/// </summary>
	public void EnableModule( Module _newInstancedModule, Module _currentModule, bool _generateObstacles, Preset _noRandomPreset = null )
	{
		if( _currentModule!=null )
		{
			Debug.Log( _currentModule.name + " " + _currentModule.cornerType );
			Debug.Log( _currentModule.name + " "+" "+ _currentModule.cornerType + "Nex module: " +_currentModule.GetNextModuleAttachPosition(_currentModule.cornerType) + "Corner type"+ _currentModule.cornerType);
			_newInstancedModule.EnableModule( _currentModule, _currentModule.GetNextModuleAttachPosition( _currentModule.cornerType), _currentModule.cornerType, _generateObstacles,_noRandomPreset );
		}
		else
		{
			_newInstancedModule.EnableModule( null, _newInstancedModule.transform.position, Module.CORNER_TYPE.None, _generateObstacles, _noRandomPreset );
		}

		// The parent is cleared only after EnableModule has placed the module, leaving it at the
		// scene root.
		_newInstancedModule.transform.parent = null;
	}

	/// <summary>
	/// The left branch goes to module 1 and the right branch to module 2, both attached to
	/// _currentModule, which must not be null; either new module may be null.
	/// </summary>
	public void EnableModulesForTCorners( Module _newInstancedModule1, Module _newInstancedModule2, Module _currentModule )
	{
		if(_newInstancedModule1 != null)
		{
			_newInstancedModule1.EnableModule( _currentModule, _currentModule.GetNextModuleAttachPosition(Module.CORNER_TYPE.Left), Module.CORNER_TYPE.Left , true, null );

			_newInstancedModule1.transform.parent = null;

			// Each branch keeps a link to its sibling; when the other branch is null this link is
			// null.
			_newInstancedModule1.extraPreviousModule = _newInstancedModule2;
		}

		if(_newInstancedModule2 != null)
		{
			_newInstancedModule2.EnableModule( _currentModule, _currentModule.GetNextModuleAttachPosition(Module.CORNER_TYPE.Right), Module.CORNER_TYPE.Right , true, null );

			_newInstancedModule2.transform.parent = null;

			_newInstancedModule2.extraPreviousModule = _newInstancedModule1;
		}
	}

	public void DisableModule ( Module _module )
	{
	}

	/// <summary>
	/// Returns null for an empty array, otherwise draws weighted picks until one passes the
	/// difficulty rules and has a moduleId different from the current module's.
	/// </summary>
	public Module GetModule( Module[] _availbileModules, Module _currentModule, bool flyMode = false )
	{
		Module selectedModule = null;

		if(_availbileModules.Length == 0)
			return null;
		
		int cont = 100;
		// Truncated to int, so a difficulty of 2.7 counts as 2 and admits modules whose
		// minimumDifficulty is at most 2.
		int currentDifficulty = (int)GameMode.Instance.difficulty.currentValue;

		while( (selectedModule == null || (_currentModule!=null && selectedModule.moduleId == _currentModule.moduleId)) )
		{
			selectedModule = GetRandomCompatibleModule(_availbileModules);

			// In fly mode or the passive tutorial only modules with minimumDifficulty 0 pass,
			// whatever the difficulty.
			if(selectedModule.minimumDifficulty > currentDifficulty || ((flyMode && selectedModule.minimumDifficulty > 0)  || (GameMode.Instance.IsPasiveTutorialMode() && selectedModule.minimumDifficulty > 0 )))
				selectedModule = null;

			cont --;

			// After 100 draws the loop stops and returns the last draw, which can be null or can
			// share the current module's moduleId.
			if(cont == 0)
			{
				Debug.LogWarning("Avoiding infinite loop, no different module found to this one : " + (_currentModule != null ? _currentModule.gameObject.name : "null") + " Selecting another one to avoid a blocking error: " + selectedModule);
				foreach (Module _availbileModule in _availbileModules)
				{
					Debug.LogWarning("Availible module: " + _availbileModule.moduleId + " " + _availbileModule.transform.name);
				}
				break;
			}
		}

        
		return selectedModule;
	}


	/// <summary>
	/// Returns the first module whose transitionZone equals _nextZone, or null if none does.
	/// </summary>
	public Module GetModuleWithNextZone( Module[] _availbileModules, ZONE _nextZone )
	{
		Module selectedModule = null;
		
		foreach (Module module in _availbileModules) {
			
			if(module.transitionZone == _nextZone)
			{
				selectedModule = module;
				break;
			}
		}
		
		return selectedModule;
	}

	/// <summary>
	/// ChangeZone calls this for both the old and the new zone and uses the result directly, so
	/// both zones need a collection.
	/// </summary>
	public ZoneModulesCollection GetAllModulesFromZone( ZONE _zone )
	{
		foreach (ZoneModulesCollection zoneCollection in availibleModulesByZone) {

			if(zoneCollection.zone == _zone)
			{
				return zoneCollection;
			}
		}
		
		return null;
	}

	/// <summary>
	/// One threshold is drawn per call, and a uniformly picked module is kept only if its weight
	/// reaches it: with threshold 0.6, a module of weight 0.4 is redrawn and one of weight 0.8 is
	/// taken. Weight 1 or more always passes. After 30 misses the weight test is dropped and a
	/// plain uniform pick is returned.
	/// </summary>
	Module GetRandomCompatibleModule(Module[] _modules)
	{
		float _rand = Random.Range(0f, 1f);
		
		Module selectedModule = null;
		
		int cont = 30;
		while(selectedModule == null)
		{
			selectedModule = _modules[Random.Range(0, _modules.Length)];
			
			if(selectedModule.weight >= _rand)
				break;
			
			selectedModule = null;
			
			cont --;
			
			if(cont == 0)
			{
				Debug.LogError("No modules found, set modules weight");
				selectedModule = _modules[Random.Range(0, _modules.Length)];
				break;
			}
		}
		
		if(_modules.Length == 0)
			Debug.LogError("[ERROR] Modules array must have one module at least");
		
		return selectedModule;
		
	}


	/// <summary>
	/// In play mode this takes a copy from the pool that Awake registered for this prefab;
	/// otherwise Instantiate makes a new clone in the scene.
	/// </summary>
	public Module GetInstantiatedModuleFromPool( Module _module)
	{
		Module module = null;
		if( Application.isPlaying )
        {
            if (_module == null)
            {
                Debug.LogError("[ERROR] _module can not be null");
            }

            Poolable poolable = PoolManager.Instance.GetPool(_module.gameObject).GetElement();

            if (poolable != null)
                module = poolable.GetComponent<Module>();
            else
                Debug.LogError("Module does not exist in the pool, be sure creating a pool for each module before using it");
        }
        else
        {
            module = GameObject.Instantiate(_module) as Module;
        }

        return module;
    }


    /// <summary>
    /// A null obstacle is skipped without a log.
    /// </summary>
    public void RegisterObstacle(AbstractTrackElement _obstacle)
    {
        if (_obstacle != null)
        {
            PoolManager.Instance.Register(_obstacle.gameObject);
        }
    }
  
    /// <summary>
    /// A null prefab logs an error and returns null; in play mode the copy comes from the
    /// obstacle's pool, otherwise a new clone is instantiated.
    /// </summary>
    public AbstractTrackElement GetObstacleFromPool(AbstractTrackElement _obstacle)
    {
        AbstractTrackElement obstacle = null;

        if (_obstacle == null)
        {
            Debug.LogError("[ERROR] Obstacle can not to be null");
            return null;
        }

        if (Application.isPlaying)
        {
            Pool pool = PoolManager.Instance.GetPool(_obstacle.gameObject);

            if (pool == null)
            {
               Debug.LogError("[ERROR] No pool found for obstacle: " + _obstacle.name + " add it to Availible Obstacles in ModulesManager");
            }
            
            obstacle = pool.GetElement().GetComponent<AbstractTrackElement>();
            
            if (obstacle == null)
            {
                Debug.LogError("No obstacles availibles in pool");
            }
        }
        else
        {
            obstacle = Instantiate(_obstacle) as AbstractTrackElement;
        }
        
        return obstacle;
    }


    public void DisableObstacle(AbstractTrackElement _obstacle)
    {
    }

	/// <summary>
	/// Makes _newZone current and starts it with a module placed at _newGenerationPosition.
	/// _newGameDirection is given in the current module's local space and converted to world space
	/// before it is stored in GameDirection.
	/// </summary>
	public Module ChangeZone(  ZONE _newZone, Module _currentModule, Vector3 _newGenerationPosition, Vector3 _newGameDirection  )
	{

		// The zone being left is read before CurrentZone is overwritten; it selects the start
		// module and decides whether enemies are removed.
		ZONE currentZone = GameDirector.Instance.CurrentZone;
		GameDirector.Instance.CurrentZone = _newZone;




		ZoneModulesCollection newModules = GetAllModulesFromZone(_newZone);
		Module moduleToChangeZone = null;

		//INSTANCIATE START MODULE

		if(newModules.startModules.Length > 0)
			moduleToChangeZone = GetModuleWithNextZone(newModules.startModules , currentZone);
		else
			moduleToChangeZone = GetModule(newModules.normalModules, null );

		// Start modules are chosen by transition zone alone; a normal module is chosen through
		// GetModule with no current module, so no moduleId is excluded.
		Module instModule = GetInstantiatedModuleFromPool(moduleToChangeZone);

        //SET NEW GAME DIRECTION
        GameDirection = _currentModule.transform.TransformDirection(_newGameDirection);

        // Each zone change counts toward the next difficulty change, and the test runs before the
        // new module is enabled.
        GameDirector.Instance.totalModulesToChangeDifficulty ++;
		GameDirector.Instance.TestDifficultyChange();

		// Chained after the current module with no corner type and with obstacles generated.
		instModule.EnableModule( _currentModule, _newGenerationPosition, Module.CORNER_TYPE.None , true, null );

		// Enemies are removed only on a change from a zone that spawns them to one that does not.
		if(GetAllModulesFromZone(currentZone).spawnEnemies && !newModules.spawnEnemies)
			EnemiesManager.Instance.RemoveEnemiesFromScreen();

		return (instModule);
	}

	/// <summary>
	/// Draws from every ZONE value, including NONE, and redraws while the pick is NONE or the
	/// current zone.
	/// </summary>
	public ZONE GetRandomZone(ZONE _currentZone)
	{
		System.Array allZoneTypes= System.Enum.GetValues(typeof(ZONE));
		ZONE nextZone = (ZONE)allZoneTypes.GetValue (Random.Range(0, allZoneTypes.Length));

		// With four values and a current zone such as ROOFS, half of all draws pass; after 10
		// failed redraws an error is logged and the last draw is returned, which may be NONE or
		// the current zone.
		int contadorLOQuiero=10;

		while(nextZone == _currentZone || nextZone == ZONE.NONE)
		{
			nextZone = (ZONE)allZoneTypes.GetValue (Random.Range(0, allZoneTypes.Length));
			
			contadorLOQuiero--;
			
			if(contadorLOQuiero == 0)
			{
				Debug.LogError("[ERROR] No different zone found to: " + _currentZone);
				break;
			}
		}

		return nextZone;
	}

	/// <summary>
	/// Same first-match search as GetAllModulesFromZone, returning null when no collection has the
	/// zone.
	/// </summary>
	public ZoneModulesCollection GetCollectionFromZone( ZONE _zone)
	{
		ZoneModulesCollection coolectionToReturn = null;

		foreach (ZoneModulesCollection coolection in availibleModulesByZone) {
			
			if(coolection.zone == _zone)
			{
				coolectionToReturn = coolection;
				break;
			}
		}

		return coolectionToReturn;
	}

    public void SetGameDirection(Vector3 _direction)
    {
        GameDirection = _direction;
    }

    /// <summary>
    /// Holds the direction of the player's last turn; true means right.
    /// </summary>
    public void SetLastUserChangeDirectionAction(  bool _isRight )
    {
        lastUserChangeDirectionWasRight = _isRight;
    }

    public bool GetLastUserChangeDirectionAction()
    {
        return lastUserChangeDirectionWasRight;
    }

    /// <summary>
    /// In play mode this returns a copy from the pool registered in Awake; otherwise a new clone of
    /// the prefab. GetSecretBox, GetPowerItemX3 and GetBravoCoinItem follow the same pattern with
    /// their own prefabs.
    /// </summary>
    public GameObject GetPowerItem()
    {
        GameObject obj = null;

        if (Application.isPlaying)
        {
            obj = PoolManager.Instance.GetPool(powerItem).GetElement().gameObject;
        }
        else
        {
            obj = GameObject.Instantiate(powerItem) as GameObject;
        }

        return obj;
    }

    public GameObject GetSecretBox()
    {
        GameObject obj = null;

        if (Application.isPlaying)
        {
            obj = PoolManager.Instance.GetPool(secretBox).GetElement().gameObject;
        }
        else
        {
            obj = GameObject.Instantiate(secretBox) as GameObject;
        }

        return obj;
    }


    public GameObject GetPowerItemX3()
    {
        GameObject obj = null;

        if (Application.isPlaying)
        {
            obj = PoolManager.Instance.GetPool(powerItemX3).GetElement().gameObject;
        }
        else
        {
            obj = GameObject.Instantiate(powerItemX3) as GameObject;
        }

        return obj;
    }


    public GameObject GetBravoCoinItem()
    {
        GameObject obj = null;

        if (Application.isPlaying)
        {
            obj = PoolManager.Instance.GetPool(bravoCoinItem).GetElement().gameObject;
        }
        else
        {
            obj = GameObject.Instantiate(bravoCoinItem) as GameObject;
        }

        return obj;
    }


    /// <summary>
    /// Every entry with the requested type fetches a copy, so when several share a type the last
    /// one in the array gives the result; no match logs an error and returns null.
    /// </summary>
    public PowerUp GetPowerUp(PowerUp.POWERUP_TYPE _type)
    {
        PowerUp powerUp = null;
        foreach (var pp in powerUps)
        {
            if (pp.type == _type)
            {
                if (Application.isPlaying)
                {
                    powerUp = PoolManager.Instance.GetPool(pp.gameObject).GetElement().GetComponent<PowerUp>();
                }
                else
                {
                    powerUp = Instantiate(pp) as PowerUp;
                }
            }
        }

        if (powerUp == null)
            Debug.LogError("[ERROR] No poweUp found of type: " + _type);
        
        return powerUp;
    }

    /// <summary>
    /// Clearing the static slot makes the next Instance access search the scene again.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
    }
}
