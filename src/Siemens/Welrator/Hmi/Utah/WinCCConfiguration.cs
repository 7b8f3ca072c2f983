using System;
using System.Reflection;

namespace Siemens.Welrator.Hmi.Utah
{
    /// <summary>
    ///This class contains constants important for WinCC flexible
    /// </summary>
    internal static class WinCCConfiguration
    {
        // Versiontype fixing
        public const string VersionTypeWinCCFlexible = "V";
        //
        // Constants for the registry keys
        //

        private const string versionIndependentName = "WELRATOR WinCC flexible";

        /// <summary>
        /// This name is the last segment of both the AutSW path and the direct path, so changing it
        /// moves both registry locations.
        /// </summary>
        private const string registryKeyNameWinCCFlexible = "WinCC flexible 2008";

        /// <summary>
        /// Same text as versionIndependentName, but kept as a separate constant because only this
        /// one goes into registry paths.
        /// </summary>
        private const string registryKeyNameWinCCFlexibleVersionIndependent = "WELRATOR WinCC flexible";

        private const string registryKeyNameWinCCFlexibleMicro = "WinCC flexible 2008 Micro";

        // Note: Copy right notice is the same for all products
        private const string copyRight = "Copyright © 2004-2011, Siemens AG. All rights reserved.";

        // Constants for the registry keys and values
        private const string registryKeyAutSW = "AutSW";
        /// <summary>
        /// This is a static field, not a const, so it is initialized in declaration order. It must
        /// stay above every initializer that builds a path from it (the language, trace, assemblies
        /// and program paths and the ProAgent key); moved below them, those paths would start with
        /// "\\" instead of "SOFTWARE\\SIEMENS".
        /// </summary>
        private static string registrySiemensFolder = "SOFTWARE\\SIEMENS";

        private const string nameOfCacheFolder = "Caches";

        // for STEP 7 integration
        private const string step7SubKey = "STEP7";
        private const string step7VersionEntry = "STEP7_Version";


        // Constants for the registry keys used by PCS7
        public const string RegProductDefaultVersion = "V1.4";

        /// <summary>
        /// Built once at type initialization, for example "SOFTWARE\\SIEMENS\\WELRATOR WinCC
        /// flexible\\1.4\\LanguageSettings"; later changes to the folder field do not update it.
        /// </summary>
        public static string RegKeyCurrentUserLanguageSettings = RegistryKeyPathWinCCFlexibleVersionIndependent +
            "\\1.4\\LanguageSettings";

        public static string RegValCurrentUserLanguage = "UserDefinedLanguage";
        public static string RegValCurrentUserLanguageStep7Integrated = "UserDefinedLanguageStep7Integrated";
        public static string RegValCurrentUserExplicitSetLanguageStandAlone = "UserExplicitSetLanguageStandalone";
        public static string RegValCurrentUserLastEdition = "LastEdition";

        // ProAgent Registry keys and values
        public static string RegKeyLocalMachineWinCCflexible2007 = RegistryKeyPathWinCCFlexibleAutSW;

        public static string RegValLocalMachineInstalledLanguages = "InstalledLanguages";
        public static string RegValLocalMachineStartLanguage = "StartLanguage";
        public static string RegValLocalMachineEdition = "EditionSelection";
        public static string RegValLocalMachineInstallationStatus = "InstallationStatus";
        public static string RegValLocalMachineOnlineHelpInstallationStatus = "Help";
        public static string RegValLocalMachineProAgentInstallationStatus = "ProAgent";


        public static string ProAgentDisplayName = "ProAgent";

        // Important registry keys for tracing
        private static string regKeyTraceRegistryPath = RegistryKeyPathWinCCFlexibleVersionIndependent +
            "\\1.4\\Trace";

        /// <summary>
        /// These paths are nested: the assemblies path lies below the trace path, which lies below
        /// the program path; all three share the version segment "1.4".
        /// </summary>
        private static string regKeyAssembliesRegistryPath = RegistryKeyPathWinCCFlexibleVersionIndependent +
            "\\1.4\\Trace\\Assemblies";

