// Stands in for VisualHint's Smart PropertyGrid control. It is the Windows Forms PropertyGrid
// showing one object whose properties are the appended ones, each in its root category; values
// are shown and edited through their TypeConverter and UITypeEditor, sub-properties through the
// value's ExpandableObjectConverter, and every change raises PropertyChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
    public class PropertyGrid : System.Windows.Forms.PropertyGrid, ISupportInitialize
    {
        private readonly List<PropertyEnumerator> _categories = new List<PropertyEnumerator>();
        private readonly List<PropertyEnumerator> _properties = new List<PropertyEnumerator>();
        private readonly GridContent _content;
        // Sub-properties get ids far above the callers' own, which count up from 0.
        private int _nextSubPropertyId = 1 << 30;
        private bool _repaintPending;

        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;
        public event EventHandler<DisplayedValuesNeededEventArgs> DisplayedValuesNeeded;

        public PropertyGrid()
        {
            ToolbarVisible = false;
            PropertySort = PropertySort.Categorized;
            _content = new GridContent(this);
        }

        /// <summary>Kept for the designer; the Windows Forms grid draws its own frame.</summary>
        public BorderStyle BorderStyle { get; set; }

        /// <summary>Shows the comment of the selected property under the grid.</summary>
        public bool CommentsVisibility
        {
            get { return HelpVisible; }
            set { HelpVisible = value; }
        }

        public PropertyEnumerator AppendRootCategory(int id, string name)
        {
            var category = new PropertyEnumerator(this, null, id, name, null);
            _categories.Add(category);
            return category;
        }

        /// <summary>
        /// Appends a property whose value the grid keeps; attributes such as ReadOnly, DefaultValue
        /// or Editor apply to it as to a class member.
        /// </summary>
        public PropertyEnumerator AppendManagedProperty(PropertyEnumerator category, int id, string name, Type type, object value, string comment, params Attribute[] attributes)
        {
            var node = new PropertyEnumerator(this, category, id, name, type);
            var all = new List<Attribute>(attributes) { new CategoryAttribute(category.Property.Name), new DescriptionAttribute(comment) };
            node.Descriptor = new NodeDescriptor(node, name, all.ToArray());
            node.Property.Value.SetQuietly(value);
            _properties.Add(node);
            SelectedObject = null;
            SelectedObject = _content;
            return node;
        }

        /// <summary>The appended property with this id, or null.</summary>
        public PropertyEnumerator FindProperty(int id)
        {
            return _properties.FirstOrDefault(p => p.Property.Id == id);
        }

        /// <summary>The feel (way of editing) of that name, to set on Property.Feel.</summary>
        public object GetRegisteredFeel(string name)
        {
            return name;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal int NextSubPropertyId()
        {
            return _nextSubPropertyId++;
        }

        internal void OnPropertyChanged(PropertyEnumerator node)
        {
            // The grid reads every value when it paints, so repainting shows the new ones.
            if (IsHandleCreated && !_repaintPending)
            {
                _repaintPending = true;
                BeginInvoke((MethodInvoker)(() => { _repaintPending = false; Invalidate(true); }));
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(node));
        }

        /// <summary>The values offered for a property, each with its text (null: its converter's), or null.</summary>
        internal KeyValuePair<object, string>[] GetDisplayedValues(PropertyEnumerator node)
        {
            var e = new DisplayedValuesNeededEventArgs(node);
            DisplayedValuesNeeded?.Invoke(this, e);
            if (e.DisplayedValuePairs != null)
                return Enumerable.Range(0, e.DisplayedValuePairs.Length / 2)
                    .Select(i => new KeyValuePair<object, string>(e.DisplayedValuePairs[2 * i], Convert.ToString(e.DisplayedValuePairs[2 * i + 1])))
                    .ToArray();
            if (e.DisplayedValues != null)
                return e.DisplayedValues.Select(v => new KeyValuePair<object, string>(v, null)).ToArray();
            return null;
        }

        /// <summary>The object the Windows Forms grid shows: its properties are the appended ones.</summary>
        private class GridContent : CustomTypeDescriptor
        {
            private readonly PropertyGrid _grid;

            public GridContent(PropertyGrid grid)
            {
                _grid = grid;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                var categories = _grid._categories;
                foreach (var p in _grid._properties)
                {
                    var siblings = _grid._properties.Where(q => q.Parent == p.Parent).ToList();
                    p.Descriptor.Place(siblings.IndexOf(p), siblings.Count);
                    p.Descriptor.CategoryPrefix = NodeDescriptor.OrderPrefix(categories.IndexOf(p.Parent), categories.Count);
                }
                return new PropertyDescriptorCollection(_grid._properties.Select(p => (PropertyDescriptor)p.Descriptor).ToArray());
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return GetProperties();
            }

            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }
        }
    }

    /// <summary>Reads and writes one node's value for the Windows Forms grid.</summary>
    internal class NodeDescriptor : PropertyDescriptor
    {
        private readonly PropertyEnumerator _node;
        private NodeConverter _converter;

        public NodeDescriptor(PropertyEnumerator node, string name, Attribute[] attributes) : base(name, attributes)
        {
            _node = node;
        }

        public NodeDescriptor(PropertyEnumerator node, PropertyDescriptor member) : base(member)
        {
            _node = node;
        }

        /// <summary>
        /// The Windows Forms grid of Mono lists categories and properties sorted by their text;
        /// leading zero-width spaces, more for the earlier ones, keep them in the order given.
        /// </summary>
        internal static string OrderPrefix(int index, int count)
        {
            return new string('\u200B', count - index);
        }

        internal string CategoryPrefix { get; set; }
        private string _prefix = "";

        internal void Place(int index, int count)
        {
            _prefix = OrderPrefix(index, count);
        }

        public override string DisplayName { get { return _prefix + base.DisplayName; } }
        public override string Category { get { return CategoryPrefix + base.Category; } }

        public override Type ComponentType { get { return _node.Member != null ? _node.Member.ComponentType : typeof(object); } }
        public override Type PropertyType { get { return _node.Type; } }
        public override bool IsReadOnly { get { return _node.Member != null ? _node.Member.IsReadOnly : Attributes.Contains(ReadOnlyAttribute.Yes); } }

        public override TypeConverter Converter
        {
            get { return _converter ?? (_converter = new NodeConverter(_node, _node.Member != null ? _node.Member.Converter : base.Converter)); }
        }

        public override object GetValue(object component)
        {
            return _node.Property.Value.GetValue();
        }

        public override void SetValue(object component, object value)
        {
            _node.Property.Value.SetValue(value);
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        /// <summary>True where the value differs from its default, which the grid shows in bold.</summary>
        public override bool ShouldSerializeValue(object component)
        {
            if (_node.Member != null)
            {
                object owner = _node.Parent.Property.Value.GetValue();
                return owner != null && _node.Member.ShouldSerializeValue(owner);
            }
            var defaultValue = (DefaultValueAttribute)Attributes[typeof(DefaultValueAttribute)];
            return defaultValue != null && !Equals(defaultValue.Value, GetValue(component));
        }
    }

    /// <summary>
    /// The value's own converter, with the values DisplayedValuesNeeded supplies as a drop-down
    /// list, and sub-properties as grid nodes in SortedProperty order without the hidden ones.
    /// </summary>
    internal class NodeConverter : TypeConverter
    {
        private readonly PropertyEnumerator _node;
        private readonly TypeConverter _inner;

        public NodeConverter(PropertyEnumerator node, TypeConverter inner)
        {
            _node = node;
            _inner = inner;
        }

        private KeyValuePair<object, string>[] List { get { return _node.Grid.GetDisplayedValues(_node); } }

        private string Text(ITypeDescriptorContext context, CultureInfo culture, KeyValuePair<object, string> item)
        {
            return item.Value ?? (string)_inner.ConvertTo(context, culture, item.Key, typeof(string));
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return List != null || _inner.GetStandardValuesSupported(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return List != null || _inner.GetStandardValuesExclusive(context);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var list = List;
            return list != null ? new StandardValuesCollection(list.Select(i => i.Key).ToArray()) : _inner.GetStandardValues(context);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return _inner.CanConvertFrom(context, sourceType) || (sourceType == typeof(string) && List != null);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var list = List;
            if (list != null && value is string)
                foreach (var item in list)
                    if (Text(context, culture, item) == (string)value)
                        return item.Key;
            return _inner.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return _inner.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var list = List;
            if (list != null && destinationType == typeof(string))
                foreach (var item in list)
                    if (Equals(item.Key, value))
                        return Text(context, culture, item);
            return _inner.ConvertTo(context, culture, value, destinationType);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            return _inner.IsValid(context, value);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return _inner.GetPropertiesSupported(context);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var members = value == null ? null : _inner.GetProperties(context, value, attributes);
            if (members == null)
                return PropertyDescriptorCollection.Empty;
            var shown = members.Cast<PropertyDescriptor>()
                .Where(m => m.Attributes[typeof(PropertyHideAttribute)] == null)
                .OrderBy(m => m.Attributes[typeof(SortedPropertyAttribute)] is SortedPropertyAttribute s ? s.Order : int.MaxValue)
                .Select(m => _node.Child(m).Descriptor).ToArray();
            for (int i = 0; i < shown.Length; i++)
                shown[i].Place(i, shown.Length);
            return new PropertyDescriptorCollection(shown, true);
        }
    }
}
