using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using TorteDex.Devices;

namespace TorteDex.SensorExplorer.UiProperties.Devices
{
	class VnImuFilteringConfigurationConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(VnImuFilteringConfiguration) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is VnImuFilteringConfiguration)
			{
				var temp = (VnImuFilteringConfiguration)value;
				return string.Format("{0} | {1} | {2} | {3} | {4} | {5} | {6} | {7} | {8} | {9}", temp.MagWindowSize, temp.AccelWindowSize, temp.GyroWindowSize, temp.TempWindowSize, temp.PresWindowSize, temp.MagFilterMode, temp.AccelFilterMode, temp.GyroFilterMode, temp.TempFilterMode, temp.PresFilterMode);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				var val = (string)value;
				try
				{
					var temp = new VnImuFilteringConfiguration();
					var tk = new Queue<string>(val.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
					temp.MagWindowSize = ushort.Parse(tk.Dequeue());
					temp.AccelWindowSize = ushort.Parse(tk.Dequeue());
					temp.GyroWindowSize = ushort.Parse(tk.Dequeue());
					temp.TempWindowSize = ushort.Parse(tk.Dequeue());
					temp.PresWindowSize = ushort.Parse(tk.Dequeue());
					temp.MagFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					temp.AccelFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					temp.GyroFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					temp.TempFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					temp.PresFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					return temp;
				}
				catch (Exception)
				{
					throw new ArgumentException("Unable to convert '" + val + "' to type VnImuFilteringConfiguration.");
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
