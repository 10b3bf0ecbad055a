/// <summary>
/// 플레이 중인 퍼즐의 정보
/// </summary>
public static class PuzzleInfo
{
    // Whether the puzzle being played numbers its holes and links them in order; set by the play screen
    public static bool IsFlowLink = false;
}
