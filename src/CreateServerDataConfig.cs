/*
 * Component that holds a source URL string and a ServerDataSave instance created at construction.
 */
using UnityEngine;

public class CreateServerDataConfig : MonoBehaviour
{
	public string loadDataFromURL;
	public ServerDataSave dataSave = new ServerDataSave();
}
