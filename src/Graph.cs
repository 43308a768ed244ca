/*
 * ScriptableObject describing a named level graph as a list of ElementMeters, with a level count
 * and a meters cap. InitGraph sets the level count and starts levels as a new empty list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BitStrap;

[Serializable]
public class Graph : ScriptableObject  
{
		#region Variables Inspector
		public string graphName;
		public int maxLevels;	
		public List< ElementMeters > levels;
		public int maxMeters = 200000;
		#endregion

		public virtual void InitGraph(int _maxLevels, Graph curGraph )
		{
				
				maxLevels = _maxLevels;
		
				// Replacing the list discards any ElementMeters assigned before this call.
				levels = new List< ElementMeters >();
				if(levels.Count>0){
						for(int i=0; i<levels.Count ; i++){
								levels[i].value = maxMeters-(levels.Count-i); 
						}
			
				}
		}
}
