/*
 * Checks that UnhandledExceptionLogger writes only when its registry value is set under
 * HKEY_CURRENT_USER, using a key and value name that are unique to each run.
 */
using System;
using System.IO;
using Microsoft.Win32;
using ShareUtilityLib;
using Xunit;

namespace Tests.MusicGadget
{
    public class UnhandledExceptionLoggerTests
    {
        [Fact]
        public void WritesOnlyOnceTheRegistryValueIsSet()
        {
            string root = @"Software\Tests.MusicGadget";
            string keyPath = root + @"\" + Guid.NewGuid().ToString("N");
            string valueName = "EnableLog" + Guid.NewGuid().ToString("N");
            // The test expects the log file to be named after the value, in the temp folder.
            string log = Path.Combine(Path.GetTempPath(), valueName + ".log");
            try
            {
                UnhandledExceptionLogger off = new UnhandledExceptionLogger(keyPath, valueName);
                // With the key absent, logging stays off and WriteLine creates no file.
                off.CheckAndEnableLogging();
                off.WriteLine("not logged");
                Assert.False(File.Exists(log));

                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
                {
                    key.SetValue(valueName, 1);
                }
                // A new logger is built after the value is set, so its check sees the value; the
                // log must then hold exactly the one written line.
                UnhandledExceptionLogger on = new UnhandledExceptionLogger(keyPath, valueName);
                on.CheckAndEnableLogging();
                on.WriteLine("logged");
                Assert.Equal("logged", Assert.Single(File.ReadAllLines(log)));
            }
            finally
            {
                // Passing false lets the cleanup succeed even when the key was never created.
                Registry.CurrentUser.DeleteSubKeyTree(root, false);
                File.Delete(log);
            }
        }
    }
}
