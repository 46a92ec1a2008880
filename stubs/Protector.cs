// Stand-in for the string protector that hid this product's texts. Nothing is decoded: every
// hidden string is empty, and the start-up call does nothing.
namespace btFy13pd5uf4WC4h18
{
    internal static class kgbOBx7BanbFa22Hp9
    {
        internal static string ol99ukmDA(int id)
        {
            return string.Empty;
        }
    }
}

namespace cJxwT5Abi5ieaPFhYb
{
    internal static class VGBw0HDkD6ecRxNgrT
    {
        internal static void XXvYI72zTvJD2()
        {
        }
    }
}
