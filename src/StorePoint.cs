/*
 * Asset holding one stored rotation, applied by list index in StoreUtils.LoadStorePos.
 */
using UnityEngine;

public class StorePoint : ScriptableObject
{

	public Quaternion localRotation;
}
