using System.ComponentModel;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Model.Windowing
{
    /// <summary>
    /// Something the windowing system shows as a page of its own (the 3D and panoramic views).
    /// </summary>
    public interface IWindowPage : INotifyPropertyChanged
    {
        string UniqueName { get; set; }
        string PageName { get; set; }
        Control DisplayableControl { get; set; }
    }

    public enum WindowTheme
    {
        OfficeBlack,
        OfficeSilver,
        OfficeBlue,
        Default,
        CustomCfg,
        CustomCfg2,
        CustomCfg3,
        Custom
    }
}
