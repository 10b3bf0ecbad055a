/*
 * Builds board cells and flow holes as the board's scene would, then checks how they draw paths,
 * blink, highlight and convert coordinates. NewCell and NewHole make each object with its sprite
 * children and call Init. Link pairs two holes, adds cells to the first hole's path and redraws
 * the path and background. The tests then call cell and hole methods directly and step frames for
 * the animations. PuzzleInfo.IsFlowLink is global, so the flow link test turns it on only around
 * the calls that read it and sets it back to false.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;
using Xunit;

public class BoardTests
{
    // A cell as the board's scene builds it: link and bend sprites, background and blink background
    static Cell NewCell(int x, int y, Cell.eType type = Cell.eType.NORMAL)
    {
        var cell = Build.Add<Cell>("Cell");
        cell.type = type;
        // Four link sprites and four bend sprites, indexed by Cell.eDirection and
        // Cell.eBendDirection.
        cell.pathSprites = new tk2dSprite[4];
        cell.bendSprites = new tk2dSprite[4];
        for (int i = 0; i < 4; i++)
        {
            cell.pathSprites[i] = Build.Add<tk2dSprite>("path", cell.transform);
            cell.bendSprites[i] = Build.Add<tk2dSprite>("bend", cell.transform);
        }
        cell.bg = Build.Add<tk2dSlicedSprite>("bg", cell.transform);
        cell.notFilledBg = Build.Add<tk2dSlicedSprite>("notFilledBg", cell.transform);
        // The blink background starts inactive; the blink test expects ShowNotFilledAnimation to
        // turn it on and off.
        cell.notFilledBg.gameObject.SetActive(false);
        // The position comes from the grid point before Init and SetData run.
        cell.transform.localPosition = Coordinate.PuzzleToWorld(x, y);
        cell.Init();
        cell.SetData(5, 5, new Point { x = x, y = y });
        return cell;
    }

    static FlowHole NewHole()
    {
        var hole = Build.Add<FlowHole>("Hole");
        hole.holeSprite = Build.Add<tk2dSprite>("hole", hole.transform);
        hole.labelSprite = Build.Add<tk2dSprite>("label", hole.transform);
        hole.bgMesh = Build.Add<PlaneMeshObject>("bgMesh", hole.transform);
        hole.textLabel = Build.Add<tk2dTextMesh>("text", hole.transform);
        hole.Init();
        return hole;
    }

    // Holes of flow 0 on a and on c, and the path a, b, c drawn from the first
    static FlowHole[] Link(Cell a, Cell c, params Cell[] path)
    {
        var holes = new[] { NewHole(), NewHole() };
        // The end hole is set first with no pair, so the start hole can name it as its pair; the
        // holes test then finds the pair set on both.
        holes[1].SetData(c, 0, 1, null);
        holes[0].SetData(a, 0, 1, holes[1]);
        // Only the end cell's flowHole is set by hand here.
        c.flowHole = holes[1];
        // Cells enter the start hole's path in order. The two invalidate calls then draw the
        // links, bends and backgrounds.
        foreach (var cell in path)
            holes[0].path.Add(cell, holes[0]);
        holes[0].path.InvalidatePath(true, 0);
        holes[0].path.InvalidateBackground(true, 0);
        return holes;
    }

    /// <summary>
    /// A sprite counts as shown when its renderer is enabled.
    /// </summary>
    static bool Shown(tk2dSprite sprite) { return sprite.GetComponent<Renderer>().enabled; }

    [Fact]
    public void CellsDrawTheLinksAndBendsOfAPath()
    {
        Build.NewFolder();
        Cell a = NewCell(0, 0), b = NewCell(1, 0), c = NewCell(1, 1), far = NewCell(3, 3);
        // b at (1, 0) to c at (1, 1) is UP, so grid y grows upward. A diagonal pair, or a cell and
        // itself, gives NONE.
        Assert.Equal(Cell.eDirection.UP, b.DirectionTo(c));
        Assert.Equal(Cell.eDirection.RIGHT, a.DirectionTo(b));
        Assert.Equal(Cell.eDirection.LEFT, b.DirectionTo(a));
        Assert.Equal(Cell.eDirection.NONE, a.DirectionTo(c));
        Assert.Equal(Cell.eDirection.NONE, a.DirectionTo(a));
        Assert.False(a.IsConnected(c));

        // Path a→b→c in flow colour 0: a draws its right link, and b draws its up link and a
        // left-up bend because it is entered from the left. c draws its down link, and b's
        // background takes the colour at 0.3 alpha.
        var holes = Link(a, c, a, b, c);
        Color red = Const.FlowColors[0];
        Assert.True(Shown(a.pathSprites[(int)Cell.eDirection.RIGHT]));
        Assert.Equal(red, b.pathSprites[(int)Cell.eDirection.UP].color);
        Assert.True(Shown(b.bendSprites[(int)Cell.eBendDirection.LEFT_UP]));
        Assert.Equal(red, b.bendSprites[(int)Cell.eBendDirection.LEFT_UP].color);
        Assert.False(Shown(b.bendSprites[(int)Cell.eBendDirection.RIGHT_UP]));
        Assert.True(Shown(c.pathSprites[(int)Cell.eDirection.DOWN]));
        Assert.Equal(new Color(1, 0, 0, 0.3f), b.bg.color);
        Assert.True(b.IsFilled);
        Assert.False(b.IsNotFilledCell());
        // A normal cell with no path counts as not filled; a BLOCK cell never does.
        Assert.True(far.IsNotFilledCell());
        Assert.False(NewCell(4, 4, Cell.eType.BLOCK).IsNotFilledCell());
        Assert.True(a.IsConnected(c));
        Assert.True(a.IsPair(c));
        Assert.False(a.IsPair(far));

        // A turn of another colour makes no bend; the end cell never bends
        var other = NewCell(2, 1);
        // other is first drawn white from (2, 2) and then red toward c. Its turn joins two
        // colours, so it shows no bend.
        other.InvalidateCell(NewCell(2, 2), holes[0].path, Color.white, true);
        other.InvalidateCell(c, holes[0].path, red, true);
        Assert.False(Shown(other.bendSprites[(int)Cell.eBendDirection.LEFT_UP]));
        // c is the path's last cell, so no bend shows even with a red neighbour.
        c.InvalidateCell(other, holes[0].path, red, true);
        Assert.False(Shown(c.bendSprites[(int)Cell.eBendDirection.RIGHT_DOWN]));

        // Redrawing with false clears b's link and bend and marks b unfilled.
        holes[0].path.InvalidatePath(false, 0);
        Assert.False(Shown(b.pathSprites[(int)Cell.eDirection.UP]));
        Assert.False(Shown(b.bendSprites[(int)Cell.eBendDirection.LEFT_UP]));
        Assert.False(b.IsFilled);

        // Init resets the cell to no hole and a clear background.
        b.Init();
        Assert.Null(b.flowHole);
        Assert.Equal(Color.clear, b.bg.color);
    }

    [Fact]
    public void CellsBlinkAndHighlight()
    {
        Build.NewFolder();
        // A current level is taken from the loaded package data before any cells are built.
        var level = DataContainer<Root>.Data.packageTables.packages[0].levelTables.levels[1];
        DataContainer<Root>.Data.currentLevel = level;
        Cell a = NewCell(0, 0), b = NewCell(1, 0), c = NewCell(1, 1);
        var holes = Link(a, c, a, b, c);

        b.notFilledBg.color = Const.FlowColors[0];
        // Over 10 s of 0.1 s frames the blink background stays active and takes only the first
        // three flow colours, more than one of them. Once turned off, it is inactive within 0.3 s.
        b.ShowNotFilledAnimation(true);
        var seen = new HashSet<Color>();
        for (int i = 0; i < 100; i++)
        {
            Build.Frames(1, 0.1f);
            Assert.True(b.notFilledBg.gameObject.activeSelf);
            seen.Add(b.notFilledBg.color);
        }
        Assert.Subset(new HashSet<Color> { Const.FlowColors[0], Const.FlowColors[1], Const.FlowColors[2] }, seen);
        Assert.True(seen.Count > 1);
        b.ShowNotFilledAnimation(false);
        Build.Frames(3, 0.1f);
        Assert.False(b.notFilledBg.gameObject.activeSelf);

        // Two loops of 0.3 s to the hole's colour at 0.75 and back, then the pair cell's background
        a.Highlight();
        // At 0.3 s a's background is the hole's colour at 0.75 alpha; at 0.6 s it matches the
        // background of pair cell c.
        Build.Frames(2, 0.15f);
        Assert.Equal(new Color(1, 0, 0, 0.75f), a.bg.color);
        Build.Frames(2, 0.15f);
        Assert.Equal(c.bg.color, a.bg.color);
        // After the cut, StopHighlight right after Highlight clears the background at once.
        holes[0].PathCutOff(1);
        a.Highlight();
        a.StopHighlight();
        Assert.Equal(Color.clear, a.bg.color);
    }

    [Fact]
    public void HolesTakeTheirFlowsLookAndCutTheirPaths()
    {
        Build.NewFolder();
        Cell a = NewCell(0, 0), b = NewCell(1, 0), c = NewCell(2, 0), d = NewCell(3, 0);
        var holes = Link(a, c, a, b, c);
        // SetData with a pair links both holes, but IsConnected holds only when asked from the
        // start hole.
        Assert.Same(holes[0], holes[1].pairHole);
        Assert.False(holes[1].isDummy);
        // A hole sits one unit in front of its cell (Vector3.back) and wears the flow colour. Its
        // background mesh is that colour at 0.3 alpha.
        Assert.Equal(a.transform.localPosition + Vector3.back, holes[0].transform.localPosition);
        Assert.Equal(Const.FlowColors[0], holes[0].holeSprite.color);
        Assert.Equal(new Color(1, 0, 0, 0.3f), holes[0].bgMesh.color);
        Assert.True(holes[0].IsConnected(holes[1]));
        Assert.False(holes[1].IsConnected(holes[0]));

        var dummy = NewHole();
        // The extra argument 2 makes a dummy hole, whose blue is 0.002 above flow colour 3.
        dummy.SetData(d, 3, 4, null, 2);
        Assert.True(dummy.isDummy);
        Assert.Equal(Const.FlowColors[3].b + 0.002f, dummy.holeSprite.color.b, 5);
        // Labels for flows 0, 1 and 2 read A, B and C, broken onto two lines, and the text shrinks
        // to 0.8.
        dummy.SetLabel(new List<int> { 0, 1, 2 });
        Assert.Equal("AB\nC", dummy.textLabel.shownText);
        Assert.Equal(Vector3.one * 0.8f, dummy.textLabel.scale);
        dummy.ShowBackground(true);
        Assert.True(dummy.bgMesh.GetComponent<Renderer>().enabled);

        // Cutting at b hides b and c, and goes on to the hole at c
        holes[1].path.Add(c, holes[1]);
        // The end hole gets its own path of c and d before the cut.
        holes[1].path.Add(d, holes[1]);
        // PathCutOff(1) keeps only a in the path. c loses its background and its hole entry, and
        // both the end hole's path and c's flowHole are cleared.
        holes[0].PathCutOff(1);
        Assert.Equal(new List<Cell> { a }, holes[0].path.cells);
        Assert.False(Shown(a.pathSprites[(int)Cell.eDirection.RIGHT]));
        Assert.Equal(Color.clear, c.bg.color);
        Assert.DoesNotContain(holes[0], c.listFlowHole);
        Assert.Empty(holes[1].path.cells);
        Assert.Null(c.flowHole);
    }

    [Fact]
    public void FlowLinkHolesSpreadTheHuesAndPulse()
    {
        Build.NewFolder();
        // Flow link mode is on while these holes are set up. Hues become pure red and green, holes
        // shrink to 0.9, the end hole sits at z -1.1, and SetLabel(1, false) shows 2.
        PuzzleInfo.IsFlowLink = true;
        Cell a = NewCell(0, 0), c = NewCell(0, 2);
        var holes = Link(a, c, a);
        var third = NewHole();
        third.SetData(NewCell(4, 4), 1, 2, null);
        third.SetLabel(1, false);
        PuzzleInfo.IsFlowLink = false;

        Assert.Equal(Color.red, holes[0].holeSprite.color);
        Assert.Equal(new Color(0, 1, 0), third.holeSprite.color);
        Assert.Equal(Vector3.one * 0.9f, holes[0].transform.localScale);
        Assert.Equal(-1.1f, holes[1].transform.localPosition.z, 5);
        Assert.Equal("2", third.textLabel.shownText);

        // The pulse starts in flow link mode. Eleven frames of 0.02 s reach 1.08, eleven more
        // return to 0.9, and it keeps going until StopAnimation, after which 200 frames settle at
        // 0.9.
        PuzzleInfo.IsFlowLink = true;
        holes[0].StartAnimation();
        PuzzleInfo.IsFlowLink = false;
        Build.Frames(11);
        Assert.Equal(1.08f, holes[0].transform.localScale.x, 5);
        Build.Frames(11);
        Assert.Equal(0.9f, holes[0].transform.localScale.x, 5);
        Build.Frames(133);
        Assert.True(holes[0].transform.localScale.x > 0.9f);
        holes[0].StopAnimation();
        Build.Frames(200);
        Assert.Equal(0.9f, holes[0].transform.localScale.x, 5);

        // Started with flow link off, the end hole does not pulse and stays at scale one.
        holes[1].StartAnimation();
        Build.Frames(5);
        Assert.Equal(Vector3.one, holes[1].transform.localScale);
    }

    [Fact]
    public void CoordinatesConvert()
    {
        // The board is 5 by 5: x 4 is inside, while x 5 and y -1 are outside. Index 7 is (2, 1),
        // counted row by row: 1 × 5 + 2 = 7.
        Assert.True(Coordinate.Contains(new Point { x = 4, y = 0 }));
        Assert.False(Coordinate.Contains(new Point { x = 5, y = 0 }));
        Assert.False(Coordinate.Contains(new Point { x = 0, y = -1 }));
        Point point = Coordinate.IndexToPuzzle(7);
        Assert.Equal(new Point { x = 2, y = 1 }, point);
        Assert.Equal(7, Coordinate.PuzzleToIndex(point));
        // (0, 0) is at x -5.31 and (2, 2) at x 0, so cells are 2.655 apart. An offset of 1.3 each
        // way stays under half of that, 1.3275, and maps back to the same point.
        Assert.Equal(-5.31f, Coordinate.PuzzleToWorld(0, 0).x, 4);
        Assert.Equal(0f, Coordinate.PuzzleToWorld(2, 2).x, 4);
        Vector3 corner = Coordinate.PuzzleToWorld(point) + new Vector3(1.3f, -1.3f);
        Assert.Equal(point, Coordinate.WorldToPuzzle(corner));
    }
}
