// Stands in for VisualHint's Smart PropertyGrid: the property tree that the grid shows. A
// PropertyEnumerator points at one node (a root category, an appended property or one of its
// sub-properties); its Property carries the caller's id, name, tag and value.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace VisualHint.SmartPropertyGrid
{
    public class PropertyEnumerator
    {
        private readonly Dictionary<string, PropertyEnumerator> _children = new Dictionary<string, PropertyEnumerator>();

        internal PropertyEnumerator(PropertyGrid grid, PropertyEnumerator parent, int id, string name, Type type)
        {
            Grid = grid;
            Parent = parent;
            Type = type;
            Property = new Property(id, name, type == null ? null : new PropertyValue(this));
        }

        public Property Property { get; private set; }
        /// <summary>The category of an appended property, or the property a sub-property belongs to.</summary>
        public PropertyEnumerator Parent { get; private set; }
        public bool HasParent { get { return Parent != null; } }

        internal PropertyGrid Grid { get; private set; }
        internal Type Type { get; private set; }
        /// <summary>The descriptor that reads and writes a sub-property on its parent's value.</summary>
        internal PropertyDescriptor Member { get; private set; }
        internal NodeDescriptor Descriptor { get; set; }

        /// <summary>
        /// The node of one sub-property, kept by name so its id stays the same each time the value's
        /// properties are listed again.
        /// </summary>
        internal PropertyEnumerator Child(PropertyDescriptor member)
        {
            PropertyEnumerator child;
            if (!_children.TryGetValue(member.Name, out child) || child.Type != member.PropertyType)
            {
                child = new PropertyEnumerator(Grid, this, Grid.NextSubPropertyId(), member.Name, member.PropertyType);
                _children[member.Name] = child;
            }
            child.Member = member;
            child.Descriptor = new NodeDescriptor(child, member);
            return child;
        }
    }

    public class Property
    {
        internal Property(int id, string name, PropertyValue value)
        {
            Id = id;
            Name = name;
            Value = value;
        }

        public int Id { get; private set; }
        /// <summary>The name given when appending, or the member name of a sub-property.</summary>
        public string Name { get; private set; }
        public object Tag { get; set; }
        /// <summary>
        /// How the value is edited ("list": from the values DisplayedValuesNeeded supplies). The grid
        /// offers such a list for every property whose values the handler supplies.
        /// </summary>
        public object Feel { get; set; }
        /// <summary>Null for a category.</summary>
        public PropertyValue Value { get; private set; }
    }

    public class PropertyValue
    {
        private readonly PropertyEnumerator _node;
        private object _value;

        internal PropertyValue(PropertyEnumerator node)
        {
            _node = node;
        }

        public object GetValue()
        {
            if (_node.Member == null)
                return _value;
            object owner = _node.Parent.Property.Value.GetValue();
            return owner == null ? null : _node.Member.GetValue(owner);
        }

        /// <summary>Stores the value (a sub-property's on its parent's value), shows it and raises PropertyChanged.</summary>
        public void SetValue(object value)
        {
            if (_node.Member == null)
                _value = value;
            else
                _node.Member.SetValue(_node.Parent.Property.Value.GetValue(), value);
            _node.Grid.OnPropertyChanged(_node);
        }

        internal void SetQuietly(object value)
        {
            _value = value;
        }
    }

    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(PropertyEnumerator propertyEnum)
        {
            PropertyEnum = propertyEnum;
        }

        public PropertyEnumerator PropertyEnum { get; private set; }
    }

    /// <summary>
    /// Asks which values a property offers: either DisplayedValues, or DisplayedValuePairs holding
    /// value, text, value, text...
    /// </summary>
    public class DisplayedValuesNeededEventArgs : EventArgs
    {
        public DisplayedValuesNeededEventArgs(PropertyEnumerator propertyEnum)
        {
            PropertyEnum = propertyEnum;
        }

        public PropertyEnumerator PropertyEnum { get; private set; }
        public object[] DisplayedValues { get; set; }
        public object[] DisplayedValuePairs { get; set; }
    }

    /// <summary>Keeps a member of a value's type out of the grid.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyHideAttribute : Attribute
    {
    }

    /// <summary>Places a member of a value's type among its siblings, lowest order first.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SortedPropertyAttribute : Attribute
    {
        public SortedPropertyAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }
}
