/*
 * Two connect codes, 1 and 2; the default 0 names neither.
 */
namespace PriraVik
{
    public enum ZALDANOConnetType
    {
        ConnetDev = 1,
        OffConnetDev = 2
    }
}
