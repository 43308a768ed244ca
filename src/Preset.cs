/*
 * Stores a level layout asset: columns, power item positions, a difficulty range and flags.
 * Columns get letter names taken in order from alphabet and are linked back to this preset, and
 * Initialize(Module) links them and checks their boundaries once per asset instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Preset : ScriptableObject {

    public List<Column> columns = new List<Column>();
    public List<Vector3> powerItems = new List<Vector3>();

    public float minDifficulty = 0f;
    public float maxDifficulty = 1f;
    public bool enabled = true;
    public int version;
    
    public bool pasiveTutorial = false;

    /// <summary>
    /// Columns are named by index into these 25 letters, so a column index of 25 or more throws.
    /// </summary>
    private readonly char[] alphabet = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'Y', 'Z' };
    private bool initialized = false;

    public void Initialize(int _rows, int _columns, Vector3 _direction, string _name) {
        name = _name;
        for (int i = 0; i < _columns; i++) {
            columns.Add(new Column(_rows, _direction,alphabet[i].ToString()));
        }
    }

    public void Initialize(Module _module) {
        // The flag makes later calls do nothing.
        if (!initialized) {
            foreach (Column c in columns) {
                c.SetPreset(this);
                c.CheckBoundaries(_module);
            }
            initialized = true;
        }
    }

    public int GetColumnIndex(Column _column) {
        int _index = columns.IndexOf(_column);
        if (_index == -1) {
            Debug.LogError("Column: " + _column.name + " not found in preset: " + name);
        }

        return _index;
    }

    public void RemoveColumn(int _columnIndex) {
        // An out-of-range index is logged, but RemoveAt still runs and throws.
        if (_columnIndex > columns.Count - 1 ||  _columnIndex  < 0) {
            Debug.LogError("_columnIndex out of Range: " + _columnIndex);
        }

        columns.RemoveAt(_columnIndex);
    }

    public void AddColumn(int _rows, Vector3 _localDirection) {
        Column c = new Column(_rows,_localDirection,alphabet[columns.Count].ToString());
        c.SetPreset(this);
        // Offset is the column's index times the manager's row separation: index 2 with separation
        // 1.5 gives 3.
        c.columnAxisOffset = ModulesManager.Instance.obstaclesRowSeparation * columns.Count;
        for (int i = 0; i < c.cells.Length; i++) {
            // Cell indices start at -1: cell 0 gets -1 and cell 1 gets 0.
            c.cells[i].cellIndex = i - 1;
        }

        columns.Add(c);
    }

    public Vector3 GetLocalDirection() {
        // Reads the first column, so at least one column must exist.
        return columns[0].columnsDirection;
    }
}
