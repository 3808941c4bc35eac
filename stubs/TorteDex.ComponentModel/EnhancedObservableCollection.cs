// Stand-in for the maker's TorteDex.ComponentModel.EnhancedObservableCollection<T>: a list that
// raises CollectionChanged for every Add/Remove, can hold its notifications back while its owner
// makes several changes (DelayNotifications ... PushNotifications, nestable), and refuses changes
// while AllowModifying is false, so that owners can hand it out as a read-only view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace TorteDex.ComponentModel
{
    public class EnhancedObservableCollection<T> : IObservableCollection<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly List<NotifyCollectionChangedEventArgs> _delayedNotifications = new List<NotifyCollectionChangedEventArgs>();
        private readonly bool _ignoreDuplicates;
        private int _delayDepth;

        public EnhancedObservableCollection()
            : this(true, false)
        {
        }

        /// <param name="enableModifying">The initial value of AllowModifying.</param>
        /// <param name="ignoreDuplicates">Adding an item that is already held does nothing.</param>
        public EnhancedObservableCollection(bool enableModifying, bool ignoreDuplicates)
        {
            AllowModifying = enableModifying;
            _ignoreDuplicates = ignoreDuplicates;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool AllowModifying { get; set; }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return !AllowModifying; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(T item)
        {
            AddRange(new[] { item });
        }

        public void AddRange(IEnumerable<T> items)
        {
            CheckModifying();
            int startIndex = _items.Count;
            var added = new List<T>();
            foreach (T item in items)
            {
                if (_ignoreDuplicates && _items.Contains(item))
                    continue;
                _items.Add(item);
                added.Add(item);
            }
            if (added.Count > 0)
                Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, startIndex));
        }

        public bool Remove(T item)
        {
            CheckModifying();
            int index = _items.IndexOf(item);
            if (index < 0)
                return false;
            _items.RemoveAt(index);
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            return true;
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            CheckModifying();
            // Copied first: items may be this collection itself.
            var removed = items.ToList().Where(item => _items.Remove(item)).ToList();
            if (removed.Count > 0)
                Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
        }

        /// <summary>
        /// Reported as the removal of every item (not as a Reset), so listeners learn what left.
        /// </summary>
        public void Clear()
        {
            CheckModifying();
            if (_items.Count == 0)
                return;
            var removed = new List<T>(_items);
            _items.Clear();
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Holds notifications back until the matching PushNotifications.
        /// </summary>
        public void DelayNotifications()
        {
            _delayDepth++;
        }

        /// <summary>
        /// Ends one DelayNotifications; the outermost one raises the held notifications in order.
        /// </summary>
        public void PushNotifications()
        {
            if (_delayDepth > 0)
                _delayDepth--;
            if (_delayDepth > 0)
                return;
            var pending = _delayedNotifications.ToArray();
            _delayedNotifications.Clear();
            foreach (var e in pending)
                OnCollectionChanged(e);
        }

        public void DelayNotificationsAndEnableModifying()
        {
            AllowModifying = true;
            DelayNotifications();
        }

        public void PushNotificationsAndDisableModifying()
        {
            AllowModifying = false;
            PushNotifications();
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null)
                handler(this, e);
        }

        private void Notify(NotifyCollectionChangedEventArgs e)
        {
            if (_delayDepth > 0)
                _delayedNotifications.Add(e);
            else
                OnCollectionChanged(e);
        }

        private void CheckModifying()
        {
            if (!AllowModifying)
                throw new NotSupportedException("This collection cannot be modified now.");
        }
    }
}
