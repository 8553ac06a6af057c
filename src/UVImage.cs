/*
 * Shows one cell of a Row by Column sprite sheet in a RawImage by setting its uvRect. Cells are
 * numbered from 1 in row-major order, starting at the top-left.
 */
using Galletor.Framework.Log;
using UnityEngine;

using UnityEngine.UI;


/// <summary>
/// 覆盖UV，做序列帧动画
/// </summary>
[RequireComponent(typeof(RawImage))]
public class UVImage : MonoBehaviour
{
    public int Row;
    public int Column;
    public int ChildCount;
    float _uvWidth;
    float _uvHeight;
    private RawImage _rawImage = null;
    void Awake()
    {
        Init();
    }

    public void SetConfig(int row, int column, int childCount = 0)
    {
        this.Row = row;
        this.Column = column;
        this.ChildCount = childCount;
        Init();
    }

    protected virtual void Init()
    {
        if (Row == 0 || Column == 0)
            return;
        // A ChildCount of 0 means every cell is used: 4 rows by 4 columns gives 16.
        ChildCount = ChildCount == 0 ? Row * Column : ChildCount;

        //获取RawImage UI组件
        _rawImage = this.GetComponent<RawImage>();
        _uvWidth = 1.0f / Column;
        _uvHeight = 1.0f / Row;

        //初始化
        SetCur(1, 1);
    }
    /// <summary>
    /// 设置当前
    /// </summary>
    public void SetCur(int row, int column)
    {
        // A row or column past the sheet logs a warning and shows cell (1,1) instead.
        if (row > Row || column > Column)
        {
            MLogger.LogWarning("UVImage, 设置错误, row: " + row + ", column: " + column);
            row = column = 1;
        }
        // The UV origin is at the bottom-left, so with Row 4, row 1 starts at y 0.75.
        float y = 1.0f - _uvHeight * row;
        _rawImage.uvRect = new Rect((column - 1) * _uvWidth, y, _uvWidth, _uvHeight);
    }
    public void SetCur(int index)
    {
        // Wraps a running counter onto 1..ChildCount. With Column 4 and ChildCount 16, index 17
        // becomes 1, and index 6 gives row 2, column 2.
        index %= ChildCount;
        if (index == 0)
            index = ChildCount; 
        int row = (index - 1) / Column + 1;
        int column = (index - 1) % Column + 1;
        SetCur(row, column);
    }
}
