/// <summary>
/// 페이스북 연결 팝업의 단계
/// </summary>
public enum FacebookConnectState
{
    LOGIN_STEP1,
    LOGIN_STEP2,
    LOGOUT_STEP1,
    LOGOUT_STEP2,
}
