/*
 * Builds folder paths for the application and creates the folders on demand. Hot-save folders sit
 * under the roaming ApplicationData folder, while data sets and temporary files sit under
 * LocalApplicationData, each below a "TorteDex Sensor Explorer" folder. Help supplements resolve
 * next to the executing assembly. Before returning, each public getter that returns a storage
 * folder runs its Ensure helpers so the directory exists, then rebuilds the same path it just
 * checked.
 */
using System;
using System.IO;
using System.Reflection;

namespace TorteDex.SensorExplorer
{
    internal class AppUtils
    {
        /// <summary>
        /// Subfolder name under the roaming program folder; it holds one directory per hot-save
        /// category.
        /// </summary>
        private const string HotSaveRootName = "HotSave";
        /// <summary>
        /// Top-level folder name shared by both the roaming and the local storage roots.
        /// </summary>
        private const string ProgramName = "TorteDex Sensor Explorer";
        /// <summary>
        /// Gets an absolute path to a file given an application relative location
        /// </summary>
        public static string GetAbsolutePath(string appRelativeLocation)
        {
            // Grab the directory where the current assembly is located
            var assemblyPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

            // GetDirectoryName returns null for a root path, so the method throws here instead of
            // combining with null.
            if (assemblyPath == null)
            {
                throw new Exception("Unable to resolve the application's root directory.");
            }

            // Combine the assembly path and the app relative location
            return System.IO.Path.Combine(assemblyPath, appRelativeLocation);
        }

        /// <summary>
        /// For example, "CalParams" yields ApplicationData\TorteDex Sensor
        /// Explorer\HotSave\CalParams. The HotSave root is created before the category folder, so
        /// both exist when the path is returned.
        /// </summary>
        public static string GetHotSaveFolder(string systemName)
        {
            EnsureHotSaveRootExists();
            EnsureHotSaveDirectoryExists(systemName);

            // Grad application data path
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            return System.IO.Path.Combine(appData, ProgramName, HotSaveRootName, systemName);
        }

        /// <summary>
        /// Returns LocalApplicationData\TorteDex Sensor Explorer\DataSets, first creating the
        /// program folder and then DataSets if either is missing.
        /// </summary>
        public static string GetDataSetStorageLocation()
        {
            const string dataSetStorageFolder = "DataSets";
            EnsureLocalRootSaveLocationExists();
            EnsureLocalStorageLocationExists(dataSetStorageFolder);

            // Grad application data path
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            return System.IO.Path.Combine(appData, ProgramName, dataSetStorageFolder);
        }

        /// <summary>
        /// Follows the same pattern as the data-set location, for the Temp subfolder.
        /// </summary>
        public static string GetTempStorageLocation()
        {
            const string tempFileSaveLoc = "Temp";
            EnsureLocalRootSaveLocationExists();
            EnsureLocalStorageLocationExists(tempFileSaveLoc);

            // Grad application data path
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            return System.IO.Path.Combine(appData, ProgramName, tempFileSaveLoc);
        }

        /// <summary>
        /// Resolves against the assembly directory, not the user profile, and creates nothing.
        /// </summary>
        public static string GetHelpSupplementaryFilesLocation()
        {
            return GetAbsolutePath("Supplement");
        }

        private static void EnsureLocalRootSaveLocationExists()
        {
            // Grad application data path
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            var fullPath = System.IO.Path.Combine(appData, ProgramName);
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
        }

        /// <summary>
        /// storageLocationName is placed one level below the program folder in
        /// LocalApplicationData.
        /// </summary>
        private static void EnsureLocalStorageLocationExists(string storageLocationName)
        {
            // Grad application data path
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            var fullPath = System.IO.Path.Combine(appData, ProgramName, storageLocationName);
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
        }

        private static void EnsureHotSaveRootExists()
        {
            // Grad application data path
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            var fullPath = System.IO.Path.Combine(appData, ProgramName, HotSaveRootName);
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
        }

        /// <summary>
        /// Creates the per-category folder below HotSave; GetHotSaveFolder runs
        /// EnsureHotSaveRootExists before this.
        /// </summary>
        private static void EnsureHotSaveDirectoryExists(string systemName)
        {
            // Grad application data path
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            var fullPath = System.IO.Path.Combine(appData, ProgramName, HotSaveRootName, systemName);
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
        }
    }
}
