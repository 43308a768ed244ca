/*
 * Declares an empty class with only a parameterless constructor and no behavior.
 */
using UnityEngine;

public class ExportAssetBundles {

    public ExportAssetBundles()
	{

    }
}
