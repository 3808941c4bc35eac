// Stand-in for the maker's TorteDex.ComponentModel.IObservableCollection<T>: a collection that
// tells its listeners (INotifyCollectionChanged) when items are added or removed.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace TorteDex.ComponentModel
{
    public interface IObservableCollection<T> : ICollection<T>, INotifyCollectionChanged
    {
        T this[int index] { get; }
    }
}
