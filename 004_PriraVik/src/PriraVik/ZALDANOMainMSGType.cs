namespace PriraVik
{
    public enum ZALDANOMainMSGType
    {
        /// <summary>
        /// Implicit numbering from 0, so default(ZALDANOMainMSGType) is MSGTypePayResult_NONE.
        /// </summary>
        MSGTypePayResult_NONE,
        MSGTypePayResult_CANCELL,
        MSGTypePayResult_OK,
        MSGTypeMsgForStr
    }
}
