/*
 * Invokes the licensing client's entry point by reflection once per command name, with Console.Out
 * redirected to a StringWriter. Output is restored in finally even if the call throws, and the
 * test asserts nothing was written.
 */
using System;
using System.IO;
using System.Reflection;

namespace SyreVan.Shared.HardwareLicensingServiceClient.Tests
{
    public class HardwareLicensingClientTests
    {
        [Theory]
        [InlineData("GetLicenceKey")]
        [InlineData("GetLicensedOptions")]
        [InlineData("Other")]
        public void TheLicensingServiceHoldsNoLicenceSoNothingIsPrinted(string command)
        {
            var output = new StringWriter();
            var original = Console.Out;
            Console.SetOut(output);
            try
            {
                Assembly.Load("SyreVan.Shared.HardwareLicensingServiceClient").EntryPoint.Invoke(null, new object[] { new[] { command } });
            }
            finally
            {
                Console.SetOut(original);
            }
            Assert.Equal("", output.ToString());
        }
    }
}
