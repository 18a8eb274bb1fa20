/*
 * Invokes the activator program's entry point in-process by reflection and checks its integer exit
 * code. It returns 0 with none, one or two dash arguments, and 1 with a key, code and temp-file
 * path, after which that file still exists.
 */
using System.Reflection;

namespace SyreVan.Licences.Activator.Tests
{
    public class ActivatorTests
    {
        private static int Run(params string[] args) =>
            (int)Assembly.Load("SyreVan.Licences.Activator").EntryPoint.Invoke(null, new object[] { args });

        [Fact]
        public void FewerThanTwoArgumentsInitialiseAndSucceed()
        {
            Assert.Equal(0, Run());
            Assert.Equal(0, Run("KEY"));
        }

        [Fact]
        public void AnUnlockThatTheLicensingServiceRefusesFails()
        {
            var marker = System.IO.Path.GetTempFileName();
            Assert.Equal(1, Run("USERKEY", "UNLOCKCODE", marker));
            Assert.True(System.IO.File.Exists(marker));
            Assert.Equal(0, Run("-", "-"));
        }
    }
}
