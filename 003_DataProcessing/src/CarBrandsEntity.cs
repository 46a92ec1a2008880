/*
 * Holds one car maker's brand name, numeric BrandID and continent.
 */
namespace DataProcessing
{
    /// <summary>
    /// 整车厂商实体
    /// </summary>
    public class CarBrandsEntity
    {
        public string Brand;
        public int BrandID;
        public string continent;
    }
}
