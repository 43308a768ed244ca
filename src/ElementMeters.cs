/*
 * ScriptableObject holding a value and a meters-per-level figure, which Init sets together.
 */
using UnityEngine;
using System;
using BitStrap;

[Serializable]
public class ElementMeters : ScriptableObject
{	
		#region Variables Inspector
		public float value;
		public float metersForLevel;
		#endregion
	
		public void Init (float _value, float _meters)
		{
				value = _value;
				metersForLevel = _meters;
		}
}
