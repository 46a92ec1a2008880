/*
 * Eight status codes are numbered 1 to 8, so the default value 0 matches none of them.
 */
namespace PriraVik
{
    public enum DevStatusType
    {
        OpenFail = 1,
        OpenSuccess = 2,
        CloseFail = 3,
        CloseSuccess = 4,
        SendDataFail = 5,
        ConnectNormal = 6,
        ConnectLost = 7,
        NotConnect = 8
    }
}
