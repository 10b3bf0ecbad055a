/*
 * Holds the state and drawing of one grid square in a flow-connecting puzzle. Each square keeps a
 * list of holes whose paths pass through it (listFlowHole) and a list of holes that began a drag
 * there (listStartHole), and the flowHole and startHole properties expose the first entry of each.
 * Drawing works by enabling and tinting one arm sprite per direction, indexed by eDirection, and
 * corner sprites indexed by eBendDirection. InvalidateCell updates corners after arms, so a corner
 * appears only when both of its arms are shown in the same color. The filled check, the connection
 * checks and the highlight and not-filled effects all read from these renderers and hole lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// 좌표형 플로우 퍼즐에서 각 칸에 대한 정보
/// </summary>
public class Cell : MonoBehaviour
{
    /// <summary>
    /// 칸의 타입
    /// NORMAL : 통로나 막힘 없는 일반적인 칸
    /// BRIDGE : 통로는 있지만 다리 모양 구조
    /// BLOCK : 막힌 장애물
    /// BEND : 중간에 방향이 꺾인 통로
    /// </summary>
    public enum eType
    {
        NORMAL,
        BRIDGE,
        BLOCK,
        BEND,
        CROSS,
    }

    // 진행방향
    public enum eDirection
    {
        NONE = -1,
        /// <summary>
        /// Values 0 to 3 are used directly as indices into pathSprites, so that array must be
        /// ordered left, right, up, down.
        /// </summary>
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    // 굽이치는 방향
    public enum eBendDirection
    {
        NONE = -1,
        /// <summary>
        /// Values 0 to 3 index bendSprites, and each names the two arms the corner joins, as
        /// InvalidateBend pairs LEFT_UP with the LEFT and UP arms.
        /// </summary>
        LEFT_UP,
        LEFT_DOWN,
        RIGHT_UP,
        RIGHT_DOWN,
    }

    /// <summary>
    /// Set by SetData, and read by x, y and DirectionTo.
    /// </summary>
    [System.NonSerialized]
    public Point point;    // 퍼즐에서 이 칸의 위치
    public eType type;  // 칸의 타입
    [System.NonSerialized]
    public bool coin;// 코인칸
    public tk2dSprite[] pathSprites;    // 통로 이미지들
    public tk2dSprite[] bendSprites;    // 중간에 방향이 꺾일 경우 이미지
    public tk2dSlicedSprite bg; // 칸의 배경이미지
    [System.NonSerialized]
    public Camera viewCamera;   // 라벨을 표시할 화면용 카메라

    //퍼즐이 모두 채워지지 않았을 때에 번쩍거리는 기능입니다
    public tk2dSlicedSprite notFilledBg; //본 오브젝트는 배경중 밑에 깔리는 배경입니다 (애니메이션 효과로 사용됩니다)
    /// <summary>
    /// Loop condition of NotFilledAnimation; clearing it lets the running coroutine finish on its
    /// next check.
    /// </summary>
    bool isNotFilled = false;//번쩍거리는 옵션입니다
    //하이라이팅 트윈
    Tweener highlightTween;

    /// <summary>
    /// Reset to black by Init.
    /// </summary>
    [System.NonSerialized]
    public Color color = Color.black;

    //X,Y
    public int x { get { return point.x; } }
    public int y { get { return point.y; } }

    // 연결되어 있는 flow 시작점 (클리어 조건이 복잡해서 주의가 필요함)
    public List<FlowHole> listFlowHole = new List<FlowHole>();
    /// <summary>
    /// 최초 연결을 시작하는 구멍
    /// </summary>
    public List<FlowHole> listStartHole = new List<FlowHole>();

    //이미 연결을 진행 중인 홀이 있습니다
    public FlowHole flowHole
    {
        get
        {
            if (listFlowHole.Count == 0)
                return null;
            return listFlowHole[0];
        }
        // Assigning null clears every hole in the list; a non-null value replaces only slot 0 and
        // keeps any further holes, so a replacement leaves isMultiHole unchanged.
        set
        {
            if (null == value)
            {
                listFlowHole.Clear();
            }
            else
            {
                if (listFlowHole.Count == 0)
                {
                    listFlowHole.Add(value);
                }
                else
                {
                    listFlowHole[0] = value;
                }
            }
        }
    }


    public FlowHole startHole
    {
        get
        {
            if (listStartHole.Count == 0)
                return null;
            return listStartHole[0];
        }
        // Unlike flowHole, a non-null value is inserted at the front only when it is not already
        // present, so an existing hole is neither moved nor duplicated; null empties the list.
        set
        {
            if (null == value)
            {
                listStartHole.Clear();
            }
            else
            {
                if (listStartHole.IndexOf(value) < 0)
                {
                    listStartHole.Insert(0, value);
                }
            }
        }
    }

    /// <summary>
    /// True when paths from more than one hole pass through this square.
    /// </summary>
    public bool isMultiHole
    {
        get
        {
            return (listFlowHole.Count > 1);
        }
    }

    // 아이템 초기화
    public void Init()
    {
        listFlowHole.Clear();
        listStartHole.Clear();
        coin = false;
        color = Color.black;

        // Drawing is reset along with the data, so a reused square starts fully hidden.
        SetRenderInit();
    }

    // 이 칸이 채워졌는지 여부
    public bool IsFilled
    {
        // True as soon as any arm sprite has an enabled renderer; null entries and sprites without
        // a renderer are skipped, and a missing array counts as not filled.
        get
        {
            bool result = false;

            if (null == pathSprites )
                return result;

            foreach (var pathSprite in pathSprites)
            {
                if (null == pathSprite )
                    continue;

                if (null == pathSprite.GetComponent<Renderer>() )
                    continue;

                if (pathSprite.GetComponent<Renderer>().enabled)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Stores the grid position and renames the object, e.g. point (2,3) gives Cell_2_3.
    /// </summary>
    public void SetData(int width, int height, Point point)
    {
        this.point = point;

        this.name = string.Format("Cell_{0}_{1}", point.x, point.y);
    }

    /// <summary>
    /// 이 칸과 주변칸이 서로 연결되어 있는지 여부
    /// </summary>
    /// <param name="cell">주변의 칸</param>
    public bool IsConnected(Cell cell)
    {
        // Both squares need at least one hole, otherwise there is nothing to join.
        if (null == cell || null == this.flowHole || null == cell.flowHole)
            return false;

        // Tries every hole pair across the two squares in both directions, because
        // FlowHole.IsConnected only checks whether the first hole's path ends on the second hole's
        // square with the same flow index.
        for (int i = 0; i < listFlowHole.Count; i++)
        {
            var flowInnerHole = listFlowHole[i];
            for (int j = 0; j < cell.listFlowHole.Count; j++)
            {
                var flowOuterHole = cell.listFlowHole[j];
                if (flowInnerHole.IsConnected(flowOuterHole) || flowOuterHole.IsConnected(flowInnerHole))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 이 칸과 주변칸이 쌍을 이루고 있는지 여부
    /// 중,상,하,좌,우 연결은 IsConnected와 같으나 쌍(페어) 관계는 포함되어 있지 않음
    /// IsPair는 클리어 조건중 잘못 채워진 홀을 찾기 위함
    /// </summary>
    /// <param name="cell">주변의 칸</param>
    public bool IsPair(Cell cell)
    {
        if (null == cell || null == this.flowHole || null == cell.flowHole)
            return false;

        // Checks only this square's holes against the neighbour's, comparing each pairHole
        // reference, so it succeeds whenever a hole here is the partner of a hole there, whether
        // or not a path joins them.
        for (int i = 0; i < listFlowHole.Count; i++)
        {
            for (int j = 0; j < cell.listFlowHole.Count; j++)
            {
                if (listFlowHole[i].pairHole == cell.listFlowHole[j])
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 이 칸에서 요청받은 주변칸으로 향하는 방향을 반환함
    /// </summary>
    /// <param name="cell">주변의 칸</param>
    public eDirection DirectionTo(Cell cell)
    {
        // y grows upward, so a larger y is UP. Squares differing on both axes give NONE, and
        // squares in one row or column give a direction even when not adjacent: from (2,2), (2,3)
        // gives UP, (1,2) gives LEFT, (3,3) gives NONE.
        eDirection result = eDirection.NONE;

        if (null == cell)
        {
            return result;
        }

        if (this.point == cell.point)
        {
            result = eDirection.NONE;
        }
        else if (this.point.x == cell.point.x)
        {
            result = (this.point.y < cell.point.y) ? eDirection.UP : eDirection.DOWN;
        }
        else if (this.point.y == cell.point.y)
        {
            result = (this.point.x < cell.point.x) ? eDirection.RIGHT : eDirection.LEFT;
        }
        return result;
    }

    // 화면 초기화
    public void SetRenderInit()
    {
        // Clears the background to transparent and hides every arm and corner.
        bg.color = Color.clear;

        if (pathSprites != null)
        {
            foreach (var sprite in pathSprites)
            {
                sprite.GetComponent<Renderer>().enabled = false;
            }
        }

        if (bendSprites != null)
        {
            foreach (var sprite in bendSprites)
            {
                sprite.GetComponent<Renderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// 이 칸과 주변칸의 통로 연결 처리
    /// </summary>
    /// <param name="cell">주변의 칸</param>
    /// <param name="path">지나온 경로 (굽이침을 체크하기 위함)</param>
    /// <param name="color">통로의 색</param>
    public void InvalidateCell(Cell cell, PuzzleData.Path path, Color color, bool show)
    {
        if (null == pathSprites)
            return;

        // NONE, from a null neighbour, the same square or a diagonal, leaves every sprite as it
        // was.
        eDirection dir = DirectionTo(cell);
        if (dir == eDirection.NONE)
        {
            return;
        }

        // With show false the arm is hidden but still tinted.
        pathSprites[(int)dir].GetComponent<Renderer>().enabled = show;
        pathSprites[(int)dir].color = color;

        // 중간에 방향이 꺾일 경우 그 부분 처리
        InvalidateBend(cell, path, color, show);
    }

    public void ShowNotFilledAnimation(bool show)
    {
        if (show)
        {
            isNotFilled = true;
            // Each true call starts a new coroutine; false only clears the flag, and the running
            // coroutine ends on its next loop check.
            StartCoroutine(NotFilledAnimation());
        }
        else
        {
            isNotFilled = false;
        }
    }

    IEnumerator NotFilledAnimation()
    {
        int index = 0;
        notFilledBg.gameObject.SetActive(true);
        while (isNotFilled)
        {
            // Picks a palette slot among the current level's flows. Only a change of slot recolors
            // and waits 0.2 s; otherwise it waits one frame and draws again, so two recolors in a
            // row never use the same slot. With a single flow the slot stays 0 and the color never
            // changes.
            int currentIndex = Random.Range(0, DataContainer<Data.Root>.Data.currentLevel.flows.Length);
            if (index != currentIndex)
            {
                index = currentIndex;
                notFilledBg.color = Data.Const.FlowColors[index];
                yield return new WaitForSeconds(0.2f);
                continue;
            }
            yield return null;
        }

        // Once stopped, the overlay is left as a faint black and deactivated until the next start.
        notFilledBg.color = Data.Const.FlowColors[index];
        notFilledBg.color = new Color32(0, 0, 0, 10);
        notFilledBg.gameObject.SetActive(false);
    }

    public bool IsNotFilledCell()
    {
        // Blocked squares never count as unfilled, whatever their sprites show.
        if (this.type == eType.BLOCK)
        {
            return false;
        }
        else
        {
            return !IsFilled;
        }
    }

    // normal, bridge 타입 칸의 굽이치는 부분 가공 처리
    void InvalidateBend(Cell cell, PuzzleData.Path path, Color color, bool show)
    {
        if( null == bendSprites && bendSprites.Length <= 0 ) 
            return;
        if( null == path.endCell )
            return;

        // Recomputes the two corners that touch the arm toward the neighbour; a LEFT arm, for
        // example, can join the DOWN or the UP arm.
        eDirection dir = DirectionTo(cell);
        if (dir == eDirection.NONE)
        {
            return;
        }

        if (bendSprites != null && bendSprites.Length > 0)
        {
            if (dir == eDirection.LEFT)
            {
                InvalidateBend(path, color, show, eBendDirection.LEFT_DOWN, eDirection.LEFT, eDirection.DOWN);
                InvalidateBend(path, color, show, eBendDirection.LEFT_UP, eDirection.LEFT, eDirection.UP);
            }
            else if (dir == eDirection.RIGHT)
            {
                InvalidateBend(path, color, show, eBendDirection.RIGHT_DOWN, eDirection.RIGHT, eDirection.DOWN);
                InvalidateBend(path, color, show, eBendDirection.RIGHT_UP, eDirection.RIGHT, eDirection.UP);
            }
            else if (dir == eDirection.UP)
            {
                InvalidateBend(path, color, show, eBendDirection.LEFT_UP, eDirection.LEFT, eDirection.UP);
                InvalidateBend(path, color, show, eBendDirection.RIGHT_UP, eDirection.RIGHT, eDirection.UP);
            }
            else if (dir == eDirection.DOWN)
            {
                InvalidateBend(path, color, show, eBendDirection.LEFT_DOWN, eDirection.LEFT, eDirection.DOWN);
                InvalidateBend(path, color, show, eBendDirection.RIGHT_DOWN, eDirection.RIGHT, eDirection.DOWN);
            }

        }
    }

    void InvalidateBend(PuzzleData.Path path, Color color, bool show, eBendDirection dirBend, eDirection dir1, eDirection dir2)
    {
        if( null == bendSprites && bendSprites.Length <= 0 ) 
            return;
        if( null == pathSprites && pathSprites.Length <= 0 ) 
            return;
        if( null == path.endCell )
            return;

        // The corner is hidden first, so every early return below leaves it off; it is shown again
        // only when all checks pass.
        bendSprites[(int)dirBend].GetComponent<Renderer>().enabled = false;

        if( false == show )
            return;

        // 첫 칸일 경우 return 하지 않으면 그림에 삼각형 모양 패스가 나옴
        if (path.endCell == this)
        {
            return;
        }

        // Both arms must be visible and tinted with exactly this color. FlowHole adds a per-dummy
        // offset of 0.001 to blue, so two paths sharing a palette color but with different dummy
        // indices do not compare equal here and form no corner.
        if (false == pathSprites[(int)dir1].GetComponent<Renderer>().enabled || false == pathSprites[(int)dir2].GetComponent<Renderer>().enabled)
            return;

        if (pathSprites[(int)dir1].color != color || pathSprites[(int)dir2].color != color)
            return;

        bendSprites[(int)dirBend].GetComponent<Renderer>().enabled = true;
        bendSprites[(int)dirBend].color = color;
    }

    // 칸의 통로 표시 처리
    public void SetRenderInfo(Cell cell, FlowHole flowHole, bool isShowPath = true, bool isShowBG = true)
    {
        // Only shows and tints the arm toward the neighbour; unlike InvalidateCell it never hides
        // an arm or touches corners.
        if (null == pathSprites)
            return;

        Color color = flowHole.color;

        if (isShowPath)
        {
            //주변칸으로 향하는 방향의 통로를 표시
            eDirection dir = DirectionTo(cell);
            if (dir != eDirection.NONE)
            {
                pathSprites[(int)dir].GetComponent<Renderer>().enabled = true;
                pathSprites[(int)dir].color = color;
            }
        }
    }

    public void Highlight()
    {
        // A running highlight is first finished at its end state, so two tweens never drive bg at
        // once.
        if (null != highlightTween && !highlightTween.isComplete)
        {
            //예약된 트윈이 있으면 일단 멈춘다
            highlightTween.Complete();
        }

        // Uses the hole whose path covers this square, otherwise the hole a drag began from.
        FlowHole flowHole = (null == this.flowHole) ? startHole : this.flowHole;
        Color highlightColor = flowHole.color;
        highlightColor.a = 0.75f;
        bg.color = Color.clear;

        // Fades bg from clear toward the flow color at 0.75 alpha over 0.3 s and back, as two yoyo
        // loops.
        var parms = new TweenParms();
        parms.Prop("color", highlightColor);
        parms.Ease(EaseType.EaseOutQuad);
        parms.Loops(2, LoopType.Yoyo); //두번 실행
        // After the pulse the background copies the partner hole's square background, and goes
        // back to clear when this hole's square is not joined to the partner's; a hole without a
        // partner keeps the clear background.
        parms.OnComplete(delegate()
        {
            if (null == flowHole)
                return;
            if (null == flowHole.pairHole)
                return;

            bg.color = flowHole.pairHole.cell.bg.color;
            if (false == flowHole.cell.IsConnected(flowHole.pairHole.cell))
            {
                bg.color = Color.clear;
            }
        });
        // The tween is kept so that the next Highlight or StopHighlight can finish it.
        highlightTween = HOTween.To(bg, 0.3f, parms);
    }

    public void StopHighlight()
    {
        //하이라이팅 중지
        if (null != highlightTween && !highlightTween.isComplete)
        {
            highlightTween.Complete();
        }
    }
}
