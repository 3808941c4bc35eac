/*
 * Holds the accelerometer compensation matrix C and vector B for editing in a property grid, with
 * a custom type converter and a matrix editor. Each ShouldSerialize method compares its value with
 * the device's factory default, so the grid can tell an edited value from a default one. Equals
 * compares C and B within 1e-7.
 */
using System.Drawing.Design;
using TorteDex.Devices;
using TorteDex.SensorExplorer.UiProperties.Maths;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
  [System.ComponentModel.TypeConverter(typeof(VnAccelerometerCompensationConverter))]
  class VnAccelerationCompensation
  {
    [SortedProperty(0)]
    [System.ComponentModel.Editor(typeof(Matrix3x3Editor), typeof(UITypeEditor))]
    [System.ComponentModel.Description("The matrix compensation factor C to apply to accelerometer readings.")]
    [System.ComponentModel.DisplayName("C")]
    public Maths.Matrix3x3 C { get; set; }

    /// <summary>
    /// Follows the component-model ShouldSerialize naming convention. It returns true once C
    /// differs from the factory default matrix by more than 1e-7.
    /// </summary>
    public bool ShouldSerializeC()
    {
      return !C.AreEqualEnough(new Maths.Matrix3x3(VnDevice.FactoryDefaultAccelerometerCompensationMatrix), 1e-7);
    }

    [SortedProperty(1)]
    [System.ComponentModel.DisplayName("B")]
    [System.ComponentModel.Description("The vector compensation factor B to apply to accelerometer readings.")]
    public Maths.VectorXyz B { get; set; }

    /// <summary>
    /// B uses a looser 1e-5 tolerance against the factory default vector, while Equals compares B
    /// within 1e-7.
    /// </summary>
    public bool ShouldSerializeB()
    {
      return !B.AreEqualEnough(new Maths.VectorXyz(VnDevice.FactoryDefaultAccelerometerCompensationVector), 1e-5);
    }

    public VnAccelerationCompensation()
    {
    }
    public VnAccelerationCompensation(Maths.Matrix3x3 c, VectorXyz b)
    {
      C = c;
      B = b;
    }

    /// <summary>
    /// Only C and B are compared. Any object that is not a VnAccelerationCompensation, including
    /// null, gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is VnAccelerationCompensation))
      {
        return false;
      }
      var other = (VnAccelerationCompensation)obj;
      return C.AreEqualEnough(other.C, 1e-7) && B.AreEqualEnough(other.B, 1e-7);
    }
  }
}
