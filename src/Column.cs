using UnityEngine;

/// <summary>
/// A column is an array of cell, it stores the positions where a cell in this column can be placed in a module
/// </summary>
[System.Serializable]
public class Column 
{
	#region Fields

	#region inEditor

	public string			name;
	public Cell[]			cells;
	public float			columnAxisOffset; 
	/// <summary>
	/// the direction of this column to build its position from the module where it is attached
	/// </summary>
	public Vector3 			columnsDirection; 
	public Vector3			localOffset;

	#endregion

	#region Non-Editor

	[HideInInspector]
	public	Preset 	preset;
	
	#endregion

	#endregion

	#region Constructors

	public Column(int _rows, Vector3  _columnsDirection, string _name)
	{
		cells = new Cell[_rows];
		name = _name;
		columnsDirection = _columnsDirection;

		for(int i= _rows-1 ; i >= 0 ; i--)
		{
			cells[_rows-1 - i] = new Cell((i+1).ToString());
		}
	}


	#endregion


	#region API

	public void SetPreset(Preset _preset)
	{
		preset = _preset;
	}


	/// <summary>
	/// Builds the position of this column along the atached module.
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="_module">the module to where this column is attached.</param>
	public Vector3 GetPosition(Module _module)
	{	


		//store the position of the module
		Vector3 modulePosition = _module.transform.position;

		//we store the offset from the modules beggining
		Vector3 colDirection = GetColumnWorldDirection(_module) * columnAxisOffset;

		//store the local offset
		Vector3 locOffset = _module.transform.TransformDirection(localOffset);

		//we store the final position
		Vector3 position = modulePosition + colDirection + locOffset;

		return position;
	}

	public Vector3 GetColumnWorldDirection(Module _module)
	{
		return _module.transform.TransformDirection(columnsDirection);
	}

	/// <summary>
	/// Sets the position of this column. Cells positions are updated.
	/// </summary>
	/// <param name="_module">the module to where this column is attached.</param>
	/// <param name="_globalPosition">the value of the axis for this column.</param>
	public void SetPosition(Module _module, Vector3 _globalPosition)
	{
		int colIndex = preset.GetColumnIndex(this);
		bool result = false;

		Vector3 mod =  Vector3.Scale(GetColumnWorldDirection(_module),_globalPosition);
		Vector3 dist = mod - Vector3.Scale(GetColumnWorldDirection(_module), _module.transform.position);

		if(colIndex >= preset.columns.Count - 1)
		{
			if(dist.magnitude > _module.length){
				result = true;
				columnAxisOffset = _module.length;
			}
		}

		if( colIndex <= 0)
		{
			if(dist.magnitude <= 0){
				Debug.Log("A");
				result = true;
				columnAxisOffset = 0;
			}
		}

		if(!result)
		{
			columnAxisOffset =  dist.magnitude;
		}


		CheckBoundaries(_module);
	}
	

	/// <summary>
	/// Check if the cells are out of the module boundaries. If its tru then set cell.disabled flag to true.
	/// </summary>
	/// <param name="_module">The module.</param>
	public void CheckBoundaries(Module _module)
	{
		foreach(Cell cel in cells)
		{
			cel.disabled = ! _module.IsValidBoundaries(cel.GetPosition(_module, this));
		}
	}


    /// <summary>
    /// Copy all the parameters of the passed column into this column.
    /// </summary>
    /// <param name="_sourceColumn"></param>
    public void Copy(Column _sourceColumn)
    { 

        name = _sourceColumn.name;
        columnAxisOffset = _sourceColumn.columnAxisOffset;
        columnsDirection = _sourceColumn.columnsDirection;
        preset = _sourceColumn.preset;
        localOffset = _sourceColumn.localOffset;

        for (int n = 0; n < cells.Length; n++)
        { 
            Cell targetCell = cells[n];
            Cell sourceCell = _sourceColumn.cells[n];
            targetCell.Copy(sourceCell);
        }

    }
    #endregion

}
