using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TorteDex.SensorExplorer.Properties {
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase {
        private static Settings defaultInstance =
            ((Settings) (Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        #region User Settings

        [DebuggerNonUserCode]
                [DefaultSettingValue("100")]
                [UserScopedSettingAttribute()]
        public int GraphUpdateRate {
            get { return ((int) (this["GraphUpdateRate"])); }
            set { this["GraphUpdateRate"] = value; }
        }

        [DefaultSettingValue("NOT_SET")]
        [UserScopedSetting]
        [DebuggerNonUserCode]
        public string DefaultComPort {
            get { return ((string) (this["DefaultComPort"])); }
            set { this["DefaultComPort"] = value; }
        }

        [DebuggerNonUserCode]
        [DefaultSettingValue("-2")]
        [UserScopedSetting]
        public int DefaultBaudRate {
            get { return ((int) (this["DefaultBaudRate"])); }
            set { this["DefaultBaudRate"] = value; }
        }

        [DebuggerNonUserCode]
        [UserScopedSetting]
        [DefaultSettingValue("OfficeBlack")]
        public Model.Windowing.WindowTheme Theme {
            get {
                return ((Model.Windowing.WindowTheme) (this["Theme"]));
            }
            set { this["Theme"] = value; }
        }

        [DebuggerNonUserCode]
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string CustomTitleBarMessage {
            get { return ((string) (this["CustomTitleBarMessage"])); }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string CustomSettings {
            get { return ((string) (this["CustomSettings"])); }
            set { this["CustomSettings"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string LastLoadedProjectFile {
            get { return ((string) (this["LastLoadedProjectFile"])); }
            set { this["LastLoadedProjectFile"] = value; }
        }

        [DefaultSettingValue("True")]
        [UserScopedSetting]
        [DebuggerNonUserCode]
        public bool DisplaySensorConnectOnStartup {
            get { return ((bool) (this["DisplaySensorConnectOnStartup"])); }
            set { this["DisplaySensorConnectOnStartup"] = value; }
        }

        #endregion
    }
}
