// Stand-in for the Krypton Toolkit's palettes: KryptonPalette with the button, control and grid
// colours the program sets, the built-in palette modes (a set of colours each), and the style
// objects reached through them. A colour left empty in a palette comes from its base mode.
using System;
using System.ComponentModel;
using System.Drawing;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum PaletteMode
    {
        ProfessionalOffice2003,
        Office2010Blue,
        Office2010Silver,
        Office2010Black,
        SparkleBlue,
        SparkleOrange,
        SparklePurple
    }

    public class KryptonPalette : Component
    {
        /// <summary>
        /// Each built-in mode here sets only five colours (control back, button back, button
        /// tracking back, grid background and selected data cell) plus white data cells, and leaves
        /// every other colour empty, so Resolve can still return Color.Empty; Krypton's own
        /// built-in palettes give a colour for every style and state.
        /// </summary>
        private static readonly KryptonPalette[] Builtins =
            {
                Builtin(Color.FromArgb(227, 239, 255), Color.FromArgb(245, 248, 252), Color.FromArgb(255, 238, 194), Color.FromArgb(171, 196, 232), Color.FromArgb(255, 213, 141)),
                Builtin(Color.FromArgb(207, 221, 238), Color.FromArgb(240, 244, 250), Color.FromArgb(255, 228, 138), Color.FromArgb(187, 206, 230), Color.FromArgb(255, 226, 148)),
                Builtin(Color.FromArgb(233, 236, 239), Color.FromArgb(248, 248, 248), Color.FromArgb(255, 228, 138), Color.FromArgb(212, 216, 222), Color.FromArgb(255, 226, 148)),
                Builtin(Color.FromArgb(160, 160, 160), Color.FromArgb(220, 220, 220), Color.FromArgb(255, 228, 138), Color.FromArgb(120, 120, 120), Color.FromArgb(255, 226, 148)),
                Builtin(Color.FromArgb(188, 205, 230), Color.FromArgb(235, 240, 248), Color.FromArgb(98, 150, 214), Color.FromArgb(150, 175, 210), Color.FromArgb(170, 200, 240)),
                Builtin(Color.FromArgb(240, 226, 206), Color.FromArgb(250, 245, 238), Color.FromArgb(247, 160, 76), Color.FromArgb(210, 190, 160), Color.FromArgb(252, 205, 150)),
                Builtin(Color.FromArgb(220, 210, 235), Color.FromArgb(245, 240, 250), Color.FromArgb(160, 120, 200), Color.FromArgb(185, 170, 210), Color.FromArgb(215, 195, 240))
            };

        public PaletteMode BasePaletteMode { get; set; }

        public PaletteButtonStyles ButtonStyles { get; } = new PaletteButtonStyles();

        public PaletteControlStyles ControlStyles { get; } = new PaletteControlStyles();

        public PaletteGridStyles GridStyles { get; } = new PaletteGridStyles();

        internal static KryptonPalette ForMode(PaletteMode mode)
        {
            return Builtins[(int)mode];
        }

        /// <summary>
        /// The colour <paramref name="pick"/> reads from this palette, or from its base mode when
        /// this palette leaves it empty.
        /// </summary>
        internal Color Resolve(Func<KryptonPalette, Color> pick)
        {
            Color color = pick(this);
            return color.IsEmpty ? pick(ForMode(BasePaletteMode)) : color;
        }

        private static KryptonPalette Builtin(Color control, Color button, Color tracking, Color grid, Color selected)
        {
            var palette = new KryptonPalette();
            palette.ControlStyles.ControlCommon.StateCommon.Back.Color1 = control;
            palette.ButtonStyles.ButtonCommon.StateCommon.Back.Color1 = button;
            palette.ButtonStyles.ButtonCommon.StateTracking.Back.Color1 = tracking;
            palette.GridStyles.GridCommon.StateCommon.Background.Color1 = grid;
            palette.GridStyles.GridCommon.StateCommon.DataCell.Back.Color1 = Color.White;
            palette.GridStyles.GridCommon.StateSelected.DataCell.Back.Color1 = selected;
            return palette;
        }
    }

    public class PaletteButtonStyles
    {
        public PaletteStyle ButtonCommon { get; } = new PaletteStyle();
    }

    public class PaletteControlStyles
    {
        public PaletteStyle ControlCommon { get; } = new PaletteStyle();
    }

    public class PaletteGridStyles
    {
        public PaletteStyle GridCommon { get; } = new PaletteStyle();
    }

    public class PaletteStyle
    {
        public PaletteState StateCommon { get; } = new PaletteState();

        public PaletteState StateTracking { get; } = new PaletteState();

        public PaletteState StateSelected { get; } = new PaletteState();
    }

    public class PaletteState
    {
        private PaletteState _dataCell;

        public PaletteBack Back { get; } = new PaletteBack();

        public PaletteBack Background { get; } = new PaletteBack();

        public PaletteState DataCell
        {
            get { return _dataCell ?? (_dataCell = new PaletteState()); }
        }
    }

    /// <summary>
    /// A back colour. Color2 (the far end of a gradient) is kept but the controls fill with Color1.
    /// </summary>
    public class PaletteBack
    {
        public Color Color1 { get; set; }

        public Color Color2 { get; set; }
    }
}
