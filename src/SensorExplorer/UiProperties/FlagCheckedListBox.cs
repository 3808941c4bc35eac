/*
 * A checked list of the values of a flag enum: EnumValue fills it with one item per single-bit
 * value (checked when the value holds that bit) and reads back the value made of the checked
 * items.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace TorteDex.SensorExplorer.UiProperties
{
    public class FlagCheckedListBox : CheckedListBox
    {
        private Type _enumType;

        public FlagCheckedListBox()
        {
            CheckOnClick = true;
        }

        public Enum EnumValue
        {
            get
            {
                int value = CheckedItems.Cast<FlagCheckedListBoxItem>().Aggregate(0, (sum, item) => sum | item.value);
                return (Enum)Enum.ToObject(_enumType, value);
            }
            set
            {
                _enumType = value.GetType();
                int current = Convert.ToInt32(value);

                Items.Clear();
                foreach (var name in Enum.GetNames(_enumType))
                {
                    var item = new FlagCheckedListBoxItem(Convert.ToInt32(Enum.Parse(_enumType, name)), name);
                    if (item.value != 0 && item.IsFlag)
                    {
                        Items.Add(item, (current & item.value) == item.value);
                    }
                }
            }
        }
    }
}
