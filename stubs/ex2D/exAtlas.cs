// Stand-in for the ex2D toolkit's atlas asset: the list of its named elements and the lookup of an
// element's index by name. No texture is packed; an element keeps only its name and its size.
using System;
using UnityEngine;

public class exAtlas : ScriptableObject
{
    [Serializable]
    public class Element
    {
        public string name;
        public float width;     // the element's size in pixels; 0 where no art gives it one
        public float height;
    }

    public Element[] elements = new Element[0];

    /// <summary>The index of the first element with that name, or -1 when the atlas has none.</summary>
    public int GetIndexByName(string name)
    {
        if (elements == null) return -1;
        for (int i = 0; i < elements.Length; i++)
            if (elements[i] != null && elements[i].name == name) return i;
        return -1;
    }

    internal Element ElementAt(int index)
    {
        return elements != null && index >= 0 && index < elements.Length ? elements[index] : null;
    }
}
