/*
 * Holds the VPE advanced tuning values for editing in a property grid through a custom type
 * converter. Each instance keeps the current values and the defaults to compare them with. The
 * ShouldSerialize methods report whether a value differs from its default, and Equals compares
 * current values only.
 */
using TorteDex.Maths;
using TorteDex.SensorExplorer.UiProperties.Maths;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
  [System.ComponentModel.TypeConverter(typeof(VnVpeAdvancedTuningConverter))]
  internal class VnVpeAdvancedTuning
  {
    [SortedProperty(0)]
    [System.ComponentModel.DisplayName("Minimum Filtering")]
    [System.ComponentModel.Description("Minimum allowed level of filtering.")]
    public TorteDex.SensorExplorer.UiProperties.Maths.VectorXyz MinimumFiltering { get; set; }
    /// <summary>
    /// Vector and adaption rate checks use a 1e-5 tolerance. DisturbanceWindow and MaximumTuning
    /// below are compared exactly.
    /// </summary>
    public bool ShouldSerializeMinimumFiltering() { return !MinimumFiltering.AreEqualEnough(_defaultMinimumFiltering, 1e-5); }
    [SortedProperty(1)]
    [System.ComponentModel.DisplayName("Maximum Filtering")]
    [System.ComponentModel.Description("Maximum allowed level of filtering.")]
    public TorteDex.SensorExplorer.UiProperties.Maths.VectorXyz MaximumFiltering { get; set; }
    public bool ShouldSerializeMaximumFiltering() { return !MaximumFiltering.AreEqualEnough(_defaultMaximumFiltering, 1e-5); }
    [SortedProperty(2)]
    [System.ComponentModel.DisplayName("Maximum Adaption Rate")]
    [System.ComponentModel.Description("Controls the rate the filtering level is allowed to change.")]
    public double MaximumAdaptionRate { get; set; }
    public bool ShouldSerializeMaximumAdaptionRate() { return !MathUtil.IsSame(MaximumAdaptionRate, _defaultMaximumAdaptionRate, 1e-5); }
    [SortedProperty(3)]
    [System.ComponentModel.DisplayName("Disturbance Window")]
    [System.ComponentModel.Description("Width of the disturbance window.")]
    public double DisturbanceWindow { get; set; }
    /// <summary>
    /// With a NaN default from the five-argument constructor, != is always true, so the value
    /// always counts as changed.
    /// </summary>
    public bool ShouldSerializeDisturbanceWindow() { return DisturbanceWindow != _defaultDisturbanceWindow; }
    [SortedProperty(4)]
    [System.ComponentModel.DisplayName("Maximum Tuning")]
    [System.ComponentModel.Description("Maximum allowed estimated measurement variance.")]
    public double MaximumTuning { get; set; }
    public bool ShouldSerializeMaximumTuning() { return MaximumTuning != _defaultMaximumTuning; }
    /// <summary>
    /// Leaves the vector defaults null and the numeric defaults 0.
    /// </summary>
    public VnVpeAdvancedTuning() { }

    /// <summary>
    /// Supplies no defaults: the vector defaults become null and the numeric defaults NaN.
    /// </summary>
    public VnVpeAdvancedTuning(VectorXyz minimumFiltering, VectorXyz maximumFiltering, double maximumAdaptionRate, double disturbanceWindow, double maximumTuning) : this(minimumFiltering, maximumFiltering, maximumAdaptionRate, disturbanceWindow, maximumTuning, null, null, double.NaN, double.NaN, double.NaN)
    {
    }

    /// <summary>
    /// Set only by the constructor and read only by the ShouldSerialize methods. They never change
    /// after construction.
    /// </summary>
    private readonly VectorXyz _defaultMinimumFiltering;
    private readonly VectorXyz _defaultMaximumFiltering;
    private readonly double _defaultMaximumAdaptionRate;
    private readonly double _defaultDisturbanceWindow;
    private readonly double _defaultMaximumTuning;
    public VnVpeAdvancedTuning(VectorXyz minimumFiltering, VectorXyz maximumFiltering, double maximumAdaptionRate, double disturbanceWindow, double maximumTuning, VectorXyz defaultMinimumFiltering, VectorXyz defaultMaximumFiltering, double defaultMaximumAdaptionRate, double defaultDisturbanceWindow, double defaultMaximumTuning)
    {
      MinimumFiltering = minimumFiltering;
      MaximumFiltering = maximumFiltering;
      MaximumAdaptionRate = maximumAdaptionRate;
      DisturbanceWindow = disturbanceWindow;
      MaximumTuning = maximumTuning;

      _defaultMinimumFiltering = defaultMinimumFiltering;
      _defaultMaximumFiltering = defaultMaximumFiltering;
      _defaultMaximumAdaptionRate = defaultMaximumAdaptionRate;
      _defaultDisturbanceWindow = defaultDisturbanceWindow;
      _defaultMaximumTuning = defaultMaximumTuning;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is VnVpeAdvancedTuning))
      {
        return false;
      }
      var tuning = (VnVpeAdvancedTuning)obj;
      // Every value must match within 1e-7, and the defaults are ignored. Two instances with equal
      // values but different defaults are equal.
      return MinimumFiltering.AreEqualEnough(tuning.MinimumFiltering, 1e-7) && MaximumFiltering.AreEqualEnough(tuning.MaximumFiltering, 1e-7) && MathUtil.IsSame(MaximumAdaptionRate, tuning.MaximumAdaptionRate, 1e-7) && MathUtil.IsSame(DisturbanceWindow, tuning.DisturbanceWindow, 1e-7) && MathUtil.IsSame(MaximumTuning, tuning.MaximumTuning, 1e-7);
    }
  }

}
