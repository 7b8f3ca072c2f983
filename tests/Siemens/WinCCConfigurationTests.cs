/*
 * Pins the registry key paths and the version string that WinCCConfiguration exposes.
 */
using System.Reflection;
using Siemens.Welrator.Hmi.Utah;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Xunit;

namespace Tests.Siemens
{
    public class WinCCConfigurationTests
    {
        [Fact]
        public void RegistryPathsAreBuiltBelowTheSiemensFolder()
        {
            // Three of the expected paths extend this program key with subkeys, and
            // Trace\Assemblies nests below Trace.
            const string program = "SOFTWARE\\SIEMENS\\WELRATOR WinCC flexible\\1.4";
            Assert.Equal(program + "\\LanguageSettings", WinCCConfiguration.RegKeyCurrentUserLanguageSettings);
            Assert.Equal(program, WinCCConfiguration.RegKey_UtahProgramRegistryPath);
            Assert.Equal(program + "\\Trace", WinCCConfiguration.RegKeyTraceRegistryPath);
            Assert.Equal(program + "\\Trace\\Assemblies", WinCCConfiguration.RegKeyAssembliesRegistryPath);
            Assert.Equal("SOFTWARE\\SIEMENS\\AutSW\\WinCC flexible 2008", WinCCConfiguration.RegistryKeyPathWinCCFlexibleAutSW);
            // The property named for 2007 is expected to return the same path as the AutSW one.
            Assert.Equal(WinCCConfiguration.RegistryKeyPathWinCCFlexibleAutSW, WinCCConfiguration.RegKeyLocalMachineWinCCflexible2007);
        }

        [Fact]
        public void CurrentVersionIsTheAssemblysProduct()
        {
            // The expected version is the product attribute of the assembly that holds
            // MediaPlayer.
            var product = typeof(MediaPlayer).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            Assert.Equal(product, WinCCConfiguration.WinCCFlexibleCurrentVersion);
        }
    }
}
