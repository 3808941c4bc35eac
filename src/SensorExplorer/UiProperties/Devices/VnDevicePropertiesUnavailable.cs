/*
 * Stands in for a device's property view while sensor querying is disabled. It shows a read-only
 * COM port and an editable COM baudrate in its own grid, and a button that asks the host to enable
 * querying. A baudrate edit changes only the computer's side of the link, and the grid then shows
 * the baudrate the device actually reports.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
  public partial class VnDevicePropertiesUnavailable : UserControl, IUiProperties
  {
    public event EventHandler RequestEnableSensorQuerying;
    protected bool IsRevertingPropertyValue;
    /// <summary>
    /// VnSensor must be set before PopulatePropertyGrid reads it, and InitializeComponent must
    /// create _propertyGrid first. LowLevelAccess is expected to be a VnDevice.
    /// </summary>
    public VnDevicePropertiesUnavailable(Sensor vnSensor)
    {
      VnSensor = vnSensor;
      InitializeComponent();
      PopulatePropertyGrid();
    }

    public Sensor VnSensor { get; private set; }
    public UiPropertyMode Mode { get { return UiPropertyMode.CustomView; } }
    public Control CustomView { get { return this; } }
    private int _comBaudratePropertyId = -1;

    private void PopulatePropertyGrid()
    {
      var categoryId = 0;
      var id = 0;
      var device = VnSensor.LowLevelAccess as VnDevice;
      _propertyGrid.DisplayedValuesNeeded += PropertyGridDisplayedValuesNeeded;
      var communicationCategoryEnum = _propertyGrid.AppendRootCategory(categoryId++, "Communication");
      _propertyGrid.AppendManagedProperty(communicationCategoryEnum, id++, "COM Port", typeof(string), device.SerialPortName, "The COM port attached to the device.", new System.ComponentModel.ReadOnlyAttribute(true), new System.ComponentModel.DefaultValueAttribute(device.SerialPortName));
      // Captures the id before the increment: the COM Port takes id 0, so the baudrate gets id 1.
      _comBaudratePropertyId = id;
      var comBaudrate = _propertyGrid.AppendManagedProperty(communicationCategoryEnum, id++, "COM Baudrate", typeof(int), device.SerialPortBaudrate, "The baudrate the TorteDex device is connected at. Since the device is unknown, changing the baudrate will only change the computer's connected baudrate, not the sensor's connected baudrate.", new System.ComponentModel.DefaultValueAttribute(device.FactoryDefaultBaudrate)).Property;
      comBaudrate.Feel = _propertyGrid.GetRegisteredFeel("list");
      _propertyGrid.PropertyChanged += PropertyGridPropertyChanged;
    }
    private void AttemptUpdatingComBaudrate(Property comBaudrateProperty)
    {
      var baudrate = (int)comBaudrateProperty.Value.GetValue();
      var device = VnSensor.LowLevelAccess as VnDevice;
      device.ChangeHostConnectionBaudrate(baudrate);
      // The flag makes PropertyGridPropertyChanged ignore any change raised by writing the actual
      // baudrate back into the grid, so the update does not run again.
      IsRevertingPropertyValue = true;
      comBaudrateProperty.Value.SetValue(device.SerialPortBaudrate);
      IsRevertingPropertyValue = false;
    }
    private void PropertyGridDisplayedValuesNeeded(object sender, DisplayedValuesNeededEventArgs e)
    {
      var property = e.PropertyEnum.Property;
      if (property.Id == _comBaudratePropertyId)
      {
        // Fills the "list" feel's dropdown with the supported baudrates.
        e.DisplayedValues = VnDevice.SupportedBaudrates.Cast<object>().ToArray();
      }
    }
    private void PropertyGridPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (IsRevertingPropertyValue) return;
      var property = e.PropertyEnum.Property;
      if (property.Id == _comBaudratePropertyId)
      {
        AttemptUpdatingComBaudrate(property);
      }
    }

    /// <summary>
    /// Raises the querying request before the repopulate request, so a host that enables querying
    /// can rebuild the grid afterwards. Each event is skipped when nobody subscribes.
    /// </summary>
    private void BtnEnableSensorQueryingClick(object sender, EventArgs e)
    {
      if (RequestEnableSensorQuerying != null)
      {
        RequestEnableSensorQuerying(this, EventArgs.Empty);
      }
      if (RepopulatePropertyGridRequired != null)
      {
        RepopulatePropertyGridRequired(this, EventArgs.Empty);
      }
    }
    public event EventHandler RepopulatePropertyGridRequired;
    /// <summary>
    /// Left empty because this control fills and owns its own grid and is shown as a custom view.
    /// </summary>
    public void PopulatePropertyGrid(VisualHint.SmartPropertyGrid.PropertyGrid propertyGrid)
    {
    }

    public void UnloadPropertyGrid(VisualHint.SmartPropertyGrid.PropertyGrid propertyGrid)
    {
    }

    public void ResyncProperties()
    {
    }
  }
}
