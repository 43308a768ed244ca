/*
 * Asset type serializing one string field and one integer field.
 */
using UnityEngine;

public class ScriptableTest : ScriptableObject
{
    public string prueba;
    public int pepe;
}
