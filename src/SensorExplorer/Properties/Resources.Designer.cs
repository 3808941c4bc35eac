using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace TorteDex.SensorExplorer.Properties
{
    [CompilerGenerated, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"),
    DebuggerNonUserCode]
    internal class Resources
    {
        internal Resources()
        {
        }

        #region Properties

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("TorteDex.SensorExplorer.Properties.Resources", typeof (Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap about_logo
        {
            get { return (Bitmap) ResourceManager.GetObject("about_logo", resourceCulture); }
        }

        internal static string AlertMsg_UnableToCommunicateWithDevice
        {
            get { return ResourceManager.GetString("AlertMsg_UnableToCommunicateWithDevice", resourceCulture); }
        }

        internal static string AlertMsg_UnableToOpenComPort
        {
            get { return ResourceManager.GetString("AlertMsg_UnableToOpenComPort", resourceCulture); }
        }

        internal static string AlertTitle_UnableToCommunicateWithDevice
        {
            get { return ResourceManager.GetString("AlertTitle_UnableToCommunicateWithDevice", resourceCulture); }
        }

        internal static string AlertTitle_UnableToOpenComPort
        {
            get { return ResourceManager.GetString("AlertTitle_UnableToOpenComPort", resourceCulture); }
        }

        internal static Bitmap bullet_wrench
        {
            get { return (Bitmap) ResourceManager.GetObject("bullet_wrench", resourceCulture); }
        }

        internal static Bitmap ChartCurve
        {
            get { return (Bitmap) ResourceManager.GetObject("ChartCurve", resourceCulture); }
        }

        internal static Bitmap ChartLineIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("ChartLineIcon", resourceCulture); }
        }

        internal static Bitmap control_pause_blue
        {
            get { return (Bitmap) ResourceManager.GetObject("control_pause_blue", resourceCulture); }
        }

        internal static Bitmap DataExportIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("DataExportIcon", resourceCulture); }
        }

        internal static string MainController_CalibrationParametersWrittenSuccessfullyMessage
        {
            get { return ResourceManager.GetString("MainController_CalibrationParametersWrittenSuccessfullyMessage", resourceCulture); }
        }

        internal static Bitmap printer
        {
            get { return (Bitmap) ResourceManager.GetObject("printer", resourceCulture); }
        }

        internal static Bitmap StarIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("StarIcon", resourceCulture); }
        }

        internal static Bitmap StarWithAIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("StarWithAIcon", resourceCulture); }
        }

        internal static string String1
        {
            get { return ResourceManager.GetString("String1", resourceCulture); }
        }

        internal static Bitmap UbloxIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("UbloxIcon", resourceCulture); }
        }

        internal static Bitmap UdpPortIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("UdpPortIcon", resourceCulture); }
        }

        internal static Bitmap UnknownTorteDexDeviceIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("UnknownTorteDexDeviceIcon", resourceCulture); }
        }

        internal static string Version_Long
        {
            get { return ResourceManager.GetString("Version_Long", resourceCulture); }
        }

        internal static string Version_Short
        {
            get { return ResourceManager.GetString("Version_Short", resourceCulture); }
        }

        internal static Bitmap Vn100BreakoutBoardIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn100BreakoutBoardIcon", resourceCulture); }
        }

        internal static Bitmap Vn100DevBoardBeforeTinCanIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn100DevBoardBeforeTinCanIcon", resourceCulture); }
        }

        internal static Bitmap Vn100DevBoardIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn100DevBoardIcon", resourceCulture); }
        }

        internal static Bitmap Vn100ExpressCardIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn100ExpressCardIcon", resourceCulture); }
        }

        internal static Bitmap Vn100RuggedIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn100RuggedIcon", resourceCulture); }
        }

        internal static Bitmap Vn100Smd
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn100Smd", resourceCulture); }
        }

        internal static Bitmap Vn100SmdBeforeTinCan
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn100SmdBeforeTinCan", resourceCulture); }
        }

        internal static Bitmap Vn200BreakoutBoardIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn200BreakoutBoardIcon", resourceCulture); }
        }

        internal static Bitmap Vn200DevBoardIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn200DevBoardIcon", resourceCulture); }
        }

        internal static Bitmap Vn200RuggedIcon
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn200RuggedIcon", resourceCulture); }
        }

        internal static Bitmap Vn200Smd
        {
            get { return (Bitmap) ResourceManager.GetObject("Vn200Smd", resourceCulture); }
        }

        internal static string WindowTitle_ConnectToSensor
        {
            get { return ResourceManager.GetString("WindowTitle_ConnectToSensor", resourceCulture); }
        }
        #endregion

        #region Fields

        private static CultureInfo resourceCulture;
        private static ResourceManager resourceMan;
        #endregion
    }
}
