/*
 * Decides which track module follows the current one each time LoadNextModule is called, and rolls
 * the chances for enemies and pickups. Counters for zone, altitude, direction and difficulty go up
 * by one per generated module and are compared with thresholds drawn at random. A zone-change,
 * altitude or corner module is chosen only once its counter reaches its threshold and
 * specialModulesSeparationCounter shows enough ordinary modules have passed since the last special
 * one. Otherwise the difficulty counter advances and a rare or normal module is drawn. The chosen
 * module is taken from ModulesManager's pool and enabled after the current one, while tutorial
 * mode instead plays a fixed list in order.
 */
using UnityEngine;


public class GameDirector : MonoBehaviour {
	[HideInInspector]
	public static int totalModulesToChangeZone;
	public ModulesManager modulesManager;
	public bool disableModuleGeneration;
	[HideInInspector]
	public MinMax modulesToChangeZone;
	public MinMax modulesToChangeDirection;
	public MinMax modulesToChangeAltitude;
	/// <summary>
	/// Minimum count in specialModulesSeparationCounter before any zone, altitude or corner module
	/// may be chosen.
	/// </summary>
	public int specialModulesSeparation;
	/// <summary>
	/// Indexed by the current difficulty value in GetModulesToChangeDifficulty, so it needs an
	/// entry for every difficulty level that can be reached.
	/// </summary>
	public int[] modulesToChangeDifficulty;
	public MinMax minPowerItems;
	public int difficultyToSpawnEnemies;
	public EnemyAbstract enemyToSpawn;

	//Metodos spawneo
	public float probabilityCapToSpawnRareModule;
	public float bravoCoinprobabilityIncreaseStep;
	public float multiplierXPowerUpProbabilityIncreaseStep;
	public float specialItemProbabilityIncreaseStep;
	public float specialItemBaseProbability;
	public float baseProbabilityToSpawnX3PowerItem;
	public MinMax probabilityAdditionFor3XpowerItems;
	public MinMax probabilityToAddToSpawnEnemies;
	public float probabilityToSpawnEnemy;
	[HideInInspector]
	public int totalModulesToChangeDirection;
	[HideInInspector]
	public int totalModulesToChangeAltitude;
	[HideInInspector]
	public int totalModulesToChangeDifficulty;
	public bool SkipNextModule { get; set; }

	[HideInInspector]
	public ModulesManager.ZONE currentZone;
	/// <summary>
	/// Setting the zone also loads that zone's zone-change range through ModulesManager.Instance
	/// and draws a fresh integer threshold from it.
	/// </summary>
	public ModulesManager.ZONE CurrentZone {
		get { return currentZone; }
		set { 
			currentZone = value;
			modulesToChangeZone = ModulesManager.Instance.GetAllModulesFromZone(currentZone).modulesToChangeZone;
			modulesToChangeZone.SetWithRandomValueInt();
		}
	}
		
	[HideInInspector]
	public float accumulatedProbabilityToSpawnEnemy;
	/// <summary>
	/// These three accumulators are static, so pickup chances keep building across director
	/// instances instead of resetting with them.
	/// </summary>
	[HideInInspector]
	public static float accumulatedProbabilityToSpawnASpecialItem;
	[HideInInspector]
	public static float accumulatedProbabilityToSpawnABravoCoin;
	[HideInInspector]
	public static float accumulatedProbabilityToSpawnAMultiplierXp;

	[HideInInspector]
	public Module currentModule;
	[HideInInspector]
	public Module lastModule;

	public float delayBetweenSpecialItemSpawn = 10;
	private float lastTimeSpecialItemSpawned;

	//Singleton
	static GameDirector instance;
	/// <summary>
	/// Outside play mode the scene is searched on every access; in play mode it returns the
	/// instance registered by Awake and cleared by OnDestroy, so it is null before Awake and after
	/// destruction.
	/// </summary>
	public static GameDirector Instance { 
		get { 
			//Esto lo hago solo para que funcione en el editor. En el juego hago que cree
			//gameobject. Es un parche, debería ser más como el LoadingManager
			if (!Application.isPlaying){
				return FindObjectOfType(typeof(GameDirector)) as GameDirector;	
			}
			return instance;	
		}
		private set { 
			instance = value;	
		}
	}

	void OnDestroy() {
		instance = null;
	}

