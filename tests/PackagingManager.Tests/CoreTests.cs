/*
 * Checks that Licensing.GetLicenseStatus can be called without throwing and returns a status other
 * than LicenseValid.
 */
using Synoro.Core;
using Xunit;

namespace PackagingManager.Tests
{
    public class CoreTests
    {
        [Fact]
        public void WrapperLoadsTheEngineAndNoLicenceIsValid()
        {
            Assert.NotEqual(LicenseStatus.LicenseValid, Licensing.GetLicenseStatus());
        }
    }
}
