/*
 * Converts VnImuFilteringConfiguration to and from one line of text so a property grid can show
 * and edit it. ExpandableObjectConverter still lets the grid expand the value into its ten
 * properties. The text lists the five window sizes, then the five filter modes, separated by ' |
 * ', and ConvertFrom reads the fields back in that same order.
 */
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
				var configuration = (VnImuFilteringConfiguration)value;
				// Modes are written through string.Format as their enum text. With window sizes 8,
				// 8, 4, 4, 4 the line starts '8 | 8 | 4 | 4 | 4 | '.
				return string.Format("{0} | {1} | {2} | {3} | {4} | {5} | {6} | {7} | {8} | {9}", configuration.MagWindowSize, configuration.AccelWindowSize, configuration.GyroWindowSize, configuration.TempWindowSize, configuration.PresWindowSize, configuration.MagFilterMode, configuration.AccelFilterMode, configuration.GyroFilterMode, configuration.TempFilterMode, configuration.PresFilterMode);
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
					var configuration = new VnImuFilteringConfiguration();
					// Splitting on '|' leaves the spaces around each field, which ushort.Parse
					// accepts. RemoveEmptyEntries drops empty fields, so '4||4' yields two tokens,
					// and tokens past the tenth are never read.
					var tk = new Queue<string>(val.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
					// Numbers are parsed with the current culture; the culture argument is not
					// used here.
					configuration.MagWindowSize = ushort.Parse(tk.Dequeue());
					configuration.AccelWindowSize = ushort.Parse(tk.Dequeue());
					configuration.GyroWindowSize = ushort.Parse(tk.Dequeue());
					configuration.TempWindowSize = ushort.Parse(tk.Dequeue());
					configuration.PresWindowSize = ushort.Parse(tk.Dequeue());
					configuration.MagFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					configuration.AccelFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					configuration.GyroFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					configuration.TempFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					configuration.PresFilterMode = (VnDevice.ImuFilterMode)Enum.Parse(typeof(VnDevice.ImuFilterMode), tk.Dequeue());
					return configuration;
				}
				catch (Exception)
				{
					// Too few fields (Dequeue throws), a number outside 0 to 65535, or unknown
					// mode text all end up here. Each is reported as one ArgumentException that
					// quotes the input.
					throw new ArgumentException("Unable to convert '" + val + "' to type VnImuFilteringConfiguration.");
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
