/*
 * ScriptableObject containers for saved poses. A base holds several StorePositions, and each holds
 * one StorePoint rotation per control.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class StorePositionBase : ScriptableObject
{
    public List<StorePositions> storePositions = new List<StorePositions>();
}

[System.Serializable]
public class StorePositions : ScriptableObject
{
    public List<StorePoint> cc_Controls = new List<StorePoint>();
}


public static class StoreUtils
{
    public static void LoadStorePos(StorePositions curStorePos, List<CC_Control> _ccControls)
    {
        // Entry i goes to control i, so curStorePos needs at least as many entries as _ccControls.
        // Extra entries are ignored.
        for (int i = 0; i < _ccControls.Count; i++)
        {
            _ccControls[i].transform.localRotation = curStorePos.cc_Controls[i].localRotation;
        }
    }
}
