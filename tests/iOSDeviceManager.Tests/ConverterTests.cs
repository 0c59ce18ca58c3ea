/*
 * Checks how product identifiers map to model names and processor details, and how recovery-mode
 * values map back to a product. The converter tests start the local name-map server first, so
 * lookups that fall past the built-in table can read the downloaded map. The recovery search needs
 * no setup.
 */
using ComHelper.DataType;
using iOSDeviceManager.Connect;
using iOSDeviceManager.Helper;
using Xunit;

namespace Tests
{
    public class ProductTypeModelConverterTests
    {
        public ProductTypeModelConverterTests()
        {
            // Serve is empty; calling it only forces the NameMap static setup to run before any
            // converter call.
            NameMap.Serve();
        }

        [Fact]
        public void ModelComesFromTheBuiltInTableThenTheDownloadedMapThenThePrefix()
        {
            string simple;
            // Each source is checked in turn: a built-in entry, then entries only the downloaded
            // map supplies, then an unknown identifier cut to its leading letters, so Gadget7,1
            // gives Gadget.
            Assert.Equal("iPhone 7", ProductTypeModelConverter.ModelFromProductType("iPhone9,1"));
            Assert.Equal("Apple TV 4G", ProductTypeModelConverter.ModelFromProductType("AppleTV5,3", out simple));
            Assert.Equal("HomePod", ProductTypeModelConverter.ModelFromProductType("AudioAccessory1,1"));
            Assert.Equal("Apple TV 4K", ProductTypeModelConverter.ModelFromProductType("AppleTV6,2"));
            Assert.Equal("Gadget", ProductTypeModelConverter.ModelFromProductType("Gadget7,1"));
        }

        [Theory]
        [InlineData("iPhone10,3", "Apple A11 Bionic")]
        [InlineData("iPad5,1", "Apple A8")]
        [InlineData("iPad5,4", "Apple A8X")]
        [InlineData("iPod5,1", "Apple A5")]
        [InlineData("AudioAccessory1,1", "Apple A8")]
        public void CpuInfoComesFromTheFamilyRulesOrTheHardwareList(string productType, string processor)
        {
            string cpu, frequency;
            int cores;
            // Every row must also yield a positive core count; the frequency is not checked.
            ProductTypeModelConverter.CPUInfoFromProductType(productType, out cpu, out cores, out frequency);
            Assert.Equal(processor, cpu);
            Assert.True(cores > 0);
        }

        [Fact]
        public void RecoveryHardwareListIsReadFromTheDownloadedMap()
        {
            string cpu, frequency;
            int cores;
            ProductTypeModelConverter.CPUInfoFromProductType("AudioAccessory1,1", out cpu, out cores, out frequency);
            NSArray list = ProductTypeModelConverter.GetRecoveryHardwareList();
            Assert.Equal("AudioAccessory1,1", ((NSDictionary)Assert.Single(list)).TryGetString("ProductType"));
        }
    }

    public class RecoverySearchTests
    {
        [Fact]
        public void ExactRecoveryTypeThenBoardAndChipElseNull()
        {
            // With board and chip at 99, only the exact type can match. 0xDEAD matches no type, so
            // board 0 with chip 0x8930 decides. The last call matches neither and must give null
            // rather than throw.
            Assert.Equal("iPhone1,2", RecoverySearch.FindRecoveryInfo(0x4008900, 99, 99).productType);
            Assert.Equal("iPhone3,1", RecoverySearch.FindRecoveryInfo(0xDEAD, 0, 0x8930).productType);
            Assert.Null(RecoverySearch.FindRecoveryInfo(0xDEAD, 77, 0x1234));

            // Each row of one product family carries its own board and key.
            Assert.Equal("iPad8,5", RecoverySearch.FindRecoveryInfo(0x8008027, 8, 0x8027).productType);
            // These rows share chip 0x8027, so the board and type have to pick the row.
            Assert.Equal("iPad8,3", RecoverySearch.FindRecoveryInfo(0xE008027, 14, 0x8027).productType);
            Assert.Equal("iPad8,6", RecoverySearch.FindRecoveryInfo(0x18008027, 24, 0x8027).productType);
        }
    }
}
