using UnityEngine;

/// <summary>
/// 퍼즐 좌표와 월드 좌표, 인덱스 사이의 변환
/// </summary>
public class Coordinate
{
    // 퍼즐의 가로, 세로 칸 수
    public static int width = 5;
    public static int height = 5;
    // 한 칸의 크기
    public static float size = 2.655f;

    // 퍼즐 범위 안의 좌표인지 여부
    public static bool Contains(Point point)
    {
        if (point.x < 0)
            return false;
        if (point.x >= width)
            return false;
        if (point.y < 0)
            return false;
        if (point.y >= height)
            return false;
        return true;
    }

    // 인덱스를 퍼즐 좌표로 변환
    public static Point IndexToPuzzle(int index)
    {
        Point point = new Point();
        // Row-major order: with width 5, index 7 -> (2,1), and PuzzleToIndex(2,1) -> 7.
        point.x = index % width;
        point.y = index / width;
        return point;
    }

    // 퍼즐 좌표를 인덱스로 변환
    public static int PuzzleToIndex(int x, int y)
    {
        return x + y * width;
    }

    public static int PuzzleToIndex(Point point)
    {
        return PuzzleToIndex(point.x, point.y);
    }

    // 월드 좌표를 퍼즐 좌표로 변환
    public static Point WorldToPuzzle(Vector3 position)
    {
        Point point = new Point();
        // Inverse of PuzzleToWorld. Rounding snaps any point inside a cell's square to that cell.
        point.x = (int)Mathf.Round(position.x / size + width / 2f - 0.5f);
        point.y = (int)Mathf.Round(position.y / size + height / 2f - 0.5f);
        return point;
    }

    // 퍼즐 좌표를 월드 좌표로 변환
    public static Vector3 PuzzleToWorld(Point point)
    {
        return PuzzleToWorld(point.x, point.y);
    }

    public static Vector3 PuzzleToWorld(float x, float y)
    {
        Vector3 position = Vector3.zero;
        // Grid is centred on the origin: with width 5 and size 2.655, x 0 -> -5.31 and x 2 -> 0.
        position.x = (x - width / 2f + 0.5f) * size;
        position.y = (y - height / 2f + 0.5f) * size;
        position.z = 0f;
        return position;
    }
}
