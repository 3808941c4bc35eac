/*
 * Holds the VPE's three tuning vectors for editing in a property grid, along with default vectors
 * that decide what counts as changed. Unlike the other property classes here, it takes its
 * defaults as constructor arguments instead of reading them from a device. The defaults are
 * therefore fixed when the object is built. Equals compares the three current vectors within 1e-7,
 * while the ShouldSerialize methods compare against the stored defaults within a looser 1e-5.
 */
using System.ComponentModel;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnVpeBasicTuningConverter))]
    class VnVpeBasicTuning
    {
        public VnVpeBasicTuning()
        {
        }

        /// <summary>
        /// Sets no defaults, so the ShouldSerialize methods have nothing to compare against. The
        /// six-argument constructor is the one that supports them.
        /// </summary>
        public VnVpeBasicTuning(Maths.VectorXyz baseTuning, Maths.VectorXyz adaptiveTuning, Maths.VectorXyz adaptiveFiltering)
        {
            BaseTuning = baseTuning;
            AdaptiveTuning = adaptiveTuning;
            AdaptiveFiltering = adaptiveFiltering;
        }

        public VnVpeBasicTuning(Maths.VectorXyz baseTuning, Maths.VectorXyz adaptiveTuning, Maths.VectorXyz adaptiveFiltering, Maths.VectorXyz defaultBaseTuning, Maths.VectorXyz defaultAdaptiveTuning, Maths.VectorXyz defaultAdaptiveFiltering)
        {
            BaseTuning = baseTuning;
            AdaptiveTuning = adaptiveTuning;
            AdaptiveFiltering = adaptiveFiltering;
            _defaultBaseTuning = defaultBaseTuning;
            _defaultAdaptiveTuning = defaultAdaptiveTuning;
            _defaultAdaptiveFiltering = defaultAdaptiveFiltering;
        }

        #region Members

        /// <summary>Equality function - not suitable for the elements to be used in a hashed set or as a key because of the double values.</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is VnVpeBasicTuning))
                return false;

            VnVpeBasicTuning other = (VnVpeBasicTuning)obj;

            const double tol = 0.0000001;
            // Only the current vectors take part; the stored defaults are ignored, so two
            // instances with different defaults can still be equal.
            return (BaseTuning.AreEqualEnough(other.BaseTuning, tol) && AdaptiveTuning.AreEqualEnough(other.AdaptiveTuning, tol) && AdaptiveFiltering.AreEqualEnough(other.AdaptiveFiltering, tol));
        }

        /// <summary>Base tuning parameters.</summary>
        [DisplayName("Base Tuning")]
        [Description("The level of confidence of the sensor when no distrubances are present. A larger number provides better accuracies but with more sensitivity to interferences.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 0)]
        public Maths.VectorXyz BaseTuning { get; set; }
        /// <summary>
        /// Default captured at construction and never changed afterwards, since the field is
        /// readonly.
        /// </summary>
        private readonly Maths.VectorXyz _defaultBaseTuning;
        public bool ShouldSerializeBaseTuning()
        {
            const double tol = 0.00001; // Don't want to catch very small differences.
            // This tolerance is a hundred times looser than the one in Equals. A tiny change can
            // therefore make two instances unequal and still show as default.
            return (!BaseTuning.AreEqualEnough(_defaultBaseTuning, tol));
        }

        /// <summary>Adaptive tuning parameters.</summary>
        [DisplayName("Adaptive Tuning")]
        [Description("The level of adaptive tuning.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 1)]
        public Maths.VectorXyz AdaptiveTuning { get; set; }
        private readonly Maths.VectorXyz _defaultAdaptiveTuning;
        public bool ShouldSerializeAdaptiveTuning()
        {
            const double tol = 0.00001; // Don't want to catch very small differences.
            return (!AdaptiveTuning.AreEqualEnough(_defaultAdaptiveTuning, tol));
        }

        /// <summary>Adaptive filtering parameters.</summary>
        [DisplayName("Adaptive Filtering")]
        [Description("The level of adaptive filtering.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 2)]
        public Maths.VectorXyz AdaptiveFiltering { get; set; }
        private readonly Maths.VectorXyz _defaultAdaptiveFiltering;
        public bool ShouldSerializeAdaptiveFiltering()
        {
            const double tol = 0.00001; // Don't want to catch very small differences.
            return (!AdaptiveFiltering.AreEqualEnough(_defaultAdaptiveFiltering, tol));
        }

        #endregion
    }
}
