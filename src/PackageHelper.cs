/// <summary>
/// 앱별 게임 모드
/// </summary>
public enum GameMode
{
    None,
    Original,   // the first app, whose packages were sold one by one before v2.0
}

/// <summary>
/// 앱의 게임 모드와 프리미엄 패키지
/// </summary>
public static class PackageHelper
{
    // The original app's ID
    const string originalAppID = "flow";

    public static GameMode currentMode = GameMode.None;

    // The premium package sets of the store; packages name theirs in packageSetId
    public static readonly string[] PremiumPackageNames = { "original_premium", "classic_premium", "jump_premium" };

    public static void Init(string appID)
    {
        currentMode = (appID == originalAppID) ? GameMode.Original : GameMode.None;
    }
}
