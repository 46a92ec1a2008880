/*
 * Lock and unlock codes 1 and 2; the default 0 names neither.
 */
namespace PriraVik
{
    public enum LockHostType
    {
        Lock = 1,
        Unlock = 2
    }
}
