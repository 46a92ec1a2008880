using System;
using System.Collections.Generic;
using System.IO;
using DataProcessing;
using Xunit;

namespace DraleRix.Tests
{
    /// <summary>
    /// The brand/chip panel reads its two shipped data files through CarInfoEntity.getList.
    /// </summary>
    public class CarInfoEntityTests
    {
        private static string ReadShipped(string name)
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "DataProcessing", name));
        }

        [Fact]
        public void ShippedFilesGiveBrandsAndTheCarTypesWithChipsOfEachBrand()
        {
            CarInfoEntity carInfo = new CarInfoEntity();
            List<CarBrandsEntity> brands = carInfo.getList<CarBrandsEntity>(ReadShipped("CarBrands.json"));
            List<CarTypeAndChipEntity> carTypes = carInfo.getList<CarTypeAndChipEntity>(ReadShipped("CarTypeAndChip.json"));

            Assert.NotEmpty(brands);
            Assert.All(brands, b => Assert.False(string.IsNullOrEmpty(b.Brand)));
            // Every brand button lists at least one car type with chip rows, and every car type
            // belongs to a listed brand.
            Assert.All(brands, b => Assert.Contains(carTypes, c => c.BrandID == b.BrandID && c.ChipInfoList != null && c.ChipInfoList.Count > 0));
            Assert.All(carTypes, c => Assert.Contains(brands, b => b.BrandID == c.BrandID));
            Assert.All(carTypes, c => Assert.All(c.ChipInfoList, chip => Assert.False(string.IsNullOrEmpty(chip.ChipType))));
        }

        [Theory]
        [InlineData("not json")]
        [InlineData("{\"Brand\":\"Toyota\",\"BrandID\":1}")]
        [InlineData("[{\"BrandID\":\"one\"}]")]
        public void BadTextGivesNoList(string text)
        {
            Assert.Null(new CarInfoEntity().getList<CarBrandsEntity>(text));
        }
    }
}
