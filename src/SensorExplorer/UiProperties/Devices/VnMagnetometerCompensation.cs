/*
 * Holds a hard/soft iron magnetometer compensation, a matrix C and a vector B, as grid properties.
 * The ShouldSerialize methods treat the identity matrix and the zero vector as defaults, and
 * Equals compares both parts with a tolerance.
 */
using TorteDex.SensorExplorer.UiProperties.Maths;
using System.ComponentModel;
using System.Drawing.Design;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
    [TypeConverter(typeof(VnMagHsiCompensationParametersConverter))]
    class VnMagnetometerCompensation
    {
        [SortedProperty(0)]
        [DisplayName("C")]
        [Description("The matrix compensation factor C for the hard/soft iron compensation.")]
        [Editor(typeof(Matrix3x3Editor), typeof(UITypeEditor))]
        public Matrix3x3 C { get; set; }
        /// <summary>
        /// Compares against the 3×3 identity within 1e-7, so only a C that departs from identity
        /// counts as changed.
        /// </summary>
        public bool ShouldSerializeC()
        {
            return !C.AreEqualEnough(new Matrix3x3(new global::TorteDex.Maths.LinearAlgebra.Matrix(new global::TorteDex.Maths.LinearAlgebra.Matrix3x3(1d, 0d, 0d, 0d, 1d, 0d, 0d, 0d, 1d))), 1e-7);
        }

        [SortedProperty(1)]
        [DisplayName("B")]
        [Description("The vector compensation factor B for the hard/soft iron compensation.")]
        public VectorXyz B { get; set; }
        /// <summary>
        /// Uses a looser 1e-5 tolerance against zero than the 1e-7 that Equals uses.
        /// </summary>
        public bool ShouldSerializeB()
        {
            return !B.AreEqualEnough(new VectorXyz(0d, 0d, 0d), 1e-5);
        }

        public VnMagnetometerCompensation()
        {
        }

        public VnMagnetometerCompensation(Matrix3x3 c, VectorXyz b)
        {
            C = c;
            B = b;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is VnMagnetometerCompensation)) return false;

            VnMagnetometerCompensation magComp = (VnMagnetometerCompensation)obj;

            // Both parts must agree within 1e-7, as AreEqualEnough measures it.
            return C.AreEqualEnough(magComp.C, 1e-7) &&
                   B.AreEqualEnough(magComp.B, 1e-7);
        }
    }
}