        private static string regKey_UtahProgramRegistryPath = RegistryKeyPathWinCCFlexibleVersionIndependent +
            "\\1.4";

        /// <summary>
        /// Convenience access to the assembly's attributes
        /// </summary>
        static private AssemblyProductAttribute product;

        /// <summary>
        /// Starts as null and is set by the static constructor, which runs after all static field
        /// initializers.
        /// </summary>
        static private string winCCFlexibleCurrentVersion = null;

        /// <summary>
        /// static constructor.
        /// </summary>
        static WinCCConfiguration()
        {
            // The executing assembly must carry an AssemblyProductAttribute. Otherwise the lookup
            // returns null, the next line throws, and the whole class fails type initialization.
            product = (AssemblyProductAttribute)GetAssemblyAttribute(
                Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));

            winCCFlexibleCurrentVersion = product.Product;
        }

        static private object GetAssemblyAttribute(Assembly assembly, Type attrType)
        {
            // Inherited attributes are not searched. The first match wins, and subclasses of
            // attrType also match.
            foreach (var attribute in assembly.GetCustomAttributes(false))
            {
                if (attrType.IsAssignableFrom(attribute.GetType()) == true)
                {
                    return attribute;
                }
            }
            // Null signals that no attribute was found; callers must handle it themselves.
            return null;
        }

        public static string CopyRight
        {
            get { return copyRight; }
        }

        public static string VersionIndependentName
        {
            get { return versionIndependentName; }
        }

        public static string WinCCFlexibleCurrentVersion
        {
            get { return winCCFlexibleCurrentVersion; }
        }

        public static string RegistryKeyNameWinCCFlexible
        {
            get { return registryKeyNameWinCCFlexible; }
        }

        public static string RegistryKeyNameWinCCFlexibleMicro
        {
            get { return registryKeyNameWinCCFlexibleMicro; }
        }


        public static string RegistrySiemensFolder
        {
            get { return registrySiemensFolder; }
        }

        /// <summary>
        /// Registry location of the selected WinCC flexible version below AutSW.
        /// </summary>
        /// <returns>Returns registry key path in Local_Machine's hive concerning self</returns>
        public static string RegistryKeyPathWinCCFlexibleAutSW
        {
            // Built on each call, for example "SOFTWARE\\SIEMENS\\AutSW\\WinCC flexible 2008".
            get { return registrySiemensFolder + "\\" + registryKeyAutSW + "\\" + registryKeyNameWinCCFlexible; }
        }

        /// <returns>Returns registry key path in Local_Machine's hive concerning self</returns>
        public static string RegistryKeyPathAutSW
        {
            get { return registrySiemensFolder + "\\" + registryKeyAutSW; }
        }

        /// <returns>Returns registry key path in Local_Machine's hive concerning WinCC flexible version independent files</returns>
        public static string RegistryKeyPathWinCCFlexibleVersionIndependent
        {
            // Same result as the static paths above, but built fresh on every call, for example
            // "SOFTWARE\\SIEMENS\\WELRATOR WinCC flexible".
            get { return registrySiemensFolder + "\\" + registryKeyNameWinCCFlexibleVersionIndependent; }
        }

        /// <returns>Returns registry key path in Local_Machine's hive concerning self</returns>
        public static string RegistryKeyPathWinCCFlexible
        {
            get { return registrySiemensFolder + "\\" + registryKeyNameWinCCFlexible; }
        }

        /// <summary>
        /// Registry location of STEP 7 Integration
        /// </summary>
        /// <returns>Returns registry key path in Local_Machine's hive concerning STEP 7</returns>
        public static string RegistryKeyPathStep7
        {
            // Gives "SOFTWARE\\SIEMENS\\STEP7"; the version is read from the value named by
            // RegistryEntryStep7Version under this key.
            get { return registrySiemensFolder + "\\" + step7SubKey; }
        }

