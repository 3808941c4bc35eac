/*
 * Keeps registered program elements grouped by type id, along with optional item properties per
 * element and the single primary selected element. Registering and unregistering go through
 * Notify, which either calls the type id's listeners at once or, while a delay is open, queues the
 * event. PushNotifications closes one level of delay and, once none remain, replays the queue in
 * order. Changing the primary selection always raises its event immediately, even during a delay.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using TorteDex.SensorExplorer.Model.Ui.Properties;

namespace TorteDex.SensorExplorer.Model.ProgramSystem
{
    /// <summary>
    /// Keeps the program's elements in one list per type id. Listeners of a type id hear of every
    /// element added to or removed from its list; between DelayNotifications and the matching
    /// PushNotifications those notifications are held back and then raised in order.
    /// </summary>
    public class ProgramElementsRepository : IElementRepository
    {
        /// <summary>
        /// One list per type id, in registration order. A list is created the first time its type
        /// id is used.
        /// </summary>
        private readonly Dictionary<object, List<object>> _elements = new Dictionary<object, List<object>>();
        /// <summary>
        /// Keyed by the element itself. An entry exists only when it was registered with non-null
        /// properties.
        /// </summary>
        private readonly Dictionary<object, IUiProperties> _uiProperties = new Dictionary<object, IUiProperties>();
        /// <summary>
        /// One combined delegate per type id. Adding and removing listeners builds and takes apart
        /// this multicast delegate.
        /// </summary>
        private readonly Dictionary<object, EventHandler<NotifyCollectionChangedEventArgs>> _listeners = new Dictionary<object, EventHandler<NotifyCollectionChangedEventArgs>>();
        /// <summary>
        /// Held (type id, event) pairs, kept in the order they were produced.
        /// </summary>
        private readonly List<KeyValuePair<object, NotifyCollectionChangedEventArgs>> _heldNotifications = new List<KeyValuePair<object, NotifyCollectionChangedEventArgs>>();
        /// <summary>
        /// A counter, so nested DelayNotifications/PushNotifications pairs work. After two Delays,
        /// the first Push leaves the depth at 1, and only the second flushes.
        /// </summary>
        private int _delayDepth;
        private object _primarySelectedElement;

        public event EventHandler<SingleValueEventArgs<object>> PrimarySelectedElementChanged;

        public object PrimarySelectedElement
        {
            get { return _primarySelectedElement; }
        }

        /// <summary>
        /// Duplicates are not checked, so the same element can be registered twice. The Add event
        /// carries its index, Count - 1.
        /// </summary>
        public void RegisterElement(object typeId, object element, IUiProperties uiProperties = null)
        {
            List<object> list;
            if (!_elements.TryGetValue(typeId, out list))
                _elements[typeId] = list = new List<object>();

            list.Add(element);
            // Registering with null keeps any properties stored earlier, while a non-null value
            // overwrites them.
            if (uiProperties != null)
                _uiProperties[element] = uiProperties;
            Notify(typeId, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, element, list.Count - 1));
        }

        public void UnregisterElement(object element)
        {
            // The entries are copied first, so a listener that registers a new type id during
            // Notify does not break the enumeration. IndexOf finds only the first occurrence, so
            // at most one copy per list is removed.
            foreach (var kvp in _elements.ToList())
            {
                int index = kvp.Value.IndexOf(element);
                if (index < 0)
                    continue;
                kvp.Value.RemoveAt(index);
                Notify(kvp.Key, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, element, index));
            }
            _uiProperties.Remove(element);
            // Removing the selected element clears the selection, which raises
            // PrimarySelectedElementChanged with null.
            if (Equals(_primarySelectedElement, element))
                RequestChangePrimarySelectedElement(null);
        }

        /// <summary>A copy of the elements of this type, in the order they were registered.</summary>
        public IList<object> RetrieveElementList(object typeId)
        {
            List<object> list;
            // Returns a new list, so callers can change it freely without touching the stored one.
            // An unknown type id gives an empty list.
            return _elements.TryGetValue(typeId, out list) ? new List<object>(list) : new List<object>();
        }

        /// <summary>The properties the element was registered with, else a sensor's own, else null.</summary>
        public IUiProperties RetrieveElementUiProperties(object element)
        {
            IUiProperties properties;
            // The null check is needed because a Dictionary lookup with a null key throws.
            if (element != null && _uiProperties.TryGetValue(element, out properties))
                return properties;
            var sensor = element as Sensor;
            return sensor == null ? null : sensor.UiProperties;
        }

        public void RegisterElementListChangedListener(object typeId, EventHandler<NotifyCollectionChangedEventArgs> listener)
        {
            EventHandler<NotifyCollectionChangedEventArgs> existing;
            // When no listener exists, TryGetValue leaves existing null, and null plus listener is
            // just the listener.
            _listeners.TryGetValue(typeId, out existing);
            _listeners[typeId] = existing + listener;
        }

        public void UnregisterElementListChangedListener(object typeId, EventHandler<NotifyCollectionChangedEventArgs> listener)
        {
            EventHandler<NotifyCollectionChangedEventArgs> existing;
            if (_listeners.TryGetValue(typeId, out existing))
                _listeners[typeId] = existing - listener;
        }

        public void RequestChangePrimarySelectedElement(object element)
        {
            // Setting the same element again raises no event.
            if (Equals(_primarySelectedElement, element))
                return;
            _primarySelectedElement = element;
            if (PrimarySelectedElementChanged != null)
                PrimarySelectedElementChanged(this, new SingleValueEventArgs<object>(element));
        }

        public void DelayNotifications()
        {
            _delayDepth++;
        }

        public void PushNotifications()
        {
            // A Push without a matching Delay does not drive the depth below zero. It simply
            // flushes, with nothing held.
            if (_delayDepth > 0)
                _delayDepth--;
            if (_delayDepth > 0)
                return;
            // The queue is copied and cleared before raising, so listeners can add notifications
            // without changing the list being replayed. Those added notifications are raised at
            // once, because the depth is now 0.
            var held = _heldNotifications.ToArray();
            _heldNotifications.Clear();
            foreach (var notification in held)
                Raise(notification.Key, notification.Value);
        }

        private void Notify(object typeId, NotifyCollectionChangedEventArgs e)
        {
            if (_delayDepth > 0)
                _heldNotifications.Add(new KeyValuePair<object, NotifyCollectionChangedEventArgs>(typeId, e));
            else
                Raise(typeId, e);
        }

        private void Raise(object typeId, NotifyCollectionChangedEventArgs e)
        {
            EventHandler<NotifyCollectionChangedEventArgs> listener;
            if (_listeners.TryGetValue(typeId, out listener) && listener != null)
                listener(this, e);
        }
    }
}
