/*
 * Holds the filter's measurement variance settings for editing in a property grid: a scalar
 * angular walk variance and three per-axis variance vectors. Each ShouldSerialize method checks
 * its value against the factory default on the VnDevice given to the full constructor. Equals
 * compares two instances field by field within fixed tolerances, and the first mismatch ends the
 * comparison.
 */
using System.ComponentModel;
using TorteDex.Devices;
using TorteDex.Maths;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnFilterMeasurementsVarianceParametersConverter))]
    class VnFilterMeasurementsVarianceParameters
    {
        /// <summary>
        /// Read only by the ShouldSerialize methods; it is null after the parameterless
        /// constructor.
        /// </summary>
        private readonly VnDevice _vnDevice;

        public VnFilterMeasurementsVarianceParameters()
        {
        }

        public VnFilterMeasurementsVarianceParameters(float angularWalk, Maths.VectorXyz angularVariance, Maths.VectorXyz magneticVariance, Maths.VectorXyz accelerationVariance, VnDevice vnDevice)
        {
            AngularWalkVariance = angularWalk;
            AngularVariance = angularVariance;
            MagneticVariance = magneticVariance;
            AccelerationVariance = accelerationVariance;

            _vnDevice = vnDevice;
        }

        #region Members

        /// <summary>Equality function - not suitable for the elements to be used in a hashed set or as a key because of the double values.</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is VnFilterMeasurementsVarianceParameters))
                return false;

            VnFilterMeasurementsVarianceParameters other = (VnFilterMeasurementsVarianceParameters)obj;

            // The scalar uses a much tighter tolerance (1e-11) than the vector components (1e-7).
            const double tol = 0.00000000001;
            const double tolVector = 0.0000001;
            if (!MathUtil.IsSame(AngularWalkVariance, other.AngularWalkVariance, tol)) return false;

            // Both arrays list the vectors in the same order, so index i pairs like with like.
            // Reordering one array alone would compare unrelated quantities.
            Maths.VectorXyz[] v1 = { AngularVariance, MagneticVariance, AccelerationVariance };
            Maths.VectorXyz[] v2 = { other.AngularVariance, other.MagneticVariance, other.AccelerationVariance };
            // Each axis is checked in turn, and the first difference beyond tolVector returns
            // false. Three vectors of three axes give at most nine comparisons.
            for (int i = 0; i < v1.Length; ++i)
            {
                if (!MathUtil.IsSame(v1[i].X, v2[i].X, tolVector)) return false;
                if (!MathUtil.IsSame(v1[i].Y, v2[i].Y, tolVector)) return false;
                if (!MathUtil.IsSame(v1[i].Z, v2[i].Z, tolVector)) return false;
            }

            // Reached only when the scalar and all nine components match.
            return true;
        }

        /// <summary>Angular walk variance parameter.</summary>
        [DisplayName("Angular Walk Variance")]
        [Description("The variance for the angular walk.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 0)]
        public float AngularWalkVariance { get; set; }
        public bool ShouldSerializeAngularWalkVariance()
        {
            // The scalar is compared exactly, unlike the vector checks below.
            return (AngularWalkVariance != _vnDevice.FactoryDefaultVarianceAngularWalk);
        }

        /// <summary>Angular variance parameter.</summary>
        [DisplayName("Angular Variance")]
        [Description("The variance for the angular rate measurements.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 1)]
        public Maths.VectorXyz AngularVariance { get; set; }
        public bool ShouldSerializeAngularVariance()
        {
            // The device default is wrapped in a VectorXyz and compared within 1e-8, the same
            // tolerance used for the magnetic and acceleration variances.
            return (!AngularVariance.AreEqualEnough(new Maths.VectorXyz(_vnDevice.FactoryDefaultAngularRateVariance), 0.00000001));
        }

        /// <summary>Magnetic variance parameter.</summary>
        [DisplayName("Magnetic Variance")]
        [Description("The variance for the magnetic measurements.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 2)]
        public Maths.VectorXyz MagneticVariance { get; set; }
        public bool ShouldSerializeMagneticVariance()
        {
            return (!MagneticVariance.AreEqualEnough(new Maths.VectorXyz(_vnDevice.FactoryDefaultMagneticVariance), 0.00000001));
        }

        /// <summary>Acceleration variance parameter.</summary>
        [DisplayName("Acceleration Variance")]
        [Description("The variance for the acceleration measurements.")]
        [VisualHint.SmartPropertyGrid.SortedProperty(order: 3)]
        public Maths.VectorXyz AccelerationVariance { get; set; }
        public bool ShouldSerializeAccelerationVariance()
        {
            return (!AccelerationVariance.AreEqualEnough(new Maths.VectorXyz(_vnDevice.FactoryDefaultAccelerationVariance), 0.00000001));
        }
        #endregion
    }
}
