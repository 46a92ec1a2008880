/*
 * Two device kinds numbered 1 and 2; the default 0 names neither.
 */
namespace PriraVik
{
    public enum DevType
    {
        Serial = 1,
        USB = 2
    }
}
