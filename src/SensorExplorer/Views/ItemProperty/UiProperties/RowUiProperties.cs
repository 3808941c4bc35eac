/*
 * Item properties made of plain rows: each row reads a value of the element, and writes it back
 * when the user edits it in the grid (a row without a setter is read-only). The rows are put into
 * the grid by category; Refresh shows values that changed on the element, and an edit the element
 * refuses (ArgumentException) is put back to the element's value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model.Ui.Properties;
using VisualHint.SmartPropertyGrid;
using PropertyChangedEventArgs = VisualHint.SmartPropertyGrid.PropertyChangedEventArgs;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

namespace TorteDex.SensorExplorer.Views.ItemProperty.UiProperties
{
    internal abstract class RowUiProperties : IUiProperties
    {
        /// <summary>
        /// A row's index in this list is also its property id in the grid and its key in _shown.
        /// Rows must therefore only be appended, in the order AddRow is called.
        /// </summary>
        private readonly List<Row> _rows = new List<Row>();
        /// <summary>
        /// Maps a row id to the grid entry that shows it. PopulatePropertyGrid fills it and
        /// unloading empties it, so Refresh only touches rows in the current grid.
        /// </summary>
        private readonly Dictionary<int, PropertyEnumerator> _shown = new Dictionary<int, PropertyEnumerator>();
        private PropertyGrid _propertyGrid;
        /// <summary>
        /// True while Refresh writes values into the grid. The change handler then ignores any
        /// PropertyChanged those writes raise, instead of sending the values back to the element.
        /// </summary>
        private bool _isShowingValues;

        public UiPropertyMode Mode
        {
            get { return UiPropertyMode.PropertyGrid; }
        }

        public Control CustomView
        {
            get { return null; }
        }

        public event EventHandler RepopulatePropertyGridRequired;

        public void PopulatePropertyGrid(PropertyGrid propertyGrid)
        {
            _propertyGrid = propertyGrid;
            _shown.Clear();

            int categoryId = 0;
            // Categories come in the order their first row was added, with ids 0, 1, 2 and so on.
            // For example, rows in General, Recording, Recording make two categories, General (0)
            // first.
            foreach (var category in _rows.Select(r => r.Category).Distinct())
            {
                var categoryEnum = propertyGrid.AppendRootCategory(categoryId++, category);
                foreach (var row in _rows.Where(r => r.Category == category))
                {
                    // Row is a class, so IndexOf finds this exact instance and gives its position
                    // even if two rows share a name.
                    int id = _rows.IndexOf(row);
                    // A row added without a setter is marked read-only, so the grid does not offer
                    // it for editing.
                    var attributes = row.Set == null ? new Attribute[] { ReadOnlyAttribute.Yes } : new Attribute[0];
                    _shown[id] = propertyGrid.AppendManagedProperty(categoryEnum, id, row.Name, row.Type, row.Get(), row.Comment, attributes);
                }
            }

            propertyGrid.PropertyChanged += PropertyGridPropertyChanged;
        }

        public void UnloadPropertyGrid(PropertyGrid propertyGrid)
        {
            // This must be given the same grid that was populated. Afterwards _propertyGrid is
            // null, so Refresh does nothing until the next populate.
            propertyGrid.PropertyChanged -= PropertyGridPropertyChanged;
            _propertyGrid = null;
            _shown.Clear();
        }

        public void ResyncProperties()
        {
            Refresh();
        }

        protected void AddRow(string category, string name, Type type, string comment, Func<object> get, Action<object> set = null)
        {
            _rows.Add(new Row { Category = category, Name = name, Type = type, Comment = comment, Get = get, Set = set });
        }

        /// <summary>
        /// Shows the element's current values in the grid.
        /// </summary>
        protected void Refresh()
        {
            if (_propertyGrid == null)
            {
                return;
            }

            _isShowingValues = true;
            foreach (var shown in _shown)
            {
                object value = _rows[shown.Key].Get();
                // Only values that differ are written into the grid; Equals also copes with null
                // on either side.
                if (!Equals(value, shown.Value.Property.Value.GetValue()))
                {
                    shown.Value.Property.Value.SetValue(value);
                }
            }
            _isShowingValues = false;
        }

        private void PropertyGridPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int id = e.PropertyEnum.Property.Id;
            // Edits are ignored while Refresh is writing, for ids this object did not append, and
            // for read-only rows.
            if (_isShowingValues || !_shown.ContainsKey(id) || _rows[id].Set == null)
            {
                return;
            }

            var row = _rows[id];
            object value = e.PropertyEnum.Property.Value.GetValue();
            if (!Equals(value, row.Get()))
            {
                try
                {
                    // Only ArgumentException counts as a refused edit; any other exception from
                    // the setter propagates.
                    row.Set(value);
                }
                catch (ArgumentException)
                {
                }
            }
            // Refresh runs whether or not the setter took the value. After a refusal, such as a
            // duplicate data set name, Get still returns the old value and Refresh writes it back
            // into the grid.
            Refresh();
        }

        private class Row
        {
            public string Category;
            public string Name;
            public Type Type;
            public string Comment;
            public Func<object> Get;
            public Action<object> Set;
        }
    }
}
