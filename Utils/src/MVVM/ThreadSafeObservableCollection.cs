/*
 * Adds a per-instance lock to the collection's mutation hooks, so inserts, removals, replacements,
 * moves and clears never overlap. The lock object is exposed through IThreadSafe, so code that
 * enumerates the collection can take the same lock and keep writes out.
 */
using System.Collections.ObjectModel;

namespace Utils.MVVM
{
    //线程安全集合类
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>, IThreadSafe
    {
        public object ObjectForLock
        {
            get { return _objectForLock; }
        }
        protected override void SetItem(int index, T item)
        {
            // The lock is still held while the base method raises CollectionChanged and
            // PropertyChanged, so handlers of those events run inside it.
            lock (ObjectForLock)
            {
                base.SetItem(index, item);
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            lock (ObjectForLock)
            {
                base.MoveItem(oldIndex, newIndex);
            }
        }
        protected override void ClearItems()
        {
            lock (ObjectForLock)
            {
                base.ClearItems();
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (ObjectForLock)
            {
                base.RemoveItem(index);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            lock (ObjectForLock)
            {
                base.InsertItem(index, item);
            }
        }

        /// <summary>
        /// Each collection gets its own lock object, and the field is readonly, so the object
        /// behind ObjectForLock never changes.
        /// </summary>
        private readonly object _objectForLock = new object();
    }
}
