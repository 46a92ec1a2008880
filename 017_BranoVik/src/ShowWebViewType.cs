/*
 * Declares an enum naming three kinds of web view display.
 */
namespace BranoVik
{
    public enum ShowWebViewType
    {
        /// <summary>
        /// First member is zero, so default(ShowWebViewType) equals this.
        /// </summary>
        ShowWebViewType_None,
        ShowWebViewType_Pay,
        ShowWebViewType_Real
    }
}
