using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkinsManager : MonoBehaviour {
	
	/// <summary>
	/// Catalog entry for one downloadable item; entries are created by AddElementToCollection and
	/// AddCategory or deserialized from the bundle's MainAsset JSON, and are looked up by exact
	/// name.
	/// </summary>
	[System.Serializable]
	public class ElementDefinition {
		
		/// <summary>
		/// Lookup key for GetElementFromCollection; for elements added from assets it is the asset
		/// name cut at the first '.', so "Skin01.mat" becomes "Skin01".
		/// </summary>
		public string name;
		
		/// <summary>
		/// Matched exactly by GetElementsFromCollection(string); empty for elements added without a
		/// category.
		/// </summary>
		public string category;
		
		/// <summary>
		/// Decides how the entry is used: LoadSkin applies only MATERIAL and SUBSTANCE entries, and
		/// LoadArmor only ARMOR entries.
		/// </summary>
		public ElementType type;
		
		/// <summary>
		/// Sort key for both GetElementsFromCollection overloads; the comparison truncates the
		/// price difference to an int.
		/// </summary>
		public float price;

		public RunbotSaveGame.COIN_TYPES moneyType;

		public int rank;

		//Improvements Powers
		public string improvementId;
		public float improvementValue;
		
		/// <summary>
		/// -1 means leave the substance's ChangeTextureLuminosity input untouched; any other value
		/// is written to the armor substance by ApplyMaterialToArmorParts.
		/// </summary>
		public float changeTextureLuminosity = -1;
		
		/// <summary>
		/// -1 means leave ChangeTextureColor untouched, as for luminosity.
		/// </summary>
		public float changeTextureColor = -1;

		/// <summary>
		/// -1 means leave ChangeTextureSaturation untouched, as for luminosity.
		/// </summary>
		public float changeTextureSaturation = -1;
		
		public ElementDefinition(){
		}
		
		/// <summary>
		/// Used for logging; shows the name in brackets followed by the type, e.g. "[Armor3] Type:
		/// ARMOR".
		/// </summary>
		public override string ToString(){	
			return string.Format("[" + name + "] " + "Type: " + type);
		}
	}
	
	/// <summary>
	/// Kinds of catalog entries; MATERIAL, SUBSTANCE and ARMOR entries are applied, CATEGORY
	/// entries come from AddCategory and SHADER entries from GetCollectionForAssetBundle.
	/// </summary>
	public enum ElementType
	{	
		SUBSTANCE,
		ARMOR,
		MATERIAL,
		CATEGORY,
		THUMBNAIL,
		TEXTURE,
		SHADER,
		GAMEOBJECT
	}
	
	public delegate void BundleDownloadedHandler(AssetBundle _bundle);
	
	public delegate void BundleDownloadStatus(float _progress);
	
	public delegate void BundleDownloadErrorHandler();
	
	/// <summary>
	/// Raised by DownloadAndCache after a bundle has loaded and its MainAsset catalog has replaced
	/// collection.
	/// </summary>
	public event BundleDownloadedHandler BundleDownloadedEvent;
	
	/// <summary>
	/// Raised about every 0.1 seconds while the download runs, with the WWW progress from 0 to 1.
	/// </summary>
	public event BundleDownloadStatus BundleDownloadedStatusChange;
	
	/// <summary>
	/// Raised when the WWW request reports an error; a bundle without MainAsset raises neither this
	/// nor BundleDownloadedEvent.
	/// </summary>
	public event BundleDownloadErrorHandler BundleDownloadError;
	
	public string armorPartsCategoryName;
	
	public string[] categoriesFolder;
	
	//targetTransform
	public Transform robotTransform;

	//Game shader
	public Shader gameShader;
	
	//menu shader
	public Shader menuShader;

	//low quality shader
	public Shader lowQualityShader;
		
	//Body manager FLAG
	public bool disableSkinsManager;
	
	//assets
	[System.NonSerialized]
	public List<UnityEngine.Object> assets = new List<UnityEngine.Object>();
	
	//collection of downloadable elements
	[SerializeField]
	public List<ElementDefinition> collection = new List<ElementDefinition>();
	
	/// <summary>
	/// Name of the Resources material used as the menu default; LoadSkin treats this name as a
	/// reset request and SaveCurrentCustomization stores it as null.
	/// </summary>
	public static readonly string DEFAULT_MATERIAL = "RobotCyborgMenu";

	/// <summary>
	/// Resources material that supplies rim and matcap values in game mode for RecycleSkin and
	/// RecycleArmorSkin.
	/// </summary>
	public static readonly string DEFAULT_MATERIAL_GAME = "RobotCyborgGame";

	/// <summary>
	/// Default body diffuse; since IsHD returns false, this SD texture is the one loaded.
	/// </summary>
	public static readonly string DEFAULT_DIFFUSE_SD = "Robot1_DF_SD";
	
	public static readonly string DEFAULT_DIFFUSE_HD = "Robot1_DF_HD";

	//material used as base to generate the substances
	public ProceduralMaterial referenceSubstance = null;

	//material used to calculate defaults
	public Material materialMenu = null;
	
	//material used to calculate defaults (game)
	public Material materialGame = null;
	
	/// <summary>
	/// Set only when DownloadAndCache succeeds; LoadSkin, LoadArmor, SearchSubstance and the
	/// thumbnail methods read assets from it.
	/// </summary>
	private AssetBundle assetBundle;
	
	/// <summary>
	/// Guards DownloadAssetBundle so a call during a running download is ignored; cleared once WWW
	/// finishes, with or without error.
	/// </summary>
	private bool isDownloading;
	
	/// <summary>
	/// Getting returns the renderer's material instance, whose name carries Unity's "(Instance)"
	/// suffix, which callers strip before comparing with catalog names.
	/// </summary>
	public Material CurrentSkin{
		get{
			return currentSkin;
		}
		private set{
			// changed stays true only when an earlier skin existed and had a different name; then
			// the new material's textures are unloaded after it has been instanced.
			bool changed = true;
			//First clean the last skin used
	        if (currentSkin != null){		
				// Unloads the previous procedural skin's textures before the renderer is switched.
				PreCleanSkin(currentSkin);
			
				if (currentSkin.name == value.name){
					changed = false;	
				}
			}else{
				changed = false;
			}
			
			SkinnedMeshRenderer renderer = GetRenderer(robotTransform);
			renderer.sharedMaterial = value;
			currentSkin = renderer.material;//it creates an instance of the material as well
			
			if (changed){
				PostCleanSkin(value);		
			}
		}
	}
	
	/// <summary>
	/// Getting returns the menu default material from Resources while no armor skin is set.
	/// </summary>
	public Material CurrentArmorSkin{
		get{
			if (currentArmorSkin == null){
				return Resources.Load(DEFAULT_MATERIAL) as Material;
			}
			return currentArmorSkin;
		}
		private set{	
			
			// Null only clears the field; RemoveArmor uses this before destroying the parts.
			if (value == null){
				currentArmorSkin = null;
				return;
			}
			bool changed = true;
			//First clean the last skin used
	        if (currentArmorSkin != null)
			{	
				PreCleanSkin(currentArmorSkin);
			
				if (currentArmorSkin.name == value.name){
					changed = false;	
				}	
			}
			else{
				changed = false;
			}
			
			//Without armor parts there is no renderer yet: the skin is kept for the next armor
			if (currentArmorParts == null || currentArmorParts.Length == 0 || currentArmorParts[0] == null){
				currentArmorSkin = value;
				return;
			}
			
			// Only the first part's renderer is instanced here; ApplyMaterialToArmorParts later
			// spreads the material to every part.
			Renderer renderer = currentArmorParts[0].GetComponent<Renderer>();
			renderer.sharedMaterial = value;
			currentArmorSkin = renderer.material;//it creates an instance of the material as well
			
			if (changed){
				PostCleanSkin(value);		
			}
		}
	}
	
	/// <summary>
	/// Armor children after they are moved onto robot bones; starts as ten empty slots, is resized
	/// to the prefab's child count by CreateAndAttachArmor and set to null by RemoveArmor.
	/// </summary>
	private GameObject[] currentArmorParts = new GameObject[10];
	
	/// <summary>
	/// Holds the armor prefab passed to ChangeArmor, not the instantiated copy; its name drives the
	/// same-armor checks and the mask numbers, and RecycleArmor instantiates it again.
	/// </summary>
	public GameObject CurrentArmor{
		get{
			return currentArmor;
		}
		private set{
			currentArmor = value;
		}
	}
	
	private Material currentSkin = null;
	
	private Material currentArmorSkin = null;
	
	private GameObject currentArmor = null;
	
	//auxiliar attributes
	private Texture2D armorDiffuse = null;
	
	/// <summary>
	/// Armor texture cache: the ChangeArmorSkin overloads that take textures fill armorDiffuse,
	/// armorNormal and armorControl, and ApplyMaterialToArmorParts writes them onto the armor
	/// material.
	/// </summary>
	private Texture2D armorNormal = null;
	
	private Texture2D armorControl = null;
	
	/// <summary>
	/// Substance mask for armor parts, 2N-1 for an armor named "ArmorN"; 0 without armor.
	/// </summary>
	private int armorMask = 0;
	
	/// <summary>
	/// Procedural substance paired with a "Special" body material; when set, ChangeArmor skins the
	/// new armor with it instead of CurrentArmorSkin.
	/// </summary>
	private ProceduralMaterial specialArmorSubstance;
	
	/// <summary>
	/// Body texture cache written by FirstTimeInitialization, ChangeArmor (through ChangeBodySkin)
	/// and RemoveArmor, and read by both public ChangeBodySkin overloads.
	/// </summary>
	private Texture2D bodyDiffuse = null;
	
	private Texture2D bodyNormal = null;
	
	private Texture2D bodyControl = null;
	
	/// <summary>
	/// Body substance mask, 2N for armor "ArmorN" and 0 without armor.
	/// </summary>
	private int bodyMask = 0;
	
	/// <summary>
	/// Selects gameShader over menuShader whenever a skin is applied, and the game defaults over
	/// the menu defaults in the Recycle methods.
	/// </summary>
	public bool gameMode;
	
	/// <summary>
	/// Forced to false in Awake outside the editor and outside debug builds.
	/// </summary>
	public bool debudMode;
	
	//can be LOW or HIGH or default
	[HideInInspector]
	public string bundleQuality;

	/// <summary>
	/// Set once FirstTimeInitialization has run with a robot transform; later calls return at once.
	/// </summary>
	private bool firstTime = false;
	
	/// <summary>
	/// Instantiates the "SkinsManager" prefab from Resources when no instance exists; the error is
	/// logged only when the instantiated object has no SkinsManager component.
	/// </summary>
	public static SkinsManager Instance{ 
		get{
			if (instance == null)
			{
				instance = (Instantiate(Resources.Load("SkinsManager")) as GameObject).GetComponent<SkinsManager>();
			}
			// instance wil be null if there is no Blackboard on the scene
			if (instance == null)
			{
				Debug.LogError("You must create a GameObject with Blackboard script attached to the scene");
			}
			return instance;
		}
	}

	private static SkinsManager instance;

	/// <summary>
	/// Whichever SkinsManager wakes last becomes the instance and survives scene loads;
	/// FirstTimeInitialization only takes effect here if robotTransform was already assigned in the
	/// inspector.
	/// </summary>
	public void Awake()
	{
		instance = this;
		DontDestroyOnLoad(instance.gameObject);		
		
		FirstTimeInitialization();
		
		//DEBUG
		if (!Application.isEditor && !Debug.isDebugBuild){
			debudMode = false;
		}
	}


	
	/// <summary>
	/// Runs after Awake, so a skin applied during Awake keeps the earlier menu shader; only
	/// menuShader is swapped, gameShader stays.
	/// </summary>
	void Start ()
	{
		//First time check if the fastest mode is on
		if (QualitySettingsConfigurator.Instance.currentQualitySetting == QualitySettingsConfigurator.Quality.Low){
			menuShader = lowQualityShader;
		}	
	}
	
	/// <summary>
	/// Captures the robot's original normal and control maps from its current material and applies
	/// them, with the default diffuse, as the initial body skin; CurrentArmor is null here, so the
	/// body mask becomes 0.
	/// </summary>
	private void FirstTimeInitialization(){
		
		Debug.Log("FirstTimeInitialization");
		
		if (firstTime){
			//OK
			return;
		}
		
		// Without a robot transform nothing happens and firstTime stays false, so Initialize can
		// run this again after setting robotTransform.
		if (robotTransform != null)
		{
			firstTime = true;
			
			Material material = GetRenderer(robotTransform).sharedMaterial;
			
			Texture2D diffuse = null;
			
			if (IsHD()){
				diffuse = Resources.Load(DEFAULT_DIFFUSE_HD) as Texture2D;
			}else{
				diffuse = Resources.Load(DEFAULT_DIFFUSE_SD) as Texture2D;
			}
			
			
			
			
			// Read from the shared material before ChangeBodySkin replaces it.
			Texture2D normal = material.GetTexture("_BumpMap") as Texture2D;
			Texture2D control = material.GetTexture("_Control") as Texture2D;

			
			//Body parts            			
			ChangeBodySkin(material, diffuse, normal, control);			
			
			Debug.Log("End of FirstTimeInitialization");
		}	
	}
	
	
	/// <summary>
	/// Clears the static reference so the next Instance access builds a new manager.
	/// </summary>
	private void OnDestroy()
	{
		instance = null;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Add a new element to the collection of downloadable items for Buy & Rent
	/// </summary>
	/// <param name="_element">
	/// A <see cref="UnityEngine.Object"/>
	/// </param>
	/// <param name="_type">
	/// A <see cref="ElementDefinition"/>
	/// </param>
	public ElementDefinition AddElementToCollection(UnityEngine.Object _element, ElementType _type, string _category= "")
	{
		// The asset is appended to assets on every call, even when its definition already exists.
		assets.Add(_element);
		//Check if the element is already in the collection
		ElementDefinition definition = GetElementFromCollection(_element.name);
		if (definition == null)
		{			
			definition = new ElementDefinition();
			// The lookup above uses the full asset name, while a new definition stores the name
			// cut at the first '.'.
			string name = _element.name;
			int index = name.IndexOf('.');
			if (index != -1){
				name = name.Substring(0, index);
			}
			
			definition.category = _category;
			definition.name = name;
			definition.type = _type;			
			collection.Add(definition);
		}	
		return definition;
	}
	
	/// <summary>
	/// Add a new category to the collection of downloadable items for Buy & Rent
	/// </summary>
	/// <param name="_name">
	/// A <see cref="System.String"/>
	/// </param>
	public void AddCategory(string _name)
	{
		//Check if the element is already in the collection
		ElementDefinition definition = GetElementFromCollection(_name);
		if (definition == null)
		{			
			definition = new ElementDefinition();			
			definition.type = ElementType.CATEGORY;
			definition.name = _name;			
			collection.Add(definition);
		}			
	}
	
	/// <summary>
	/// Returns matches in collection order; unlike GetElementsFromCollection it is not sorted and
	/// does not check collection for null.
	/// </summary>
	public List<ElementDefinition> GetSubCollection(ElementType _type){
		List<ElementDefinition> subCollection = new List<ElementDefinition>();
		foreach(ElementDefinition item in collection){
			if (item.type == _type){
				subCollection.Add(item);
			}	
		}
		return subCollection;
	}
	
	/// <summary>
	/// Returns the collection in a JSON string
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public string GetJsonFromCollection()
	{
		// Serializes the whole collection, categories and shaders included.
		return JsonFx.Json.JsonWriter.Serialize(collection);		
	}
	
	/// <summary>
	/// Called by DownloadAndCache with the bundle's MainAsset text; the result replaces collection.
	/// </summary>
	public List<ElementDefinition> GetCollectionFromJson(string _newCollection)
	{		
		ElementDefinition[] arrayCollection = JsonFx.Json.JsonReader.Deserialize(_newCollection, typeof(List<ElementDefinition>)) as ElementDefinition[];	
		Debug.Log("DESERIALIZE: " + arrayCollection.Length);
		List<ElementDefinition> newCollection = new List<ElementDefinition>(arrayCollection);
		return newCollection;
	}
	
	/// <summary>
	/// Used when building a bundle: registers both shaders as SHADER entries, appends the main
	/// asset and returns every asset gathered so far; each call appends the shaders and main asset
	/// to assets again.
	/// </summary>
	public UnityEngine.Object[] GetCollectionForAssetBundle(UnityEngine.Object _mainAsset){
		AddElementToCollection(gameShader, ElementType.SHADER);
		AddElementToCollection(menuShader, ElementType.SHADER);
		assets.Add(_mainAsset);
		return assets.ToArray();
	}
	/// <summary>
	/// Gets the element definition if the element name passed is already in the current collection
	/// </summary>
	/// <param name="_name">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// An instance of the class ElementDefinition if exists in the curretn collection null otherwise
	/// </returns>	
	public ElementDefinition GetElementFromCollection(string _name)
	{
		ElementDefinition definition = null;	
		
		if (collection == null){			
			return definition;
		}		
		
		// Linear scan; the first entry with an exactly equal name wins, so later duplicates are
		// never returned.
		foreach (ElementDefinition element in collection)
		{				
			if (element.name == _name)
			{
				definition = element;
				break;
			}	
		}
		return definition;
	}
	
	public ElementDefinition[] GetElementsFromCollection(ElementType _type)
	{
		
		List<ElementDefinition> listElementFiltered = new List<ElementDefinition>();
		
		if (collection == null){			
			return null;
		}		
		
		foreach (ElementDefinition element in collection)
		{				
			if (element.type == _type)
			{
				listElementFiltered.Add(element);
			}	
		}
		
		// Ascending by price; the difference is truncated to int, so prices 2.5 and 2.9 give
		// (int)(-0.4) = 0 and compare as equal.
		listElementFiltered.Sort((x,y) => (int) (x.price - y.price) );
		
		return listElementFiltered.ToArray();
	}
	
	public ElementDefinition[] GetElementsFromCollection(string _category)
	{
		
		List<ElementDefinition> listElementFiltered = new List<ElementDefinition>();
		
		// Returns null rather than an empty array when collection is missing or the category is
		// null or empty.
		if (collection == null || string.IsNullOrEmpty(_category)){			
			return null;
		}		
		
		foreach (ElementDefinition element in collection)
		{				
			if (element.category == _category)
			{
				listElementFiltered.Add(element);
			}	
		}
		
		listElementFiltered.Sort((x,y) => (int) (x.price - y.price) );
		
		return listElementFiltered.ToArray();
	}
	
		
	
	/// <summary>
	/// Initialize the Singleton, default creation mode without download functionality only apply changes to the target mesh
	/// </summary>
	/// <param name="_targetTransform">
	/// A <see cref="Transform"/>
	/// </param>
	public void Initialize(Transform _targetTransform, bool _gameMode){
		//DEBUG
		if (disableSkinsManager){
			// With this flag set nothing is initialized, not even robotTransform.
			return;
		}

		robotTransform = _targetTransform;
		
		gameMode = _gameMode;
		
		// Game mode re-applies what is already equipped to the new robot: the skin gets the game
		// shader and rim values, the armor prefab is instantiated again onto the new bones, and
		// its skin is re-applied only when an armor exists.
		if (_gameMode){
			FirstTimeInitialization();
				
			//reload current robot skin and current armor and apply the changes
			RecycleSkin();
			RecycleArmor();
			if (CurrentArmor != null)
			{
				RecycleArmorSkin();						
			}	
		}else{
			FirstTimeInitialization();
			//Init configurator
			if (assetBundle == null){
				// When the save data names any equipped item but no bundle is loaded, the download
				// starts and equipping is left to BundleDownloaded; the handlers are added right
				// after DownloadAssetBundle starts the coroutine.
				if (!string.IsNullOrEmpty(Blackboard.Instance.saveData.currentBodySkin) || !string.IsNullOrEmpty(Blackboard.Instance.saveData.currentArmorSkin) || !string.IsNullOrEmpty(Blackboard.Instance.saveData.currentArmor)){
					DownloadAssetBundle(Blackboard.Instance.GetAssetBundleCompleteUrl(), Blackboard.Instance.bundleVersionNumber);
					BundleDownloadedEvent += BundleDownloaded;
					BundleDownloadError += HandleBundleDownloadError;
					return;
				}				
			}
			
			// A bundle already in memory is applied at once through the same handler.
			if (assetBundle != null){
				BundleDownloaded(assetBundle);									
			}else if (assetBundle == null){
				RecycleSkin();
			}	
		}
		
	}

	/// <summary>
	/// Starts a download only when no bundle is loaded; no handlers are attached, so this call
	/// equips nothing.
	/// </summary>
	public void ReloadAssetBundle(){
		if (GetAssetBundle() ==  null){
			DownloadAssetBundle(Blackboard.Instance.GetAssetBundleCompleteUrl(), Blackboard.Instance.bundleVersionNumber);
		}
	}

	/// <summary>
	/// Detaches both handlers so a later successful download started elsewhere does not re-equip
	/// the saved items.
	/// </summary>
	private void HandleBundleDownloadError(){
		BundleDownloadedEvent -= BundleDownloaded;
		BundleDownloadError -= HandleBundleDownloadError;
	}
	
	/// <summary>
	/// Equips the saved items in a fixed order: body skin, then armor, then armor skin, because
	/// ChangeArmorSkin does nothing while CurrentArmor is null. Items already in use are re-applied
	/// through the Recycle methods instead of reloaded, and a null saved name counts as in use, so
	/// it loads nothing.
	/// </summary>
	private void BundleDownloaded(AssetBundle _bundle)
	{
		// Removes only itself; the error handler stays attached.
		BundleDownloadedEvent -= BundleDownloaded;
		//Apply suits to player
		
		if (!Instance.IsItemInUse(Blackboard.Instance.saveData.currentBodySkin, true)){
			LoadSkin(Blackboard.Instance.saveData.currentBodySkin, true);
		}else{
			//If the body skin is currently already in use then we need to reload it
			if (CurrentSkin != null){
				RecycleSkin();
			}
		}
		
		//First load the armor
		if (!Instance.IsItemInUse(Blackboard.Instance.saveData.currentArmor, false)){
			LoadArmor(Blackboard.Instance.saveData.currentArmor);
		}else{
			//If the armor is currently already in use then we need to reload it			
			if (CurrentArmor != null){
				RecycleArmor();
			}
		}	
		
		if (CurrentArmor != null){
			if (!Instance.IsItemInUse(Blackboard.Instance.saveData.currentArmorSkin, false)){
				LoadSkin(Blackboard.Instance.saveData.currentArmorSkin, false);
			}else{
				//If the armor skin is currently already in use then we need to reload it
				if (CurrentArmorSkin != null){
					RecycleArmorSkin();	
				}
			}
		}
		FreeResources();
	}
	
	/// <summary>
	/// With an equipped armor, body and armor skins are first reset to defaults, the armor removed
	/// and reloaded; the equipped skin then goes to the armor when one is present and to the body
	/// otherwise.
	/// </summary>
	public void ReloadCompleteMaterialCategoryElement()
	{
		

		//First load the armor
		if (Blackboard.Instance.saveData.equipedArmor != null){
			ResetBodySkin();
			ResetBodyArmorSkin();
			ResetArmorSkin();
			RemoveArmor();
			LoadArmor(Blackboard.Instance.saveData.equipedArmor.name);	
			Debug.Log("Cargando Armor del blackboard");
		}	
		
		// Read after the armor load, so when no armor ends up equipped the skin is sent to the
		// body.
		bool equipedArmorIsNull = (CurrentArmor == null);
		
		if (Blackboard.Instance.saveData.equipedSkin != null){
			LoadSkin(Blackboard.Instance.saveData.equipedSkin.name, equipedArmorIsNull);
		}else{
			//Cleaning the robot, fixing it
			ResetBodySkin();
		}	
		
	
	}
	
	/// <summary>
	/// Applies a catalog skin by name to the body (_body true) or to the armor. The name is
	/// compared with CurrentSkin's material name, and DEFAULT_MATERIAL is handled as a reset
	/// without a catalog lookup.
	/// </summary>
	public void LoadSkin(string _skinName, bool _body)
	{
		if (string.IsNullOrEmpty(_skinName)){
			return;
		}
		
		if (CurrentSkin != null && _skinName == CurrentSkin.name){
			return;
		}
		
		if (_skinName == DEFAULT_MATERIAL){
			
			//default material is applied always when some content has been deleted
			if (_body){
				ResetBodySkin();
			}else{
				ResetArmorSkin();
			}
			
			return;
		}

		
		ElementDefinition definition = GetElementFromCollection(_skinName);
		if (definition != null )
		{
			if (definition.type == ElementType.MATERIAL || definition.type == ElementType.SUBSTANCE)
			{
				if (definition.type == ElementType.MATERIAL)
				{
					Material material = assetBundle.LoadAsset(_skinName, typeof(Material)) as Material;
					ProceduralMaterial specialSubstance = null;
					
					// A MATERIAL whose name contains "Special" looks for a companion substance
					// named "<name>_Substance"; "RedSpecial" loads "RedSpecial_Substance", and a
					// missing one leaves specialSubstance null.
					if (definition.name.Contains("Special")){
						specialSubstance = SearchSubstance(definition.name + "_Substance");
					}
					
					if (_body)
					{
						ChangeBodySkin(material, specialSubstance);
					}
					else{
						// The armor prefers the companion substance; the body keeps the material
						// and stores the substance for the next armor.
						if (specialSubstance != null){
							ChangeArmorSkin(specialSubstance);
						}else{
							ChangeArmorSkin(material);
						}
					}		
				}
				else if (definition.type == ElementType.SUBSTANCE)
				{
					ProceduralMaterial substance = SearchSubstance(_skinName);
					if (_body)
					{
						ChangeBodySkin(substance);
					}
					else{
						ChangeArmorSkin(substance);
					}	
				}
			}
			else
			{
				Debug.LogError("[ERROR] " + _skinName + " is not of type MATERIAL or SUBSTANCE: "+  definition.type);
			}
		}
		else
		{			
			Debug.LogError ("[ERROR] Element " + _skinName + " not found in the current collection");
		}	
	}
	
	/// <summary>
	/// Returns null when the bundle has no ProceduralMaterial of that name; the miss is only
	/// logged.
	/// </summary>
	private ProceduralMaterial SearchSubstance(string _name){
		
		Debug.Log ("SearchSubstance " + _name);
		
		ProceduralMaterial material = assetBundle.LoadAsset(_name, typeof(ProceduralMaterial)) as ProceduralMaterial;

		if (material == null){
			Debug.Log ("couldnt instantiate material " + _name);
		}

		return material;
	}
	
	/// <summary>
	/// Equips an armor from the bundle by name through ChangeArmor; needs a loaded bundle, and an
	/// armor with the same name as CurrentArmor is skipped.
	/// </summary>
	public void LoadArmor(string _armorName)
	{
		if (string.IsNullOrEmpty(_armorName)){
			return;
		}	
		
		if (assetBundle == null)
		{			
			Debug.LogError("[ERROR] You need to call first DownloadAssetBundle before calling this method");	
			return;
		}	
		if (CurrentArmor != null && _armorName == CurrentArmor.name){
			return;
		}
		
		ElementDefinition definition = GetElementFromCollection(_armorName);
		if (definition != null)
		{
			if (definition.type == ElementType.ARMOR)
			{
				// The prefab's textures are found by suffix on its name: for "Armor3" the armor
				// uses "Armor3_DF", "Armor3_NRM" and "Armor3_Control" and the body uses
				// "Body_Armor3_DF" and so on; a missing texture loads as null.
				GameObject armor = assetBundle.LoadAsset(_armorName, typeof(GameObject)) as GameObject;
				//Armor Textures
				Texture2D armorDiffuse = assetBundle.LoadAsset(armor.name + "_DF", typeof(Texture2D)) as Texture2D;
				Texture2D armorNormal = assetBundle.LoadAsset(armor.name + "_NRM", typeof(Texture2D)) as Texture2D;
				Texture2D armorControl = assetBundle.LoadAsset(armor.name + "_Control", typeof(Texture2D)) as Texture2D;
				//Body Textures
				Texture2D bodyDiffuse = assetBundle.LoadAsset("Body_" + armor.name + "_DF", typeof(Texture2D)) as Texture2D;
				Texture2D bodyNormal = assetBundle.LoadAsset("Body_" + armor.name + "_NRM", typeof(Texture2D)) as Texture2D;
				Texture2D bodyControl = assetBundle.LoadAsset("Body_" + armor.name + "_Control", typeof(Texture2D)) as Texture2D;

				ChangeArmor(armor, armorDiffuse, armorNormal, armorControl, bodyDiffuse, bodyNormal, bodyControl);
			}
			else
			{
				Debug.LogError("[ERROR] " + _armorName + " is not of type armor: "+  definition.type);
			}
		}
		else
		{			
			Debug.LogError ("[ERROR] Element " + _armorName + " not found in the current collection");
		}	
	}


	/// <summary>
	/// Like LoadArmor but without the same-armor check; the armor skin is reset to the default
	/// material before the lookup, even when it fails, and ChangeArmor2 leaves the body skin and
	/// body textures unchanged.
	/// </summary>
	public void LoadArmor2(string _armorName)
	{
		if (string.IsNullOrEmpty(_armorName)){
			return;
		}	
		
		if (assetBundle == null)
		{			
			Debug.LogError("[ERROR] You need to call first DownloadAssetBundle before calling this method");	
			return;
		}	
		
		ElementDefinition definition = GetElementFromCollection(_armorName);

		CurrentArmorSkin = Resources.Load(DEFAULT_MATERIAL) as Material;

		if (definition != null)
		{

			if (definition.type == ElementType.ARMOR)
			{
				GameObject armor = assetBundle.LoadAsset(_armorName, typeof(GameObject)) as GameObject;
				//Armor Textures
				Texture2D armorDiffuse = assetBundle.LoadAsset(armor.name + "_DF", typeof(Texture2D)) as Texture2D;
				Texture2D armorNormal = assetBundle.LoadAsset(armor.name + "_NRM", typeof(Texture2D)) as Texture2D;
				Texture2D armorControl = assetBundle.LoadAsset(armor.name + "_Control", typeof(Texture2D)) as Texture2D;
				//Body Textures
				Texture2D bodyDiffuse = assetBundle.LoadAsset("Body_" + armor.name + "_DF", typeof(Texture2D)) as Texture2D;
				Texture2D bodyNormal = assetBundle.LoadAsset("Body_" + armor.name + "_NRM", typeof(Texture2D)) as Texture2D;
				Texture2D bodyControl = assetBundle.LoadAsset("Body_" + armor.name + "_Control", typeof(Texture2D)) as Texture2D;
				
				ChangeArmor2(armor, armorDiffuse, armorNormal, armorControl, bodyDiffuse, bodyNormal, bodyControl);
			}
			else
			{
				Debug.LogError("[ERROR] " + _armorName + " is not of type armor: "+  definition.type);
			}
		}
		else
		{			
			Debug.LogError ("[ERROR] Element " + _armorName + " not found in the current collection");
		}	
	}

	/// <summary>
	/// Thumbnails are stored as "&lt;name&gt;_Thumbnail"; unlike GetThumbnail, a missing bundle is
	/// logged as an error.
	/// </summary>
	public Texture2D LoadThumbnail(string _name)
	{
		if (assetBundle == null){
			Debug.LogError("[ERROR] You can not load a thumbnail if asset bundle if null");
			return null;
		}
		return assetBundle.LoadAsset(_name + "_Thumbnail") as Texture2D;	
	}
	
	/// <summary>
	/// Writes the equipped names to the save data and saves. Material names are stored without the
	/// "(Instance)" suffix and trimmed, and the default material is stored as null; _bodyMode picks
	/// the body or the armor skin, while the armor name is stored in both modes.
	/// </summary>
	public void SaveCurrentCustomization(bool _bodyMode){
		if (_bodyMode){
			if (CurrentSkin != null && CurrentSkin.name.Replace("(Instance)", string.Empty).Trim() != DEFAULT_MATERIAL){
				Blackboard.Instance.saveData.currentBodySkin = CurrentSkin.name.Replace("(Instance)", string.Empty).Trim();
				// The CHANGE_SKIN mission counter grows by 1 only when a non-default body skin is
				// saved.
				BravoMissionManager.Instance.IncreaseValue("CHANGE_SKIN",1f);
			}else{
				Blackboard.Instance.saveData.currentBodySkin = null;
			}
			
		}else{
			if (CurrentArmorSkin != null && CurrentArmorSkin.name.Replace("(Instance)", string.Empty).Trim() != DEFAULT_MATERIAL){
				Blackboard.Instance.saveData.currentArmorSkin = CurrentArmorSkin.name.Replace("(Instance)", string.Empty).Trim();
			}else{
				Blackboard.Instance.saveData.currentArmorSkin = null; 
			}
			
		}
		
		
		
		if (CurrentArmor != null){
			Blackboard.Instance.saveData.currentArmor = CurrentArmor.name.Replace("(Clone)", string.Empty).Trim();
		}else{
			Blackboard.Instance.saveData.currentArmor = null; 
		}
		
		Blackboard.Instance.SaveGame();
	}
	
	/// <summary>
	/// True when the name matches the current body skin (body mode) or armor skin (otherwise), when
	/// it matches the current armor in either mode, or when it is null; "DefaultSkin" is compared
	/// as DEFAULT_MATERIAL.
	/// </summary>
	public bool IsItemInUse(string _itemName, bool _bodyMode){
		bool inUse = false;
		
		if (_itemName == "DefaultSkin"){
			_itemName = DEFAULT_MATERIAL;
		}
		
		if (_bodyMode){
			// && binds tighter than ||, so a null name is in use whatever CurrentSkin is.
			if(CurrentSkin != null && CurrentSkin.name.Replace("(Instance)", string.Empty).Trim() == _itemName || _itemName == null){
				inUse = true;
			}		
		}else{
			if(CurrentArmorSkin != null && CurrentArmorSkin.name.Replace("(Instance)", string.Empty).Trim() == _itemName || _itemName == null){
				inUse = true;
			}			
		}
		
		if(CurrentArmor != null && CurrentArmor.name.Replace("(Clone)", string.Empty).Trim() == _itemName){
			inUse = true;
		}
		
		return inUse;
	}
	
	/// <summary>
	/// Applies a procedural body skin: CurrentSkin instances it on the robot's renderer, the mode's
	/// shader is set, the cached body diffuse feeds the substance input "Input1", bodyMask selects
	/// both mask enums, and RebuildTextures regenerates the outputs. A procedural body skin clears
	/// any special substance kept for the armor.
	/// </summary>
	public void ChangeBodySkin(ProceduralMaterial _material)
	{
		CurrentSkin = _material;
		specialArmorSubstance = null;
		
		ProceduralMaterial skin = CurrentSkin as ProceduralMaterial;
		
		if (gameMode)
		{			
			skin.shader = gameShader;
		}
		else
		{
			skin.shader = menuShader;
		}
		
		GetRenderer(robotTransform).material = skin;
			
		
		if (bodyDiffuse != null){
			ProceduralMaterial temp = GetRenderer(robotTransform).sharedMaterial as ProceduralMaterial;			
			temp.SetProceduralTexture("Input1", bodyDiffuse);
		}else{
			Debug.Log("bodyDifuse en null");
		}			
		
		(GetRenderer(robotTransform).sharedMaterial as ProceduralMaterial).SetProceduralEnum("SelectMaskMain", bodyMask);
		(GetRenderer(robotTransform).sharedMaterial as ProceduralMaterial).SetProceduralEnum("SelectMaskDetails", bodyMask);
		
		skin.RebuildTextures();		
	}
	
	/// <summary>
	/// Applies a plain material to the body with the cached body textures. Materials whose name
	/// contains "Special" keep their own _MainTex; normal and control maps are always replaced, and
	/// become null when the caches are null.
	/// </summary>
	public void ChangeBodySkin(Material _material, ProceduralMaterial _specialSubstance)
	{
 		CurrentSkin = _material;
		specialArmorSubstance = _specialSubstance;
		
		if (!CurrentSkin.name.Contains("Special")){
			CurrentSkin.SetTexture("_MainTex", bodyDiffuse);
		}
		CurrentSkin.SetTexture("_BumpMap", bodyNormal);
		CurrentSkin.SetTexture("_Control", bodyControl);
		
		if (gameMode)
		{			
			CurrentSkin.shader = gameShader;
		}
		else
		{
			CurrentSkin.shader = menuShader;
		}		
	}
	
	/// <summary>
	/// No-op without an armor. The setter instances the substance on the first part; the shader is
	/// set, textures regenerated, and ApplyMaterialToArmorParts then pushes it and the cached armor
	/// inputs to all parts.
	/// </summary>
	public void ChangeArmorSkin(ProceduralMaterial _material){
		if (CurrentArmor == null){
			return;
		}
		
		CurrentArmorSkin = _material;
		
		ProceduralMaterial skin = CurrentArmorSkin as ProceduralMaterial;
		
		if (gameMode)
		{			
			skin.shader = gameShader;
		}
		else
		{
			skin.shader = menuShader;
		}
		         
        skin.RebuildTextures();
        ApplyMaterialToArmorParts(skin);
	}
	
	/// <summary>
	/// No-op without an armor; after the shader change ApplyMaterialToArmorParts gives each part
	/// CurrentArmorSkin and sets the cached armor textures on it.
	/// </summary>
	public void ChangeArmorSkin(Material _material){
		if (CurrentArmor == null){
			return;
		}
		
		CurrentArmorSkin = _material;
		
		if (gameMode)
		{			
			CurrentArmorSkin.shader = gameShader;
		}
		else
		{
			CurrentArmorSkin.shader = menuShader;
		}	
		
		ApplyMaterialToArmorParts(CurrentArmorSkin);		
	}

	
	/// <summary>
	/// Equips an armor prefab: old parts are destroyed and the new children moved onto matching
	/// robot bones, the body skin is re-applied with the armor's body textures and mask, and the
	/// armor skin is chosen in this order: the special substance kept from a "Special" body
	/// material, then CurrentArmorSkin as a substance if its exact type is ProceduralMaterial, else
	/// as a plain material.
	/// </summary>
	public void ChangeArmor(GameObject _armor, Texture2D _armorDiffuse, Texture2D _armorNormal, Texture2D _armorControl, Texture2D _bodyDiffuse, Texture2D _bodyNormal, Texture2D _bodyControl)
	{
		if (CurrentArmor != null && _armor.name == CurrentArmor.name){
			return;
		}
		
		if (_armor == null){
			return;
		}
		
		CreateAndAttachArmor(_armor);
		// Set before the skin calls, because they return early while CurrentArmor is null and
		// compute the masks from its name.
		CurrentArmor = _armor;
		
		ChangeBodySkin(CurrentSkin, _bodyDiffuse, _bodyNormal, _bodyControl);
		
		if (specialArmorSubstance != null){
			ChangeArmorSkin(specialArmorSubstance, _armorDiffuse, _armorNormal, _armorControl);	
		}else if (CurrentArmorSkin.GetType() == typeof(ProceduralMaterial)){
			ChangeArmorSkin(CurrentArmorSkin as ProceduralMaterial, _armorDiffuse, _armorNormal, _armorControl);
		}else{
			ChangeArmorSkin(CurrentArmorSkin, _armorDiffuse, _armorNormal, _armorControl);
		}
		
	}



	/// <summary>
	/// Same as ChangeArmor without the same-name check and without re-skinning the body, so body
	/// textures and bodyMask keep their previous values.
	/// </summary>
	public void ChangeArmor2(GameObject _armor, Texture2D _armorDiffuse, Texture2D _armorNormal, Texture2D _armorControl, Texture2D _bodyDiffuse, Texture2D _bodyNormal, Texture2D _bodyControl)
	{

	
		if (_armor == null){
			return;
		}
		
		CreateAndAttachArmor(_armor);
		CurrentArmor = _armor;
		
		
		if (specialArmorSubstance != null){
			ChangeArmorSkin(specialArmorSubstance, _armorDiffuse, _armorNormal, _armorControl);	
		}else if (CurrentArmorSkin.GetType() == typeof(ProceduralMaterial)){
			ChangeArmorSkin(CurrentArmorSkin as ProceduralMaterial, _armorDiffuse, _armorNormal, _armorControl);
		}else{
			ChangeArmorSkin(CurrentArmorSkin, _armorDiffuse, _armorNormal, _armorControl);
		}
		
	}
	
	/// <summary>
	/// Caches the armor textures and mask first because ApplyMaterialToArmorParts reads these
	/// fields, then dispatches on the exact runtime type of the material.
	/// </summary>
	private void ChangeArmorSkin(Material _material, Texture2D _diffuse, Texture2D _normal, Texture2D _control)
	{
		if (CurrentArmor == null){
			return;
		}
		
		armorDiffuse = _diffuse;
		armorNormal = _normal;
		armorControl = _control;
		
		armorMask = GetArmorMask(CurrentArmor);
		
		if (_material.GetType() == typeof(ProceduralMaterial)){
			ChangeArmorSkin(_material as ProceduralMaterial);
		}else{
			ChangeArmorSkin(_material);
		}
	}
	
	/// <summary>
	/// Procedural form of the above: caches textures and mask, then calls the public procedural
	/// ChangeArmorSkin.
	/// </summary>
	private void ChangeArmorSkin(ProceduralMaterial _material, Texture2D _diffuse, Texture2D _normal, Texture2D _control)
	{
		if (CurrentArmor == null){
			return;
		}
		
		armorDiffuse = _diffuse;
		armorNormal = _normal;
		armorControl = _control;
		
		armorMask = GetArmorMask(CurrentArmor);
		
		ChangeArmorSkin(_material);
	}
	
	/// <summary>
	/// Caches the body textures and mask, then forwards to the plain-material overload with the
	/// kept special substance, not to the procedural one.
	/// </summary>
	private void ChangeBodySkin(ProceduralMaterial _material, Texture2D _diffuse, Texture2D _normal, Texture2D _control)
	{	
		bodyDiffuse = _diffuse;
		bodyNormal = _normal;
		bodyControl = _control;
		
		bodyMask = GetBodyMask(CurrentArmor);
		
		ChangeBodySkin((Material)_material, specialArmorSubstance);
	}
	
	/// <summary>
	/// Caches the body textures and the mask for CurrentArmor (0 without armor), then picks the
	/// procedural or plain overload by exact runtime type.
	/// </summary>
	private void ChangeBodySkin(Material _material, Texture2D _diffuse, Texture2D _normal, Texture2D _control)
	{	
		bodyDiffuse = _diffuse;
		bodyNormal = _normal;
		bodyControl = _control;
		
		bodyMask = GetBodyMask(CurrentArmor);
		
		if (_material.GetType() == typeof(ProceduralMaterial)){
			ChangeBodySkin(_material as ProceduralMaterial);
		}else{
			ChangeBodySkin(_material, specialArmorSubstance);
		}
	}
	
	/// <summary>
	/// Takes Care of creating and attaching the new armor to the target robot
	/// </summary>
	/// <param name="_newArmor">
	/// A <see cref="GameObject"/>
	/// </param>
	private void CreateAndAttachArmor(GameObject _newArmor)
	{
		Vector3 newLocalSacale = new Vector3(1f,1f,1f);

		//IF there is an any armor equipped destroy it
		if (currentArmorParts != null){
			// Existing parts sit under robot bones, so each is destroyed on its own; Destroy is
			// used in play mode and DestroyImmediate in edit mode, where Destroy is not allowed.
			for (int i = 0; i < currentArmorParts.Length;i++)
			{
				if (currentArmorParts[i] != null){
					if (Application.isPlaying)
					{
						Destroy(currentArmorParts[i]);
					}
					else
					{
						DestroyImmediate(currentArmorParts[i]);
					}
				}			
			}
			currentArmorParts = null;
		}
		
		//Instantiate
		GameObject newInstance = Instantiate(_newArmor, robotTransform.position, robotTransform.rotation) as GameObject;
		
		// Each child of the prefab instance is one armor part.
		int newArmorLength = newInstance.transform.childCount;		
		currentArmorParts = new GameObject[newArmorLength];
		
		while(newArmorLength > 0)
		{			
			
			// Always child 0, because a matched child is reparented to a bone and leaves the
			// instance's child list.
			Transform child = newInstance.transform.GetChild(0);
			// The bone name is the child name minus the prefab name: in prefab "Armor3", child
			// "Armor3Spine" goes to bone "Spine".
			string boneName = child.name.Replace(_newArmor.name, string.Empty);
			Transform bone = RecursivelyFindBone(robotTransform, boneName);
			
			if (bone == null){
				Debug.LogError("Bone: " + boneName + " not found in the " + robotTransform.name + " hierachy" );
			}else{
				// Slots are filled from the end backwards; a part whose bone is missing leaves its
				// slot null.
				currentArmorParts[newArmorLength - 1] = child.gameObject;
				child.parent = bone;
				child.transform.localPosition = Vector3.zero;
				child.transform.localRotation = Quaternion.identity;	
				child.transform.localScale = newLocalSacale;
			}		
			newArmorLength--;
		}
		
		// The temporary root, with any children still under it, is destroyed after the parts are
		// moved.
		if (Application.isPlaying)
		{
			Destroy(newInstance.gameObject);
		}
		else
		{
			DestroyImmediate(newInstance.gameObject);
		}
	}
	
	/// <summary>
	/// The mask is an integer value used to specific which bone to compoare with in the substances. value goes from 1 to 20
	/// </summary>
	/// <param name="_armor">
	/// A <see cref="GameObject"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	private int GetArmorMask(GameObject _armor)
	{
		string armorName = string.Empty;
		if (_armor != null){
			armorName = _armor.name;
		}else{
			return 0;
		}
		// The armor name must be "Armor" followed by an integer, or int.Parse throws; "Armor3"
		// gives index 3 and mask 3 * 2 - 1 = 5.
		int armorPartIndex = int.Parse(armorName.Replace("Armor", string.Empty));
		return (armorPartIndex * 2) - 1;
	}
	
	private int GetBodyMask(GameObject _armor)
	{
		string armorName = string.Empty;
		if (_armor != null){
			armorName = _armor.name;
		}else{
			return 0;
		}
		// The body mask is the even partner of the armor mask: "Armor3" gives 6.
		int armorPartIndex = int.Parse(armorName.Replace("Armor", string.Empty));
		return (armorPartIndex * 2) ;
	}
	
	private void ApplyMaterialToArmorParts(Material _material)
	{	
		// Each part gets CurrentArmorSkin through Renderer.material, which gives it its own
		// instance; a null parts array is treated as empty.
		foreach(GameObject part in currentArmorParts ?? new GameObject[0])
		{
			if (part != null){						
				part.transform.GetComponent<Renderer>().material = CurrentArmorSkin;
			}
		}
		
		//current texture
		CurrentArmorSkin.SetTexture("_MainTex", armorDiffuse);
		CurrentArmorSkin.SetTexture("_BumpMap", armorNormal);
		CurrentArmorSkin.SetTexture("_Control", armorControl);
	}
	
	/// <summary>
	/// Shares one substance across all parts through sharedMaterial, without per-part copies, then
	/// sets its colour adjustments and inputs.
	/// </summary>
	private void ApplyMaterialToArmorParts(ProceduralMaterial _material)
	{		
		foreach(GameObject part in currentArmorParts)
		{
			if (part != null){										
				part.transform.GetComponent<MeshRenderer>().sharedMaterial = _material;
				Debug.Log ("Armor Part: ========>>>" + part.name);
			}
		}
		{
			// The catalog entry is found by the material name with "(Instance)" removed; values of
			// -1 leave the substance's own setting.
			ElementDefinition definition = GetElementFromCollection(_material.name.Replace("(Instance)", string.Empty));
			if (definition != null){
				if (definition.changeTextureColor != -1){
					_material.SetProceduralFloat("ChangeTextureColor", definition.changeTextureColor);
				}
				
				if (definition.changeTextureLuminosity != -1){
					_material.SetProceduralFloat("ChangeTextureLuminosity", definition.changeTextureLuminosity);
				}
				
				if (definition.changeTextureSaturation != -1){
					_material.SetProceduralFloat("ChangeTextureSaturation", definition.changeTextureSaturation);
				}				
			}
			
			_material.SetTexture("_BumpMap", armorNormal);
	        _material.SetTexture("_Control", armorControl);
	        
			// Input1 takes the armor diffuse and both mask enums take armorMask, e.g. 5 for
			// "Armor3".
			_material.SetProceduralTexture("Input1", armorDiffuse);
			_material.SetProceduralEnum("SelectMaskMain", armorMask);
			_material.SetProceduralEnum("SelectMaskDetails", armorMask);		
		}	
	}
	

		
	/// <summary>
	/// Destroys the attached parts and moves a fresh copy of the current armor prefab onto
	/// robotTransform's bones; the armor skin is not applied here.
	/// </summary>
	private void RecycleArmor()
	{
		if (CurrentArmor != null){
			CreateAndAttachArmor(CurrentArmor);		
		}
	}
	
	/// <summary>
	/// Re-applies the current body skin after a mode or robot change: sets the mode's shader, in
	/// game mode copies _RimSize and _RimColor from the game default, and unless the name contains
	/// "Complete" copies the four matcap textures from the mode's default material before assigning
	/// it to the robot renderer.
	/// </summary>
	private void RecycleSkin()
	{
		if (CurrentSkin != null){
			
			Material defaultMaterial = null;

			if (gameMode)
			{		
				defaultMaterial = Resources.Load(DEFAULT_MATERIAL_GAME) as Material;
				CurrentSkin.shader = gameShader;
				CurrentSkin.SetFloat("_RimSize", defaultMaterial.GetFloat("_RimSize"));
				CurrentSkin.SetColor("_RimColor", defaultMaterial.GetColor("_RimColor"));
			}
			else
			{
				defaultMaterial = Resources.Load(DEFAULT_MATERIAL) as Material;
				CurrentSkin.shader = menuShader;

	
			}
		
			if (!CurrentSkin.name.Contains("Complete")){
				CurrentSkin.SetTexture("_MatCapR", defaultMaterial.GetTexture("_MatCapR"));
				CurrentSkin.SetTexture("_MatCapG", defaultMaterial.GetTexture("_MatCapG"));
				CurrentSkin.SetTexture("_MatCapB", defaultMaterial.GetTexture("_MatCapB"));
				CurrentSkin.SetTexture("_MatCapA", defaultMaterial.GetTexture("_MatCapA"));
			}
			GetRenderer(robotTransform).sharedMaterial = CurrentSkin;			
		}
	}
	
	/// <summary>
	/// Armor counterpart of RecycleSkin; it first re-applies CurrentArmorSkin to the parts, and its
	/// "Complete" test reads the body skin's name, not the armor skin's.
	/// </summary>
	private void RecycleArmorSkin(){
			
		if (CurrentArmorSkin != null && CurrentArmor != null){
			ApplyMaterialToArmorParts(CurrentArmorSkin);
			Material defaultMaterial = null;
			if (gameMode)
			{		
				defaultMaterial = Resources.Load(DEFAULT_MATERIAL_GAME) as Material;
				CurrentArmorSkin.shader = gameShader;
				CurrentArmorSkin.SetFloat("_RimSize", defaultMaterial.GetFloat("_RimSize"));
				CurrentArmorSkin.SetColor("_RimColor", defaultMaterial.GetColor("_RimColor"));
			}
			else
			{
				defaultMaterial = Resources.Load(DEFAULT_MATERIAL) as Material;
				CurrentArmorSkin.shader = menuShader;
			}
			if (!CurrentSkin.name.Contains("Complete")){
				CurrentArmorSkin.SetTexture("_MatCapR", defaultMaterial.GetTexture("_MatCapR"));
				CurrentArmorSkin.SetTexture("_MatCapG", defaultMaterial.GetTexture("_MatCapG"));
				CurrentArmorSkin.SetTexture("_MatCapB", defaultMaterial.GetTexture("_MatCapB"));
				CurrentArmorSkin.SetTexture("_MatCapA", defaultMaterial.GetTexture("_MatCapA"));
			}	
		}		
	}

	/// <summary>
	/// Only swaps CurrentSkin to the default material through its setter; no shader or textures are
	/// set.
	/// </summary>
	public void ResetBodyArmorSkin()
	{
		Material defaultMaterial = Resources.Load(DEFAULT_MATERIAL) as Material;
		CurrentSkin =defaultMaterial;
	}
	
	/// <summary>
	/// Applies the default material to the body through ChangeBodySkin with the cached body
	/// textures and no special substance.
	/// </summary>
	public void ResetBodySkin()
	{		
		Material defaultMaterial = Resources.Load(DEFAULT_MATERIAL) as Material;
		ChangeBodySkin(defaultMaterial, null);
		Debug.Log("End of FirstTimeInitialization");
	}
	
	/// <summary>
	/// Sets the default material as armor skin and gives it to every part with the cached armor
	/// textures.
	/// </summary>
	public void ResetArmorSkin()
	{
		Material defaultMaterial = Resources.Load(DEFAULT_MATERIAL) as Material;
		
		CurrentArmorSkin = defaultMaterial;
		
		ApplyMaterialToArmorParts(CurrentArmorSkin);
	}
	
	/// <summary>
	/// Unequips the armor: body caches go back to defaults (normal and control from the default
	/// material, SD diffuse), bodyMask to 0, the body skin is re-applied, armor caches and skin are
	/// cleared, and the parts are destroyed and the array set to null.
	/// </summary>
	public void RemoveArmor()
	{
		CurrentArmor = null;
		
		Material defaultMaterial = Resources.Load(DEFAULT_MATERIAL) as Material;
		
		bodyControl = defaultMaterial.GetTexture("_Control") as Texture2D;

		Texture2D diffuse = null;
		
		if (IsHD()){
			diffuse = Resources.Load(DEFAULT_DIFFUSE_HD) as Texture2D;
		}else{
			diffuse = Resources.Load(DEFAULT_DIFFUSE_SD) as Texture2D;
		}
		bodyDiffuse = diffuse;
		
		
		
		bodyNormal = defaultMaterial.GetTexture("_BumpMap") as Texture2D;
		
		// 0 is what GetBodyMask returns without armor.
		bodyMask = 0;
		
		if (CurrentSkin.GetType() == typeof(ProceduralMaterial)){
			ChangeBodySkin(CurrentSkin as ProceduralMaterial);
		}else{
			ChangeBodySkin(CurrentSkin, specialArmorSubstance);
		}
		
		armorDiffuse = null;
		
		armorNormal = null;
		
		armorControl = null;
		
		//we need to set the material of the parts to null
		CurrentArmorSkin = null;
		
		if (currentArmorParts != null){
			for (int i = 0; i < currentArmorParts.Length;i++)
			{
				if (currentArmorParts[i] != null){
					if (Application.isPlaying)
					{
						Destroy(currentArmorParts[i]);
					}
					else
					{
						DestroyImmediate(currentArmorParts[i]);
					}
				}			
			}
			currentArmorParts = null;
		}		
	}
	
	/// <summary>
	/// True while either current skin is a ProceduralMaterial still generating textures; plain
	/// materials count as idle.
	/// </summary>
	public bool IsGeneratingATexture()
	{
		bool isHere = false;
		
		if (CurrentSkin != null)
		{
			ProceduralMaterial temp = CurrentSkin as ProceduralMaterial;
			if (temp != null)
			{
				isHere |= temp.isProcessing;
			}
		}
		
		if (CurrentArmorSkin != null)
		{
			ProceduralMaterial temp = CurrentArmorSkin as ProceduralMaterial;
			if (temp != null)
			{
				isHere |= temp.isProcessing;
			}
		}
		
		return isHere;
	}
	
	/// <summary>
	/// Unloads the normal, control and procedural "Input" textures of an outgoing substance; plain
	/// materials keep theirs.
	/// </summary>
	private void PreCleanSkin(Material _skin){
		
		if (_skin.GetType() == typeof(ProceduralMaterial)){	
			Resources.UnloadAsset(_skin.GetTexture("_Control"));
			Resources.UnloadAsset(_skin.GetTexture("_BumpMap"));
			Resources.UnloadAsset((_skin as ProceduralMaterial).GetProceduralTexture("Input"));
		}		
	}
	
	/// <summary>
	/// Same unloading for the incoming skin, run only when the name changed; _Control is skipped
	/// when the shader lacks that property.
	/// </summary>
	private void PostCleanSkin(Material _skin){
		if (_skin.GetType() == typeof(ProceduralMaterial)){ 
			Resources.UnloadAsset((_skin as ProceduralMaterial).GetProceduralTexture("Input"));
			if (_skin.HasProperty("_Control")){
				Resources.UnloadAsset(_skin.GetTexture("_Control"));
			}
			Resources.UnloadAsset(_skin.GetTexture("_BumpMap"));
		}	
		_skin = null;
	}
	
	/// <summary>
	/// Starts DownloadAndCache unless one is running; the url and version of an ignored call are
	/// dropped.
	/// </summary>
	public void DownloadAssetBundle(string _url, int _version)
	{
		if(!isDownloading)
		{
			Debug.Log(" *************** Downloading asset bundle from: " + _url + " Version: " + _version + " ********************* ");
			
			isDownloading = true;
			
			StartCoroutine (DownloadAndCache(_url, _version));			
		}
	}
	
	/// <summary>
	/// Reports progress every 0.1 seconds, then either raises BundleDownloadError or stores the
	/// bundle, replaces collection with the JSON from its "MainAsset" text asset and raises
	/// BundleDownloadedEvent.
	/// </summary>
	private IEnumerator DownloadAndCache(string _url, int _version){
	    // Wait for the Caching system to be ready
	    while (!Caching.ready)
	        yield return null;	    
	    // Load the AssetBundle from the url and cache it for later use
	    // If the bundle has already been cached, it will be loaded from the cache instead
	    using(WWW www = WWW.LoadFromCacheOrDownload (_url, _version)){
	        // Wait for download to complete
        
            	while(!www.isDone)
	        	{
            		
            		if (BundleDownloadedStatusChange != null){
						BundleDownloadedStatusChange(www.progress);
					}
					
            		Debug.Log ("Downloading bundle: " + (www.progress * 100) + "%");
	            	yield return new WaitForSeconds(0.1f);
	        	}
	        	
	        // Cleared before the result is checked, so a new download can start even after an
	        // error.
	        isDownloading = false;
	        
	        if (www.error != null)
	        {
	            Debug.LogError("WWW download had an error:" + www.error);
	            Debug.LogError("URL: " + _url + " Version: " + _version);
	            if (BundleDownloadError != null){	            	
	            	BundleDownloadError();
	            }
	        }
	        else
	        {	        	
	            AssetBundle bundle = www.assetBundle;
	            assetBundle = bundle;
	            
	            
	            // A bundle without MainAsset is unloaded with false, which keeps objects already
	            // loaded from it, and no event is raised.
	            if (assetBundle.Contains("MainAsset"))
				{				
					TextAsset collectionAsset = assetBundle.LoadAsset("MainAsset") as TextAsset;
					
					collection = GetCollectionFromJson(collectionAsset.text);
					
					if (BundleDownloadedEvent != null){
						BundleDownloadedEvent(bundle);
					}	
				}
				else
				{
					Debug.LogError("[ERROR] Asset bundle must contais an asset of type TextAsset called MainAsset");	
					bundle.Unload(false);
				}	        	
	        }
        	www.Dispose();	        
	    }   
	    
	   
	}	
	
	public AssetBundle GetAssetBundle(){
		return assetBundle;
	}
	
	/// <summary>
	/// Same as LoadThumbnail but returns null without logging when no bundle is loaded.
	/// </summary>
	public Texture2D GetThumbnail(string _elementName){
		if (assetBundle == null){
			return null;
		}
		return assetBundle.LoadAsset(_elementName + "_Thumbnail") as Texture2D;		
	}
	
	public void FreeResources(){
	}
	
	/// <summary>
	/// Returns the first SkinnedMeshRenderer on the transform or its descendants; logs and returns
	/// null when there is none.
	/// </summary>
	public SkinnedMeshRenderer GetRenderer(Transform _transform)
	{
		SkinnedMeshRenderer renderer = _transform.GetComponentInChildren<SkinnedMeshRenderer>();
		if (renderer == null){
			Debug.LogError("[ERROR] No renderer found as child in: " + _transform.name);
		}
		return renderer;
	}	
	
	/// <summary>
	/// Depth-first search that checks a node before its children, in child order; returns the first
	/// transform whose name equals _boneName exactly, or null.
	/// </summary>
	public Transform RecursivelyFindBone(Transform _parent, string _boneName){
		Transform returnValue = null;
		if (_parent.name == _boneName){
			returnValue = _parent;
		}else{
			for (int i = 0; i < _parent.childCount;i++)
			{
				Transform currentChild = _parent.GetChild(i);
				returnValue = RecursivelyFindBone(currentChild, _boneName);
				if (returnValue != null){
					break;
				}
			}
		}
		return returnValue;
	}

	/// <summary>
	/// Always false, so the SD default diffuse is used wherever IsHD is checked.
	/// </summary>
	private bool IsHD(){
		return false;
	}
}
