/*
 * Message kinds take each value from 0 through 27 once, with no gaps; UnKnow is 0 and so is the
 * default.
 */
namespace PriraVik
{
    public enum MSGType
    {
        UnKnow,
        LockHost,
        ShowMessageDialog,
        TaskBarValue,
        ShowInputDialogForJM,
        CloseProgressDialogForJM,
        CloseProgressDialogCheck,
        AutorModule,
        CheckCodeModule,
        DataqProcessingModule,
        CydeVoModule,
        JMModule,
        NorviRioModule,
        OterModule,
        /// <summary>
        /// Declared before the member set to 14, so declaration order and numeric order differ
        /// here.
        /// </summary>
        JMZCModule = 15,
        ShowMSGLockMessage = 14,
        ShowMSGPayWeb = 16,
        /// <summary>
        /// Implicit numbering resumes after 16, giving 17 through 21 up to ShowMSGDevUpdate.
        /// </summary>
        ShowMSGToRegister48,
        ShowMSGVersion,
        ShowMSGOpenFile,
        ShowMSGCloseWindow,
        ShowMSGDevUpdate,
        打印日志 = 22,
        MSG_TYPE_MC2250CARDID = 23,
        MSG_TYPE_GPSSJUPDATE = 24,
        MSG_TYPE_GJSJUPDATE = 25,
        MSG_TYPE_OPENGPSONLINE = 26,
        MSG_TYPE_OPENGJSJ = 27
    }
}
