/*
 * Represents one end of a flow: a hole on a Cell, optionally paired with a partner hole, holding
 * the path drawn from it. SetData places it in front of its square, links the pair both ways and
 * derives its color, which Cell compares when deciding where corners join. Colors come from a
 * fixed palette, or in FlowLink mode from evenly spaced hues, where holes also get numeric labels
 * and a repeating pulse. PathCutOff trims this hole's path and then follows each path's end square
 * to the next hole, trimming that hole's path from its start.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 플로우의 시작점과 끝점이 되는 구멍
/// </summary>
public class FlowHole : MonoBehaviour
{
    public tk2dSprite holeSprite;   // 구멍 이미지
    public tk2dSprite labelSprite;  // 라벨 이미지
    public PlaneMeshObject bgMesh;  // 배경 메쉬
    public tk2dTextMesh textLabel;  // 라벨 텍스트

    [System.NonSerialized]
    public Cell cell;           // 이 구멍이 있는 칸
    [System.NonSerialized]
    public FlowHole pairHole;   // 쌍을 이루는 구멍
    [System.NonSerialized]
    public int flowIndex;
    [System.NonSerialized]
    public int flowCount;
    [System.NonSerialized]
    public int dummyIndex;
    [System.NonSerialized]
    public PuzzleData.Path path = new PuzzleData.Path();   // 이 구멍에서 시작된 경로

    Vector3 restScale;  // the scale SetData gives; the pulse grows from it and returns to it

    // 색상환에서 빨강 성분
    int red(int index)
    {
        // Wraps the index into -768..768 on a 1536-step wheel and mirrors it, then gives full red
        // up to 255, a falling ramp to 512, and none beyond; green and blue use the same curve
        // shifted by 512 each way.
        while (index > 768)
        {
            index -= 1536;
        }
        while (index < -768)
        {
            index += 1536;
        }
        index = Mathf.Abs(index);
        if (index <= 255)
            return 255;
        if (index <= 512)
            return 512 - index;
        return 0;
    }

    // 색상환에서 초록 성분
    int green(int index)
    {
        return red(index - 512);
    }

    // 색상환에서 파랑 성분
    int blue(int index)
    {
        return red(index + 512);
    }

    public Color color
    {
        get
        {
            Color result = Color.white;
            if (!PuzzleInfo.IsFlowLink)
            {
                result = Data.Const.FlowColors[flowIndex];
                // A small per-dummy blue offset keeps holes that share a palette color from
                // comparing equal.
                result.b += dummyIndex * 0.001f;
            }
            else
            {
                // Spreads flows evenly over the wheel: with flowCount 2, flowIndex 0 gives hue 0
                // (pure red) and flowIndex 1 gives 512 (red 0, green 255, blue 0).
                int hue = flowIndex * 512 * 3 / (flowCount + 1);
                result = new Color(red(hue) / 255f, green(hue) / 255f, blue(hue) / 255f);
            }
            return result;
        }
    }

    // 쌍이 없는 구멍인지 여부
    public bool isDummy
    {
        get
        {
            return (null == pairHole);
        }
    }

    // 이 구멍의 경로가 요청받은 구멍까지 이어져 있는지 여부
    public bool IsConnected(FlowHole flowHole)
    {
        // Needs the same flow index, and this hole's path must currently end on the other hole's
        // square; the check runs one way only.
        if (null == flowHole || flowIndex != flowHole.flowIndex)
            return false;

        Cell endCell = path.endCell;
        if (null == endCell)
            return false;

        return (endCell == flowHole.cell);
    }

    // 초기화
    public void Init()
    {
        cell = null;
        pairHole = null;
        flowIndex = 0;
        flowCount = 0;
        dummyIndex = 0;
        bgMesh.GetComponent<Renderer>().enabled = false;
        if (null != labelSprite)
        {
            labelSprite.GetComponent<Renderer>().enabled = false;
        }
        path.Clear();
    }

    public void SetData(Cell cell, int flowIndex, int flowCount, FlowHole pairHole, int dummyIndex = 0)
    {
        this.cell = cell;
        this.pairHole = pairHole;
        if (null != pairHole)
        {
            // The partner's pairHole is overwritten to point back here.
            pairHole.pairHole = this;
        }

        // Sits one unit along -z from its square; in FlowLink mode an unpaired hole moves 0.1
        // further and a paired one shrinks to 0.9 scale.
        Vector3 position = cell.transform.localPosition + Vector3.back * 1f;
        Vector3 scale = Vector3.one;
        if (PuzzleInfo.IsFlowLink)
        {
            if (null == pairHole)
            {
                position += Vector3.back * 0.1f;
            }
            else
            {
                scale = Vector3.one * 0.9f;
            }
        }
        transform.localPosition = position;
        transform.localScale = scale;
        restScale = scale;

        this.flowIndex = flowIndex;
        this.flowCount = flowCount;
        this.dummyIndex = dummyIndex;

        Color holeColor = color;
        holeSprite.color = holeColor;
        this.name = "Hole " + flowIndex.ToString() + " " + cell.name;

        // The background mesh takes the hole color at 0.3 alpha.
        holeColor.a = 0.3f;
        bgMesh.color = holeColor;
    }

    // 라벨에 표시할 글자
    string FlowLabelText(int flowIndex)
    {
        string text = string.Empty;
        if (!PuzzleInfo.IsFlowLink)
        {
            // Letters from A by index, or numbers from 1 in FlowLink mode: index 2 gives C or 3.
            text = ((char)('A' + flowIndex)).ToString();
        }
        else
        {
            text = (flowIndex + 1).ToString();
        }
        return text;
    }

    public void SetLabel(int flowIndex, bool showLabel = true)
    {
        if (null == textLabel)
            return;

        if (PuzzleInfo.IsFlowLink)
        {
            // In FlowLink mode the label is always shown, whatever the caller asks.
            showLabel = true;
        }

        textLabel.GetComponent<Renderer>().enabled = showLabel;
        if (!showLabel)
            return;

        textLabel.text = FlowLabelText(flowIndex);
        textLabel.Commit();
    }

    public void SetLabel(List<int> listFlowIndex, bool showLabel = true)
    {
        if (null == textLabel)
            return;

        textLabel.GetComponent<Renderer>().enabled = showLabel;
        if (!showLabel)
            return;

        string text = string.Empty;
        for (int i = 0; i < listFlowIndex.Count; i++)
        {
            int flowIndex = listFlowIndex[i];
            // A line break goes before the third label and text shrinks to 0.8 when there are more
            // than two, e.g. indices 0, 1, 2 give AB with C on the next line.
            if (i == 2)
            {
                text += "\n";
            }
            text += FlowLabelText(flowIndex);
        }
        textLabel.scale = Vector3.one * (listFlowIndex.Count > 2 ? 0.8f : 1f);
        textLabel.text = text;
        textLabel.Commit();
    }

    public void ShowBackground(bool show)
    {
        bgMesh.GetComponent<Renderer>().enabled = show;
    }

    // 경로를 요청받은 위치부터 잘라내고 이어진 구멍의 경로도 함께 잘라낸다
    public void PathCutOff(int index = 0)
    {
        // endCell is read before the path is cut, so the walk moves to the hole on the square the
        // path reached beforehand and cuts that path from index 0; it stops at a path with no end
        // square.
        FlowHole hole = this;
        while (null != hole)
        {
            Cell endCell = hole.path.endCell;
            hole.path.InvalidatePath(false, index);
            hole.path.InvalidateBackground(false, index);
            hole.path.Trim(index, hole);
            if (null == endCell)
                break;

            hole = endCell.flowHole;
            index = 0;
        }
    }

    public void StartAnimation()
    {
        if (!PuzzleInfo.IsFlowLink)
            return;

        // Cancelling first keeps repeated calls from stacking; the pulse starts at once and
        // repeats every 3 s.
        CancelInvoke("ScaleUpAnimation");
        InvokeRepeating("ScaleUpAnimation", 0f, 3f);
    }

    public void StopAnimation()
    {
        CancelInvoke("ScaleUpAnimation");
    }

    void ScaleUpAnimation()
    {
        // Stops any running tween and resets to restScale so each pulse starts at the same size,
        // grows to 1.2 times in 0.2 s, and ScaleDownAnimation brings it back in 0.2 s.
        iTween.Stop(gameObject);
        gameObject.transform.localScale = restScale;
        iTween.ScaleTo(gameObject, iTween.Hash("x", restScale.x * 1.2f, "y", restScale.y * 1.2f, "time", 0.2f, "oncomplete", "ScaleDownAnimation"));
    }

    void ScaleDownAnimation()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("x", restScale.x, "y", restScale.y, "time", 0.2f));
    }
}
