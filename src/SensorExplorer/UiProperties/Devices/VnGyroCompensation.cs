/*
 * Carries a gyro compensation pair, matrix C and vector B, for property-grid editing, with C
 * edited through Matrix3x3Editor. Default checks and Equals use AreEqualEnough with a tolerance
 * instead of exact comparison.
 */
using System.ComponentModel;
using System.Drawing.Design;
using TorteDex.Devices;
using TorteDex.SensorExplorer.UiProperties.Maths;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
	[TypeConverter(typeof(VnGyroCompensationConverter))]
	internal class VnGyroCompensation
	{
		[SortedProperty(0)]
		[Editor(typeof(Matrix3x3Editor), typeof(UITypeEditor))]
		[Description("The matrix compensation factor C to apply to gyro readings.")]
		[DisplayName("C")]
		public Matrix3x3 C { get; set; }
		/// <summary>
		/// A new default matrix is built from VnDevice.FactoryDefaultGyroCompensationMatrix on each
		/// call and compared with a tolerance of 0.0000001.
		/// </summary>
		public bool ShouldSerializeC() { return false == C.AreEqualEnough(new Matrix3x3(VnDevice.FactoryDefaultGyroCompensationMatrix), 0.0000001); }

		[Description("The vector compensation factor B to apply to gyro readings.")]
		[SortedProperty(1)]
		[DisplayName("B")]
		public VectorXyz B { get; set; }
		/// <summary>
		/// B is checked against its default with a tolerance of 0.00001. That is looser than the
		/// 0.0000001 used for C here and for both fields in Equals.
		/// </summary>
		public bool ShouldSerializeB() { return false == B.AreEqualEnough(new VectorXyz(VnDevice.FactoryDefaultGyroCompensationVector), 0.00001); }

		public VnGyroCompensation()
		{
		}

		public VnGyroCompensation(Matrix3x3 c, VectorXyz b)
		{
			C = c;
			B = b;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is VnGyroCompensation))
				return false;
			var temp = (VnGyroCompensation)obj;
			return C.AreEqualEnough(temp.C, 0.0000001) && B.AreEqualEnough(temp.B, 0.0000001);
		}
	}
}
