/*
 * Shows a settings object in the property grid as one row that expands into its parts: the row's
 * text is the parts' values in their SortedProperty order, separated by " | ", and each part is
 * edited in its own row.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using VisualHint.SmartPropertyGrid;

namespace TorteDex.SensorExplorer.UiProperties
{
    class PartsConverter<T> : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || !(value is T))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            var parts = TypeDescriptor.GetProperties(value, new Attribute[] { BrowsableAttribute.Yes })
                .Cast<PropertyDescriptor>()
                .OrderBy(p => p.Attributes.OfType<SortedPropertyAttribute>().Select(a => a.Order).DefaultIfEmpty(int.MaxValue).First())
                .Select(p => p.Converter.ConvertToString(context, culture, p.GetValue(value)));
            return string.Join(" | ", parts);
        }
    }
}