	/// <summary>
	/// Set by the first LoadNextModule call; on the first non-tutorial call it also makes that call
	/// enable the module it was given.
	/// </summary>
	bool firstTime;

	public bool FlyMode {
		get;
		set;
	}

	int tutorialIndex;
	[HideInInspector]
	public int specialModulesSeparationCounter;

	/// <summary>
	/// Draws the first altitude and direction thresholds and zeroes their counters. When server
	/// data is in use, the bravo coin step is scaled once here, before any raffle can run.
	/// </summary>
	void Awake() {
		instance = this;
		modulesToChangeDirection.SetWithRandomValueInt();
		modulesToChangeAltitude.SetWithRandomValueInt();
		totalModulesToChangeAltitude = 0;
		totalModulesToChangeDifficulty = 0;
		totalModulesToChangeDirection = 0;

		if(LoadServerData.Instance != null && LoadServerData.Instance.serverDataSave != null && LoadServerData.Instance.serverDataSave.UseServerDataProperty)
		{
			bravoCoinprobabilityIncreaseStep = bravoCoinprobabilityIncreaseStep * LoadServerData.Instance.serverDataSave.PowerCoresProbabilityMultiplierProperty;
		}

	}

	// Use this for initialization
	void Start () {
		CurrentZone =  ModulesManager.ZONE.ROOFS; // Initialize currentZone with ROOFS, the first zone of the game
		// The checks below clamp the carried-over zone counter. At or below the minimum it
		// restarts at 0. If fewer than min modules would remain before the threshold, it is
		// lowered so exactly min remain: threshold 20, min 5, carried 18 gives 20-18=2<5, so the
		// counter becomes 15.
		Debug.Log(totalModulesToChangeZone + "   " + modulesToChangeZone.currentValue);
		//Inicializamos con el valor correcto el numero de modulos que tiene que pasar para spawnear un nuevo modulo de esta zona
		if(totalModulesToChangeZone <= modulesToChangeZone.min)
		{
			totalModulesToChangeZone = 0;
		}
		else if((int)modulesToChangeZone.currentValue - totalModulesToChangeZone < (int)modulesToChangeZone.min)
		{
			totalModulesToChangeZone = (int)modulesToChangeZone.currentValue;
			totalModulesToChangeZone -= (int)modulesToChangeZone.min;
		}
		Debug.Log(totalModulesToChangeZone + " " + modulesToChangeZone.currentValue);
		// Only the first key found is applied, and its value is added once to the base chance of
		// the X3 power item.
		if(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Money50"))
		{
			_extraCoinX3 = Blackboard.Instance.saveData.extraPowerUp["Money50"];
		}
		else if(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Money100"))
		{
			_extraCoinX3 = Blackboard.Instance.saveData.extraPowerUp["Money100"];
		}
		baseProbabilityToSpawnX3PowerItem += _extraCoinX3;

	}

	float _extraCoinX3 = 0;

	/// <summary>
	/// Returns two modules (left and right) for a T corner, otherwise one. It returns null when
	/// generation is disabled, the input is null or a skip was requested. The checks run in order:
	/// T corner, zone change, altitude, direction, then ordinary. Each later check runs only while
	/// nextModule is still null, so at most one special module is chosen per call.
	/// </summary>
	public Module[] LoadNextModule(Module _currentModule) {
		
		// The tutorial check comes before the disabled, null and skip checks, so none of those
		// apply while the tutorial is shown.
		if(Blackboard.Instance.showTutorial == true)
		{
			if(firstTime == false)
			{
				firstTime = true;
			}

			return LoadNextTutorialModule(_currentModule);
		}		
		
		if (disableModuleGeneration) {
			return null;
		}
		if (_currentModule == null) {
			Debug.LogError("[ERROR] _currentModule can not be null");
			return null;	
		}
		// A requested skip uses up exactly one call and then clears itself.
		if (SkipNextModule) {
			SkipNextModule = false;
			return null;
		}
		currentModule = _currentModule;

		if (firstTime == false) {
			firstTime = true;
			ModulesManager.Instance.EnableModule(_currentModule, null, true, null);
		}

		Module nextModule = null;

		ModulesManager.ZoneModulesCollection zoneCollection = modulesManager.GetAllModulesFromZone(currentZone);

		//T Corners
		if(_currentModule.cornerType == Module.CORNER_TYPE.Both)
		{
			//Change difficulty preset
			totalModulesToChangeDifficulty++;
			specialModulesSeparationCounter++;
			TestDifficultyChange();

			// Both branches are drawn from normal modules only. The zone, altitude and direction
			// counters are not advanced for a T corner.
			Module leftModule = modulesManager.GetModule(zoneCollection.normalModules, _currentModule);

			Module rightModule = modulesManager.GetModule(zoneCollection.normalModules, _currentModule);

			Module leftModulePooled = modulesManager.GetInstantiatedModuleFromPool(leftModule);
			
			Module rightModulePooled =  modulesManager.GetInstantiatedModuleFromPool(rightModule);
			

			modulesManager.EnableModulesForTCorners(leftModulePooled, rightModulePooled, _currentModule);
				
			return new Module[]{leftModulePooled, rightModulePooled};
		
		}
		//Special Change Modules
		//First test if we have to create a change zone module
		//Test it only if it is not the first module
		if(!FlyMode &&
			!GameMode.Instance.IsPasiveTutorialMode())
		{
			// The zone counter goes up even when another special module ends up chosen. A zone
			// change can therefore become due while the separation counter is still too low, and
			// it fires on the first call where both conditions hold.
			totalModulesToChangeZone ++;
		}
		if( 
			!FlyMode &&
			!GameMode.Instance.IsPasiveTutorialMode()&&
			totalModulesToChangeZone >= modulesToChangeZone.currentValue &&
			specialModulesSeparationCounter >= specialModulesSeparation) {
			ModulesManager.ZoneModulesCollection zoneToLoad = null;
			// Retries with other random zones until GetCollectionFromZone returns a collection.
			// nextModule comes from the current zone's final modules that lead to newZone, and
			// currentZone itself is not changed here.
			while (zoneToLoad == null) {
				ModulesManager.ZONE newZone = modulesManager.GetRandomZone(currentZone);
				nextModule = modulesManager.GetModuleWithNextZone(zoneCollection.finalModules, newZone);
				totalModulesToChangeZone = 0;
				specialModulesSeparationCounter = 0;
				zoneToLoad = ModulesManager.Instance.GetCollectionFromZone(newZone);
				if (zoneToLoad == null) {
					Debug.LogWarning("[ERROR] No modules found for the new zone: " + newZone + " add modules in ModulesManager to this new zone");
				}
			}
		}

		//Then test if we have to create an CHANGE ALTITUDE module
		if( !FlyMode &&
			!GameMode.Instance.IsPasiveTutorialMode()&&			
			nextModule == null) {
			// Advances only when no zone change was picked in this call; a fired check resets the
			// separation counter and redraws its own threshold.
			totalModulesToChangeAltitude ++;
			if (totalModulesToChangeAltitude >= modulesToChangeAltitude.currentValue && specialModulesSeparationCounter >= specialModulesSeparation) {
				nextModule = modulesManager.GetModule(zoneCollection.altitudeModules, _currentModule);
				if (nextModule == null) {
					Debug.LogWarning("No change altitude module found for the current zone: " + currentZone);
				}
				totalModulesToChangeAltitude = 0;
				specialModulesSeparationCounter = 0;
				modulesToChangeAltitude.SetWithRandomValueInt();
			}
		}

		//Then test if we have to create an CHANGE DIRECTION module
		if( !FlyMode &&
			!GameMode.Instance.IsPasiveTutorialMode()&&			
			nextModule == null) {
			// Runs only if the altitude check chose nothing, so an altitude module wins when both
			// are due.
			totalModulesToChangeDirection ++;
			if (totalModulesToChangeDirection >= modulesToChangeDirection.currentValue && specialModulesSeparationCounter >= specialModulesSeparation) {
				nextModule = modulesManager.GetModule(zoneCollection.cornerModules, _currentModule);
				if (nextModule == null) {
					Debug.LogWarning("No corner module found for the current zone: " + currentZone);
				}
				totalModulesToChangeDirection = 0;
				specialModulesSeparationCounter = 0;
				modulesToChangeDirection.SetWithRandomValueInt();
			}
		}
			
		//If no special module, check if we must change the level of the game
		if (nextModule == null) {
			// Besides T corners, only ordinary modules advance the difficulty and separation
			// counters.
			totalModulesToChangeDifficulty ++;
			specialModulesSeparationCounter++;
			TestDifficultyChange();
			RunbotPlayer playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>();
			// Rare modules are tried only outside fly mode and when the zone has any. If GetModule
			// returns null, a normal module is drawn instead, and whether the player is Flying is
			// passed as flyMode to both draws.
			if (!FlyMode && zoneCollection.rareModules.Length > 0 && UnityEngine.Random.Range(0.0f, 1.0f) > probabilityCapToSpawnRareModule) {
				nextModule = modulesManager.GetModule(zoneCollection.rareModules, _currentModule, flyMode : playerScript.currentState == RunbotPlayer.CHARACTER_STATES.Flying);
			}
			if (nextModule == null) {
				nextModule = modulesManager.GetModule(zoneCollection.normalModules, _currentModule, flyMode : playerScript.currentState == RunbotPlayer.CHARACTER_STATES.Flying);
			}
		}

		//Spawn Enemy test
		if (!FlyMode &&
			!GameMode.Instance.IsPasiveTutorialMode()&&
			zoneCollection.spawnEnemies &&
			GameMode.Instance.difficulty.currentValue >= difficultyToSpawnEnemies) {			
			// Once difficulty reaches difficultyToSpawnEnemies, each module adds a random amount.
			// With adds of 0.2 to 0.4 and a threshold of 1, an enemy spawns every 3 to 5 modules,
			// and then the accumulator restarts at 0.
			accumulatedProbabilityToSpawnEnemy += UnityEngine.Random.Range(
				probabilityToAddToSpawnEnemies.min,
				probabilityToAddToSpawnEnemies.max);

			if(accumulatedProbabilityToSpawnEnemy >= probabilityToSpawnEnemy && 
				!FlyMode &&
				 !GameMode.Instance.IsPasiveTutorialMode()) {
				accumulatedProbabilityToSpawnEnemy = 0;
				SpawnEnemy();
			}
		}

		// If the pool returns null, the error is logged, but a one-element array holding null is
		// still returned and lastModule becomes null.
		Module nextModulePooled = modulesManager.GetInstantiatedModuleFromPool(nextModule);
		if (nextModulePooled != null) {
			modulesManager.EnableModule(nextModulePooled, _currentModule, !FlyMode);
		}
		else {
			Debug.LogError("[ERROR] No next module found, currentModule: " + _currentModule + " in zone: " + currentZone);
		}

		lastModule = nextModulePooled;
		return new Module[]{nextModulePooled};
	}

	/// <summary>
	/// Raises difficulty by one once the counter reaches the threshold for the current level, then
	/// restarts the count.
	/// </summary>
	public void TestDifficultyChange() {
		if (totalModulesToChangeDifficulty >= GetModulesToChangeDifficulty()) {
			GameMode.Instance.ChangeDifficulty((int)GameMode.Instance.difficulty.currentValue + 1);
			totalModulesToChangeDifficulty = 0;
		}
	}

	/// <summary>
	/// Leaves the zone counter, separation counter and pickup accumulators unchanged.
	/// </summary>
	public void ResetCounters ()  {
		totalModulesToChangeDirection= 0;
		totalModulesToChangeDifficulty= 0;
		totalModulesToChangeAltitude= 0;
		accumulatedProbabilityToSpawnEnemy = 0;
	}

	/// <summary>
	/// Places the enemy using the player's own axes: 4 to 6 units up and 2 to 7 units ahead.
	/// </summary>
	public void SpawnEnemy() {
		if (Application.isPlaying) {
			float upDistance = UnityEngine.Random.Range(0.0f, 2.0f);
			float frontDistance = UnityEngine.Random.Range(2.0f, 7.0f);

			Transform player = GameObject.FindGameObjectWithTag("Player").transform;
			EnemiesManager.Instance.SpawnEnemy(enemyToSpawn, player.position + player.up.normalized * (4.0f + upDistance) + player.forward.normalized * frontDistance);
		}
	}

	/// <summary>
	/// Each call adds one step, and the chance is base + accumulated + the robot's
	/// specialItemProbability. With base 0.05, step 0.01 and robot 0.02, after 3 calls the chance
	/// is 0.10. A win within delayBetweenSpecialItemSpawn seconds of the last spawn returns false
	/// and keeps the accumulator. During the tutorial it always returns false.
	/// </summary>
	public bool SpawnSpecialItemRaffle() {
		if(Blackboard.Instance.showTutorial == false)
		{
			accumulatedProbabilityToSpawnASpecialItem += specialItemProbabilityIncreaseStep;

			float currentSpecialProbability = specialItemBaseProbability + accumulatedProbabilityToSpawnASpecialItem + 
				GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>().robotSpecs.specialItemProbability;

			accumulatedProbabilityToSpawnASpecialItem = Mathf.Clamp(accumulatedProbabilityToSpawnASpecialItem, 0, currentSpecialProbability);

			float rand = Random.Range(0.0f, 1.0f);

			if (currentSpecialProbability >= rand)
			{
				if (Time.timeSinceLevelLoad - lastTimeSpecialItemSpawned > delayBetweenSpecialItemSpawn)
				{
					accumulatedProbabilityToSpawnASpecialItem = 0;
					lastTimeSpecialItemSpawned = Time.timeSinceLevelLoad;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		return false;		
	}

	/// <summary>
	/// The chance grows by one step per call until a win resets it: with step 0.1 it goes 0.1, 0.2,
	/// 0.3…, so a win is certain by the tenth call. During the tutorial every call wins.
	/// </summary>
	public bool SpawnBravoCoinRaffle() {
		accumulatedProbabilityToSpawnABravoCoin += bravoCoinprobabilityIncreaseStep;

		float rand = UnityEngine.Random.Range(0.0f, 1.0f);

		if (accumulatedProbabilityToSpawnABravoCoin >= rand || Blackboard.Instance.showTutorial == true) {
			accumulatedProbabilityToSpawnABravoCoin = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same accumulate-and-reset scheme as the bravo coin raffle, with its own step and
	/// accumulator.
	/// </summary>
	public bool SpawnMultiplierXpRaffle() {
		accumulatedProbabilityToSpawnAMultiplierXp += multiplierXPowerUpProbabilityIncreaseStep;

		float rand = UnityEngine.Random.Range(0.0f, 1.0f);

		if (accumulatedProbabilityToSpawnAMultiplierXp >= rand || Blackboard.Instance.showTutorial == true) {
			accumulatedProbabilityToSpawnAMultiplierXp = 0;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sets the counter one short of the threshold so the next counted LoadNextModule reaches it;
	/// the change still waits for the separation counter.
	/// </summary>
	public void ForceZoneChange() {
		totalModulesToChangeZone = (int)modulesToChangeZone.currentValue - 1;
	}

	/// <summary>
	/// Plays tutorialModules in order, one per call, applying each entry's preset. tutorialIndex
	/// only increases, so the list needs an entry for every module requested while the tutorial is
	/// on.
	/// </summary>
	private Module[] LoadNextTutorialModule(Module _currentModule) {
		Module[] modulesToReturn = new Module[1];
		ModulesManager.TutorialEntry tutorialModuleEntry = ModulesManager.Instance.tutorialModules[tutorialIndex];
		modulesToReturn[0] = modulesManager.GetInstantiatedModuleFromPool(tutorialModuleEntry.module);
		modulesManager.EnableModule(modulesToReturn[0], _currentModule, !FlyMode, tutorialModuleEntry.preset);
		currentModule = _currentModule;
		lastModule = modulesToReturn[0];
		tutorialIndex ++;
		return modulesToReturn;
	}

	/// <summary>
	/// The entry for the current difficulty is doubled unless hardcodeDifficultyEnabled is set,
	/// plus 2 in the FLYING zone: entry 10 with hardcode off in FLYING gives 10*2+2=22.
	/// </summary>
	public int GetModulesToChangeDifficulty() {
		int hardCodeMultiplier = 1;
		if(!Blackboard.Instance.hardcodeDifficultyEnabled)
		{
			hardCodeMultiplier = 2;
		}
		int flyMultiplier = 0;
		if(CurrentZone == ModulesManager.ZONE.FLYING)
		{
			flyMultiplier = 2;
		}
		return modulesToChangeDifficulty[(int)GameMode.Instance.difficulty.currentValue] * hardCodeMultiplier + flyMultiplier;
	}

	public void GetBravoCoinStats() {
	}

}
