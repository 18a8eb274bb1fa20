/*
 * Checks that LmxLicenseProvider, attached to a type through LicenseProviderAttribute, is what
 * LicenseManager.Validate consults: a type with the expected private fields is checked out and
 * refused, and a type without them is rejected before any checkout.
 */
using System.ComponentModel;

namespace SelroVik.Tests
{
    public class LmxLicenseProviderTests
    {
        [LicenseProvider(typeof(LmxLicenseProvider))]
        private class LicensedFeature
        {
            /// <summary>
            /// The provider reads these private values by reflection; the second test shows that a
            /// type without them fails with a field-reading error.
            /// </summary>
            private string strFeatureName = "speech";
            private int nMajorVer = 1;
            private int nMinorVer = 0;
            private int nCount = 1;
        }

        [LicenseProvider(typeof(LmxLicenseProvider))]
        private class FeatureWithoutLicenceFields
        {
        }

        [Fact]
        public void Validate_ChecksOutTheFeature_AndTheLicenceManagerRefusesIt()
        {
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(LicensedFeature), new LicensedFeature()));

            using var licence = new LmxLicense(typeof(LicensedFeature), new LicensedFeature());
            Assert.Equal(LMX_STATUS.LMX_LICENSE_NOT_FOUND, licence.LmxStat);
        }

        [Fact]
        public void Validate_OfATypeWithoutTheLicenceFields_Throws()
        {
            var exception = Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(FeatureWithoutLicenceFields), new FeatureWithoutLicenceFields()));
            Assert.Equal("Unable to get fields' values!", exception.Message);
        }
    }
}
