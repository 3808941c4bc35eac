/*
 * Gives flag-enum properties a drop-down checklist editor. FlagEnumUiEditor passes the property's
 * current value into one reused FlagCheckedListBox, shows it through the Windows Forms editor
 * service, and returns whatever value the box holds once the drop-down closes.
 * FlagCheckedListBoxItem pairs an integer bit value with its caption and tests whether it is a
 * single bit contained in a composite item.
 */
namespace TorteDex.SensorExplorer.UiProperties
{
	using System;
	using System.Drawing.Design;
	using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.ComponentModel;

    public class FlagCheckedListBoxItem
    {
        public int value;
        public string caption;

        public FlagCheckedListBoxItem(int v, string c)
        {
            value = v;
            caption = c;
        }
        public override string ToString()
        {
            return caption;
        }
        public bool IsFlag
        {
            get
            {
                // Subtracting one and masking clears the lowest set bit, so the result is zero
                // only for a single power of two or for zero: 4 & 3 = 0 is a flag, while 6 & 5 = 4
                // is not.
                return (value & (value-1)) == 0;
            }
        }
        public bool IsMemberFlag(FlagCheckedListBoxItem composite)
        {
            // A zero-valued item counts as a flag and masks to zero, so it is a member of every
            // composite.
            return IsFlag && ((value & composite.value) == value);
        }
    }

	public class FlagEnumUiEditor : UITypeEditor
	{
        /// <summary>
        /// One list box is created per editor and reused for every edit, with its content replaced
        /// each time through EnumValue.
        /// </summary>
        private readonly FlagCheckedListBox _flagCheckedListBox;

        public FlagEnumUiEditor()
        {
            _flagCheckedListBox = new FlagCheckedListBox();
            _flagCheckedListBox.BorderStyle = BorderStyle.None;
        }

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if ((context != null) && (context.Instance != null) && (provider != null))
			{
				IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                
				if (service != null)
				{
                    Type enumType = context.PropertyDescriptor.PropertyType;
                    Enum enumValue = (Enum)Convert.ChangeType(value, enumType);

                    _flagCheckedListBox.EnumValue = enumValue;
                    // Sized to the item count so every option shows without scrolling.
                    _flagCheckedListBox.Height = _flagCheckedListBox.ItemHeight * _flagCheckedListBox.Items.Count;
                    
                    // DropDownControl blocks until the drop-down closes, which is why EnumValue
                    // can be read straight afterwards as the edited result.
                    service.DropDownControl(_flagCheckedListBox);

                    return _flagCheckedListBox.EnumValue;
				}	
			}
			// Without a context, instance, provider or editor service, the caller receives null.
			return null;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
	}
}
