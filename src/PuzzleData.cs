using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 퍼즐 플레이 데이터
/// </summary>
public class PuzzleData
{
    /// <summary>
    /// The cells a flow runs through, from its hole's cell on
    /// </summary>
    public class Path
    {
        public List<Cell> cells = new List<Cell>();
        FlowHole hole;  // 이 경로를 그리는 구멍

        // 경로의 마지막 칸
        public Cell endCell
        {
            get
            {
                if (cells.Count == 0)
                    return null;
                return cells[cells.Count - 1];
            }
        }

        // The play screen puts each cell the flow reaches at the end of its hole's path
        public void Add(Cell cell, FlowHole hole)
        {
            this.hole = hole;
            cells.Add(cell);
            if (!cell.listFlowHole.Contains(hole))
            {
                cell.listFlowHole.Add(hole);
            }
        }

        public void Clear()
        {
            cells.Clear();
        }

        // Shows or hides the links from index on; a link is drawn on both of its cells
        public void InvalidatePath(bool show, int index)
        {
            for (int i = Mathf.Max(index, 1); i < cells.Count; i++)
            {
                cells[i - 1].InvalidateCell(cells[i], this, hole.color, show);
                cells[i].InvalidateCell(cells[i - 1], this, hole.color, show);
            }
        }

        // Tints the background of the cells from index on with the flow's colour, or clears it
        public void InvalidateBackground(bool show, int index)
        {
            Color color = Color.clear;
            if (show)
            {
                color = hole.color;
                color.a = 0.3f;
            }
            for (int i = index; i < cells.Count; i++)
            {
                cells[i].bg.color = color;
            }
        }

        // Drops the cells from index on and takes the hole off them
        public void Trim(int index, FlowHole hole)
        {
            for (int i = index; i < cells.Count; i++)
            {
                cells[i].listFlowHole.Remove(hole);
            }
            if (index < cells.Count)
            {
                cells.RemoveRange(index, cells.Count - index);
            }
        }
    }
}
