/*
 * Three display modes numbered 1 to 3; the default 0 names none.
 */
namespace PriraVik
{
    public enum ShowType
    {
        Normal = 1,
        Max = 2,
        Min = 3
    }
}
