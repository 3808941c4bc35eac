/*
 * Holds the gyroscope basic tuning vectors for editing in a property grid through a custom type
 * converter. Each vector is paired with a default set at construction, and its ShouldSerialize
 * method reports a difference beyond 1e-5. Equals compares the current vectors within 1e-7 and
 * ignores the defaults.
 */
using TorteDex.Maths;
using TorteDex.SensorExplorer.UiProperties.Maths;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
  [System.ComponentModel.TypeConverter(typeof(VnVpeGyroscopeBasicTuningConverter))]
  internal class VnVpeGyroscopeBasicTuning
  {
    [VisualHint.SmartPropertyGrid.SortedProperty(0)]
    [System.ComponentModel.DisplayName("Angular Walk Variance")]
    [System.ComponentModel.Description("Angular walk variance.")]
    public VectorXyz AngularWalkVariance { get; set; }
    private readonly VectorXyz _defaultAngularWalkVariance;
    public bool ShouldSerializeAngularWalkVariance() { return !AngularWalkVariance.AreEqualEnough(_defaultAngularWalkVariance, 1e-5); }
    [VisualHint.SmartPropertyGrid.SortedProperty(1)]
    [System.ComponentModel.DisplayName("Base Tuning")]
    [System.ComponentModel.Description("The level of confidence of the sensor when no distrubances are present. A larger number provides better accuracies but with more sensitivity to interferences.")]
    public VectorXyz BaseTuning { get; set; }
    private readonly VectorXyz _defaultBaseTuning;
    public bool ShouldSerializeBaseTuning() { return !BaseTuning.AreEqualEnough(_defaultBaseTuning, 1e-5); }
    [VisualHint.SmartPropertyGrid.SortedProperty(2)]
    [System.ComponentModel.DisplayName("Adaptive Tuning")]
    [System.ComponentModel.Description("The level of adaptive tuning.")]
    public VectorXyz AdaptiveTuning { get; set; }
    private readonly VectorXyz _defaultAdaptiveTuning;
    public bool ShouldSerializeAdaptiveTuning() { return !AdaptiveTuning.AreEqualEnough(_defaultAdaptiveTuning, 1e-5); }
    /// <summary>
    /// Leaves all three defaults null.
    /// </summary>
    public VnVpeGyroscopeBasicTuning() { }

    /// <summary>
    /// Passes null for all three defaults.
    /// </summary>
    public VnVpeGyroscopeBasicTuning(VectorXyz angularWalkVariance, VectorXyz baseTuning, VectorXyz adaptiveTuning) : this(angularWalkVariance, baseTuning, adaptiveTuning, null, null, null)
    {
    }

    /// <summary>
    /// The assignments are independent of each other, so their order does not matter.
    /// </summary>
    public VnVpeGyroscopeBasicTuning(VectorXyz angularWalkVariance, VectorXyz baseTuning, VectorXyz adaptiveTuning, VectorXyz defaultAngularWalkVariance, VectorXyz defaultBaseTuning, VectorXyz defaultAdaptiveTuning)
    {
      BaseTuning = baseTuning;
      AdaptiveTuning = adaptiveTuning;
      AngularWalkVariance = angularWalkVariance;

      _defaultBaseTuning = defaultBaseTuning;
      _defaultAdaptiveTuning = defaultAdaptiveTuning;
      _defaultAngularWalkVariance = defaultAngularWalkVariance;
    }

    /// <summary>
    /// Anything that is not a VnVpeGyroscopeBasicTuning, including null, gives false. All three
    /// vectors must match within 1e-7.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is VnVpeGyroscopeBasicTuning))
      {
        return false;
      }
      var tuning = (VnVpeGyroscopeBasicTuning)obj;
      return BaseTuning.AreEqualEnough(tuning.BaseTuning, 1e-7) && AdaptiveTuning.AreEqualEnough(tuning.AdaptiveTuning, 1e-7) && AngularWalkVariance.AreEqualEnough(tuning.AngularWalkVariance, 1e-7);
    }
  }
}
