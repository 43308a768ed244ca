/*
 * Singleton that holds an Everyplay enable flag. Awake registers the newest instance and, when
 * auto-disable is set, forces the flag off.
 */
using UnityEngine;


public class BravoEveryplayManager : MonoBehaviour
{
	public bool enableEveryplay = false;
	private static BravoEveryplayManager instance;
	public bool autoDisableEveryplayPerDevice = true;

	public static BravoEveryplayManager Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{	
		instance = this;
		if (this.autoDisableEveryplayPerDevice) {
			CheckDevice();
		}
	}
	
	private void CheckDevice()
	{
		enableEveryplay = false;
	}
}
