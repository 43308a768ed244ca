/*
 * Provides an on-screen test panel for loading skins through SkinsManager. Awake caches the
 * player's diffuse, normal and control textures from its shared material. Start subscribes to the
 * download-finished and progress events and initializes SkinsManager on the renderer's parent. The
 * first Next press starts the bundle download. When the bundle arrives, BundlwDownloaded fills
 * elementsDefinition, which Next and Previous then step through, passing the body-mode toggle
 * along. Other buttons load fixed armors or material skins and reset or remove skins, and the
 * labels show the shader name, the progress text and the main texture.
 */
using UnityEngine;
using System.Collections.Generic;
public class AssetBundleTester : MonoBehaviour
{
	public Renderer playerRenderer;

	public ProceduralMaterial[] materials;
	public SkinsManager.ElementDefinition[] elementsDefinition;

	public Texture2D normal;
	public Texture2D diffuse;
	public Texture2D control;
	public int mask;

	public Shader shader;

	private int index = 0;
	private Texture2D texture;
	private Material currentMaterial;

	string percent = "0";

	bool bodyMode = true;

	void Start ()
	{
		// Subscriptions come before Initialize, so the handlers are in place before any download
		// starts.
		SkinsManager.Instance.BundleDownloadedEvent += BundlwDownloaded;
		SkinsManager.Instance.BundleDownloadedStatusChange += ProgressHandler;

		SkinsManager.Instance.Initialize (playerRenderer.transform.parent, false);
	}

	void Awake ()
	{
		diffuse = playerRenderer.sharedMaterial.GetTexture ("_MainTex") as Texture2D;
		normal = playerRenderer.sharedMaterial.GetTexture ("_BumpMap") as Texture2D;
		control = playerRenderer.sharedMaterial.GetTexture ("_Control") as Texture2D;

	}

	/// <summary>
	/// Gathers MATERIAL elements first, then SUBSTANCE ones, into the list that the Next and
	/// Previous buttons step through. It then unsubscribes, so only the first download fills the
	/// list.
	/// </summary>
	private void BundlwDownloaded (AssetBundle _bundle)
	{
		percent = "Downloaded";

		List<SkinsManager.ElementDefinition> list = new List<SkinsManager.ElementDefinition> ();
		SkinsManager.ElementDefinition[] elements = SkinsManager.Instance.GetElementsFromCollection (SkinsManager.ElementType.MATERIAL);
		list.AddRange (elements);
		elements = SkinsManager.Instance.GetElementsFromCollection (SkinsManager.ElementType.SUBSTANCE);
		list.AddRange (elements);
		elementsDefinition = list.ToArray ();
		
		SkinsManager.Instance.BundleDownloadedEvent -= BundlwDownloaded;
		
	}

	void ProgressHandler (float _progress)
	{
		percent = _progress.ToString ();
	}

	void OnGUI ()
	{
		GUILayout.BeginHorizontal ();
		// While no bundle is loaded, this button only requests the download. After that, it loads
		// the skin at index and then advances, wrapping at the end. For example, with three
		// elements and index 2, it loads element 2 and resets index to 0.
		if (GUILayout.Button ("Next: " + index)) {
			if (SkinsManager.Instance.GetAssetBundle () == null) {
				SkinsManager.Instance.DownloadAssetBundle (Blackboard.Instance.GetAssetBundleCompleteUrl (), Blackboard.Instance.bundleVersionNumber);
			} else {
				SkinsManager.Instance.LoadSkin (elementsDefinition [index].name, bodyMode);
			
				index++;
				if (index >= elementsDefinition.Length) {
					index = 0;
				}
			}
		}

		// Steps back first and then loads, so with index 3 it loads element 2. At index 0 the
		// press does nothing.
		if (GUILayout.Button ("Previous: " + (index - 1))) {
			if (index > 0) {
				index--;
				SkinsManager.Instance.LoadSkin (elementsDefinition [index].name, bodyMode);
			}
		}

		GUILayout.EndHorizontal ();

		// The length checks keep the fixed indices 0 and 5 inside the array.
		if (materials.Length > 0 && GUILayout.Button (materials [0].name)) {
			SkinsManager.Instance.LoadSkin (materials [0].name, true);
		}
		if (materials.Length > 5 && GUILayout.Button (materials [5].name)) {
			SkinsManager.Instance.LoadSkin (materials [5].name, true);	
		}

		if (elementsDefinition.Length > 0) {
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button ("Armor1")) {
				SkinsManager.Instance.LoadArmor ("Armor1");
			}
			if (GUILayout.Button ("Armor2")) {
				SkinsManager.Instance.LoadArmor ("Armor2");
			}
			if (GUILayout.Button ("Armor3")) {
				SkinsManager.Instance.LoadArmor ("Armor3");
			}
			
			if (GUILayout.Button ("Armor4")) {
				SkinsManager.Instance.LoadArmor ("Armor4");
			}
			
			if (GUILayout.Button ("Armor5")) {
				SkinsManager.Instance.LoadArmor ("Armor5");
			}

			bodyMode = GUILayout.Toggle (bodyMode, "BodyMode");
			GUILayout.EndHorizontal ();
		}
		
		if (GUILayout.Button ("Reset Armor Skin")) {
			SkinsManager.Instance.ResetArmorSkin ();
		}

		if (GUILayout.Button ("Reset Body Skin")) {
			SkinsManager.Instance.ResetBodySkin ();
		}
		
		if (GUILayout.Button ("Remove armor")) {
			SkinsManager.Instance.RemoveArmor ();
		}

		GUILayout.Label (SkinsManager.Instance.GetRenderer (SkinsManager.Instance.robotTransform).sharedMaterial.shader.name);

		GUILayout.Space (30);

		GUILayout.Label (percent);
		
		if (playerRenderer.sharedMaterial != null) {
			GUILayout.Label (playerRenderer.sharedMaterial.mainTexture);
		}
	}

	private void SetCurrentMaterial (Material _newMaterial)
	{
		Renderer rend = playerRenderer;
		rend.sharedMaterial = _newMaterial;
		currentMaterial = rend.material;
	}
}
