/*
 * Holds one integer type value, carried as PayResultEntity's content.
 */
namespace BranoVik
{
    public class ContentData
    {
        public int type;
    }
}
