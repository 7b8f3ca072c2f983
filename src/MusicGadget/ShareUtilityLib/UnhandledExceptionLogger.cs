using System;
using System.IO;
using Microsoft.Win32;

namespace ShareUtilityLib
{
    /// <summary>
    /// A log that is on only while a registry value under HKEY_CURRENT_USER is set. While on, it
    /// also records unhandled exceptions. It is written to the temp folder as the value's name
    /// plus ".log", e.g. %TEMP%\EnableMusicGadgetLog.log.
    /// </summary>
    public class UnhandledExceptionLogger
    {
        string sRegistryKeyPath;
        string sValueName;
        string sLogFilePath;
        bool bIsLogging = false;
        object xLock = new object();

        public UnhandledExceptionLogger(string registryKeyPath, string valueName)
        {
            sRegistryKeyPath = registryKeyPath;
            sValueName = valueName;
            sLogFilePath = Path.Combine(Path.GetTempPath(), valueName + ".log");
        }

        /// <summary>
        /// Turns logging on if the value exists under the key; otherwise nothing changes.
        /// </summary>
        public void CheckAndEnableLogging()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(sRegistryKeyPath))
            {
                if (key == null || key.GetValue(sValueName) == null)
                {
                    return;
                }
            }
            if (!bIsLogging)
            {
                bIsLogging = true;
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            }
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            WriteLine("Unhandled exception: " + e.ExceptionObject);
        }

        /// <summary>
        /// Appends the text as a line while logging is on. A log that cannot be written (for
        /// example held by another instance) loses the line.
        /// </summary>
        public void WriteLine(string text)
        {
            if (!bIsLogging)
            {
                return;
            }
            lock (xLock)
            {
                try
                {
                    File.AppendAllText(sLogFilePath, text + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
