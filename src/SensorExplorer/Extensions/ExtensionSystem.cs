/*
 * Loads plug-in assemblies from an Extensions folder beside the running assembly and registers the
 * sensor packages they expose. Initialize must run before Run, because scanning logs through the
 * logger and registers into the element repository that Initialize fetches. Each DLL must contain
 * a type named after the file plus ".Extension". That type is created with a parameterless
 * constructor, kept in the extension list, and asked for its ISensorPackageV1 objects, which go
 * into the repository under the device package type id.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.Model.Logging;
using TorteDex.SensorExplorer.Model.SystemModule;
using TorteDex.SensorExplorer.Model.Windowing;

namespace TorteDex.SensorExplorer.Extensions
{
    using Common = TorteDex.SensorExplorer.Model.Common;

    class ExtensionSystem : ISystemModule
    {
        private readonly List<IExtension> _extensions = new List<IExtension>();
        private ILogger _logger;
        private IElementRepository _elementRepo;

        public void Initialize(ISeServiceProvider serviceBank)
        {
            _logger = serviceBank.RetrieveService<ILogger>();
            _elementRepo = serviceBank.RetrieveService<IElementRepository>();
        }

        public void Run()
        {
            ScanForExtensions();
        }

        public void Stop()
        {
        }

        public void Deinitialize()
        {
        }

        public object[] GetAuxiliaryInterfaces()
        {
            return null;
        }

        private void ScanForExtensions()
        {
            // The folder path comes from the first module's full path, so it sits next to the
            // executing assembly. It is created when missing, so the scan finds an empty folder
            // instead of failing.
            var directorySe = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            var directoryExtensions = Path.Combine(directorySe, "Extensions");
            if (!Directory.Exists(directoryExtensions))
            {
                Directory.CreateDirectory(directoryExtensions);
            }
            string[] matchingFiles = Directory.GetFiles(Path.Combine(directorySe, "Extensions"), "*.dll");
            foreach (var extensionDllPath in matchingFiles)
            {
                System.Type ext = null;
                string classname = null;
                try
                {
                    // This loads the .NET library and finds the `extension` class
                    Assembly extLib = Assembly.LoadFrom(extensionDllPath);
                    if (extLib != null)
                    {
                        // For example, "Foo.dll" must contain the type "Foo.Extension". GetType
                        // returns null when no such type exists.
                        classname = Path.GetFileNameWithoutExtension(extensionDllPath) + ".Extension";
                        ext = extLib.GetType(classname);
                    }
                }
                catch (System.Exception e)
                {
                    _logger.AppendLog(LogLevel.ERROR, this, string.Format("Unable to load extension file {0}. Reason: {1}", extensionDllPath, e));
                }
                // Creation has its own try block, so a failure in one file is logged and the loop
                // moves on. If loading threw, ext stays null and the warning below is logged as
                // well.
                try
                {
                    if (ext != null)
                    {
                        // The cast throws if the type does not implement IExtension, and the catch
                        // below logs that as an error.
                        IExtension extension = (IExtension)System.Activator.CreateInstance(ext);
                        _extensions.Add(extension);

                        ExtractAllExtensionInterfaces( extension );

                        _logger.AppendLog(LogLevel.INFO, this, string.Format("Loaded extension {0}.", extension.ExtensionPackageName));
                    }
                    else
                    {
                        _logger.AppendLog(LogLevel.WARNING, this, string.Format("Expected to find a class named {0} in the extension file {1} but it was not found.", classname, extensionDllPath));
                    }
                }
                catch (System.Exception e)
                {
                    _logger.AppendLog(LogLevel.ERROR, this, string.Format("Unable to load extension file {0}. Reason: {1}", extensionDllPath, e));
                }
            }
        }

        private void ExtractAllExtensionInterfaces( IExtension extension )
        {
            //Extract sensor packages
            object[] sensorInterfaces = extension.RetrieveExtensions(typeof(ISensorPackageV1));
            // A null result means the extension offers no sensor packages.
            if (sensorInterfaces != null)
            {
                foreach (var extPackage in sensorInterfaces)
                {
                    _elementRepo.RegisterElement(Common.DevicePackageTypeId, extPackage, null);
                }
            }
        }
    }
}
