// Stand-in for the Krypton Toolkit's KryptonManager: holds the global palette mode (and the custom
// palette) and gives its colours to the Krypton controls, now and whenever it changes.
using System.ComponentModel;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum PaletteModeManager
    {
        ProfessionalOffice2003,
        Office2010Blue,
        Office2010Silver,
        Office2010Black,
        SparkleBlue,
        SparkleOrange,
        SparklePurple,
        Custom
    }

    public class KryptonManager : Component
    {
        private static PaletteModeManager _globalPaletteMode = PaletteModeManager.ProfessionalOffice2003;
        private static KryptonPalette _globalPalette;

        public KryptonManager()
        {
        }

        public KryptonManager(IContainer container)
        {
            container.Add(this);
        }

        public PaletteModeManager GlobalPaletteMode
        {
            get { return _globalPaletteMode; }
            set
            {
                _globalPaletteMode = value;
                ApplyToOpenForms();
            }
        }

        /// <summary>
        /// The palette used while GlobalPaletteMode is Custom.
        /// </summary>
        public KryptonPalette GlobalPalette
        {
            get { return _globalPalette; }
            set
            {
                _globalPalette = value;
                ApplyToOpenForms();
            }
        }

        private static KryptonPalette CurrentPalette
        {
            get
            {
                if (_globalPaletteMode == PaletteModeManager.Custom)
                    return _globalPalette ?? KryptonPalette.ForMode(PaletteMode.ProfessionalOffice2003);
                return KryptonPalette.ForMode((PaletteMode)_globalPaletteMode);
            }
        }

        /// <summary>
        /// Gives a Krypton control the current palette's colours.
        /// </summary>
        internal static void ApplyPalette(Control control)
        {
            KryptonPalette palette = CurrentPalette;
            // Only panels, buttons and grids are recoloured; labels, text boxes and combo boxes
            // keep their Windows Forms colours, whereas the real Krypton palette styles every
            // Krypton control.
            switch (control)
            {
                case KryptonPanel panel:
                    panel.BackColor = panel.StateCommon.Color1.IsEmpty
                        ? palette.Resolve(p => p.ControlStyles.ControlCommon.StateCommon.Back.Color1)
                        : panel.StateCommon.Color1;
                    break;
                case KryptonButton button:
                    button.BackColor = palette.Resolve(p => p.ButtonStyles.ButtonCommon.StateCommon.Back.Color1);
                    button.FlatAppearance.MouseOverBackColor = palette.Resolve(p => p.ButtonStyles.ButtonCommon.StateTracking.Back.Color1);
                    break;
                case KryptonDataGridView grid:
                    grid.BackgroundColor = palette.Resolve(p => p.GridStyles.GridCommon.StateCommon.Background.Color1);
                    grid.DefaultCellStyle.BackColor = palette.Resolve(p => p.GridStyles.GridCommon.StateCommon.DataCell.Back.Color1);
                    grid.DefaultCellStyle.SelectionBackColor = palette.Resolve(p => p.GridStyles.GridCommon.StateSelected.DataCell.Back.Color1);
                    break;
            }
        }

        private static void ApplyToOpenForms()
        {
            // Controls not on an open form miss the change, unlike real Krypton controls, which
            // follow palette changes wherever they are.
            foreach (Form form in Application.OpenForms)
                ApplyToTree(form);
        }

        private static void ApplyToTree(Control control)
        {
            ApplyPalette(control);
            foreach (Control child in control.Controls)
                ApplyToTree(child);
        }
    }
}
