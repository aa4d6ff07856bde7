/*
 * Pairs a row and a column index as a small value type.
 */
using UnityEngine;

public struct IntVector
{
    public int row;
    public int col;

    public IntVector(int _row, int _col)
    {
        row = _row;
        col = _col;
    }

}
