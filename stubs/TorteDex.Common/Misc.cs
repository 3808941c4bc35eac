// Stand-in for the maker's TorteDex.Common.Misc: GetDescription.
using System;
using System.ComponentModel;

namespace TorteDex.Common
{
    public static class Misc
    {
        /// <summary>
        /// The text of the [Description] on an enum value (or other member), else its name.
        /// </summary>
        public static string GetDescription(object value)
        {
            var field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null)
                    return attribute.Description;
            }
            return value.ToString();
        }
    }
}
