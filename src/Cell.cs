using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Cell  
{
	#region Fields

	/// <summary>
	/// The name of the cell. Just for identification purpose.
	/// </summary>
	public string name;
    /// <summary>
    /// true if it can be used, false if it will be disabled
    /// </summary>
    public	bool disabled;
	/// <summary>
	/// the obstacle that is in this cell
	/// </summary>
	public GameObject obstacle;
	/// <summary>
	/// The index of the cell is intented to cache the position of this cell in the column
	/// </summary>
	public int cellIndex;
	/// <summary>
	/// The vector values. Use to store cell data
	/// </summary>
	public CellVector3Values[] vectorValues = new CellVector3Values[6];
	/// <summary>
	/// The float values. Use to store cell data
	/// </summary>
	public CellFloatValues[] floatValues= new CellFloatValues[6];

	#endregion

	#region  Nested Classes

	[System.Serializable]
	public class CellVector3Values
	{
        public string name; 
		public Vector3 fieldValue; 
	}

	[System.Serializable]
	public class CellFloatValues
	{
        public string name;
        public float fieldValue;
	}

	#endregion

	#region Constructors

	public Cell(string _name)
	{
		name = _name;
	}
	
	#endregion

	#region API

	public Vector3 GetPosition(Module _module, Column _column)
	{
		Vector3 columnPosition = _column.GetPosition(_module);
		Vector3 posOffset = _module.transform.right * (-1) * (ModulesManager.Instance.tracksWidth * cellIndex);
		Vector3 position = columnPosition + posOffset;
		return position;
	}

	/// <summary>
	/// Retrieves the vector3 value.
	/// </summary>
	/// <returns>The vector value.</returns>
	/// <param name="_fieldName">Name of the field.</param>
    public Vector3 GetVectorValue(string _fieldName)
    {
		Vector3 result = Vector3.zero;
		CellVector3Values field = SearchField(_fieldName);
        
        if(field != null)
        { 
			result = field.fieldValue;
		}

        return result;
    }

	/// <summary>
	/// Sets the vector3 value.
	/// </summary>
	/// <param name="_fieldName">Name of the field.</param>
	/// <param name="_newValue">New value.</param>
	public void SetVectorValue(string _fieldName, Vector3 _newValue)
	{
		//we check if the field already exists
		CellVector3Values field = SearchField(_fieldName);
		
		//if exists just update it
		if(field != null && _newValue != Vector3.zero)
		{
			field.fieldValue = _newValue;
		}
		//else not exists, then it initialize
		else if(field == null && _newValue != Vector3.zero)
		{
			bool added = false;
			
			//search for an empty slot
			for(int i = 0 ; i < vectorValues.Length ; i++)
			{
				if(vectorValues[i] == null || string.IsNullOrEmpty(vectorValues[i].name))
				{
					vectorValues[i] = new CellVector3Values();
					vectorValues[i].name = _fieldName;
					vectorValues[i].fieldValue = _newValue;
					added = true;
					break;
				}
			}
			
			if(!added)
			{
				Debug.LogError("No enough space for this array, increase array size for: " + obstacle.name + " in "
				               + _fieldName  + " in " + name);
			}
		}
		else if(field != null && _newValue == Vector3.zero)
		{
			//search for the vector value
			for(int i = 0 ; i < vectorValues.Length ; i++)
			{	
				if(vectorValues[i] != null && vectorValues[i].name == _fieldName){
					vectorValues[i] = null;
					break;
				}
			}
		}

	}

	//i recover the field if it already exists
	private CellVector3Values SearchField(string _fieldName)
	{
		CellVector3Values result = null;
		foreach(CellVector3Values val in vectorValues)
		{
			if(val != null && val.name == _fieldName)
			{
				result = val;
			}
		}

		return result;
	}

	/// <summary>
	/// Retrieves the float value.
	/// </summary>
	/// <returns>The float value.</returns>
	/// <param name="_fieldName">Name of the field.</param>
	public float GetFloatValue(string _fieldName)
	{

		float result = 0;
		CellFloatValues field = SearchFloatField(_fieldName);
		
		if(field != null)
		{ 
			result = field.fieldValue;
		}
		
		return result;
	}
	
	/// <summary>
	/// Sets the float value.
	/// </summary>
	/// <param name="_fieldName">Name of the field.</param>
	/// <param name="_newValue">New value.</param>
	public void SetFloatValue(string _fieldName, float _newValue)
	{

        //we check if the field already exists
        CellFloatValues field = SearchFloatField(_fieldName);
        

		//if exists just update it
		if (field != null && _newValue != 0)
		{
            field.fieldValue = _newValue;
		}
		//else not exists, then it initialize
		else if (field == null && _newValue != 0)
		{
			bool added = false;

            if (floatValues.Length == 0)
            {
                floatValues = new CellFloatValues[6];
            }

			//search for an empty slot
			for (int i = 0; i < floatValues.Length; i++)
			{
				if (floatValues[i] == null || string.IsNullOrEmpty(floatValues[i].name))
				{
					floatValues[i] = new CellFloatValues();
					floatValues[i].name = _fieldName;
					floatValues[i].fieldValue = _newValue;
					added = true;
					break;
				}
			}

			if (!added)
			{
				Debug.LogError("No enough space for this array, increase array size: " + _fieldName 
                    + " in: " + name + " for obstacle: " + obstacle.name);
			}
		}
		else if (field != null && _newValue == 0)
		{
			//search for the float value
			for(int i = 0 ; i < floatValues.Length ; i++)
            {	
                if (floatValues[i] != null && floatValues[i].name == _fieldName)
                {
                    floatValues[i] = null;
					break; 
				}
			}
		}
		
	}
	
	//i recover the field if it already exists
	private CellFloatValues SearchFloatField(string _fieldName)
	{
        
        CellFloatValues result = null;

        if (floatValues == null) { return null; }

		foreach (CellFloatValues val in floatValues)
		{
            if (val != null && val.name == _fieldName)
			{
				result = val;
			}
		}
		
		return result;
	}


    /// <summary>
    /// Copy all the parameters of the passed cell into this cell.
    /// </summary>
    /// <param name="_sourceCell"></param>
    public void Copy(Cell _sourceCell)
    {
        name = _sourceCell.name;
        disabled = _sourceCell.disabled;
        obstacle = _sourceCell.obstacle;

        // Each value is copied too, so that updating one cell leaves the other as it was
        if (_sourceCell.vectorValues != null)
        {
            _sourceCell.vectorValues.CopyTo(vectorValues, 0);
            for (int i = 0; i < _sourceCell.vectorValues.Length; i++)
            {
                if (vectorValues[i] != null)
                    vectorValues[i] = new CellVector3Values { name = vectorValues[i].name, fieldValue = vectorValues[i].fieldValue };
            }
        }

        if (_sourceCell.floatValues != null)
        {
            _sourceCell.floatValues.CopyTo(floatValues, 0);
            for (int i = 0; i < _sourceCell.floatValues.Length; i++)
            {
                if (floatValues[i] != null)
                    floatValues[i] = new CellFloatValues { name = floatValues[i].name, fieldValue = floatValues[i].fieldValue };
            }
        }

        cellIndex = _sourceCell.cellIndex;
    }


    /// <summary>
    /// clear all float and vector values
    /// </summary>
    public void ResetValues()
    {
        vectorValues = new CellVector3Values[6];
        floatValues = new CellFloatValues[6];
    }


	#endregion

}