        /// <summary>
        /// Registry entry to the STEP 7 version (bMinor)
        /// </summary>
        public static string RegistryEntryStep7Version
        {
            get { return step7VersionEntry; }
        }

        public static string SubFolderCaches
        {
            get { return nameOfCacheFolder; }
        }

        /// <summary>
        /// Returns the registry path where the trace settings are stored.
        /// </summary>
        public static string RegKeyTraceRegistryPath
        {
            get { return regKeyTraceRegistryPath; }
        }

        /// <summary>
        /// Returns the registry path for the assemblies trace settings.
        /// </summary>
        public static string RegKeyAssembliesRegistryPath
        {
            get { return regKeyAssembliesRegistryPath; }
        }

        /// <summary>
        /// Returns the registry path for the main program settings.
        /// </summary>
        public static string RegKey_UtahProgramRegistryPath
        {
            get { return regKey_UtahProgramRegistryPath; }
        }


        /// <summary>
        /// The application setting keys are plain strings compared by name, so renaming one breaks
        /// the match with existing configuration files.
        /// </summary>
        public static string AppSettingKey_Edition
        {
            get { return "Edition"; }
        }

        public static string AppSettingKey_AllowHmiGarbageCollectorTest
        {
            get { return "AllowHmiGarbageCollectorTest"; }
        }

        public static string AppSettingKey_ES2RT_SaveOnDemandThreshold
        {
            get { return "ES2RT_SaveOnDemandThreshold"; }
        }

        public static string AppSettingKey_CBA_ComMerger
        {
            get { return "CBA.ComMerger"; }
        }

        public static string AppSettingKey_AllowHmiObjectExplorer
        {
            get { return "AllowHmiObjectExplorer"; }
        }

        public static string AppSettingKey_AllowHmiDataAccessDump
        {
            get { return "AllowHmiDataAccessDump"; }
        }

        public static string AppSettingKey_HmiDataAccess_DumpObjects
        {
            get { return "HmiDataAccess.DumpObjects"; }
        }

        public static string AppSettingKey_HmiDataAccess_DumpLoadedCons
        {
            get { return "HmiDataAccess.DumpLoadedCons"; }
        }

        public static string AppSettingKey_HmiDataAccess_DumpQueryResults
        {
            get { return "HmiDataAccess.DumpQueryResults"; }
        }

        public static string AppSettingKey_AllowHmiObjectCollectionDump
        {
            get { return "AllowHmiObjectCollectionDump"; }
        }

        public static string AppSettingKey_AllowEventMulticasterDump
        {
            get { return "AllowEventMulticasterDump"; }
        }

        public static string AppSettingKey_EventMulticaster_DumpListeners
        {
            get { return "EventMulticaster.DumpListeners"; }
        }

        public static string AppSettingKey_BackgroundCompile_DeltaSteps
        {
            get { return "BackgroundCompile_DeltaSteps"; }
        }

        public static string AppSettingKey_EnableSmartStart
        {
            get { return "EnableSmartStart"; }
        }

        public static string AppSettingKey_EnableSimotionTOExtender
        {
            get { return "EnableSimotionTOExtender"; }
        }

        public static string AppSettingKey_EnableChangeLogSilent
        {
            // The key text carries a "Key" prefix that the property name does not have;
            // configuration files must use the text as written here.
            get { return "KeyEnableChangeLogSilent"; }
        }

        public static string AppSettingKey_GMFP2
        {
            get { return "GMFP2"; }
        }

        public static string AppSettingKey_LoopBreakerEnabled
        {
            get { return "LoopBreakerEnabled"; }
        }

        public static string AppSettingKey_BitmapDuplication
        {
            get { return "BitmapDuplication"; }
        }

        public static string AppSettingKey_DisableBitmapsToSmallestPixelFormat
        {
            get { return "DisableBitmapsToSmallestPixelFormat"; }
        }

        public static string AppSettingKey_NewImageMaxSizeMode
        {
            get { return "NewImageMaxSizeMode"; }
        }
    }
}
