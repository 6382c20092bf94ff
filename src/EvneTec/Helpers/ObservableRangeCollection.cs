/*
 * Extends ObservableCollection with batch add, remove and replace that announce one collection
 * change per batch instead of one per item. Items are written through the protected Items list,
 * which raises no events itself, and each method then raises its own events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace EvneTec.Helpers
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {

        public ObservableRangeCollection() : base()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Throws if a CollectionChanged handler tries to change the collection while it is
            // being notified and more than one handler is subscribed.
            CheckReentrancy();

            // A Reset event carries no items or index, so listeners rebuild from the whole
            // collection.
            if (notificationMode == NotifyCollectionChangedAction.Reset)
            {
                foreach (var i in collection)
                {
                    Items.Add(i);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(notificationMode));
                return;
            }

            // Index of the first added item, e.g. 3 when appending to a three-item collection.
            var startIndex = Count;
            // The sequence is materialised once so the items added and the items reported are the
            // same; a List<T> argument is reused without copying.
            var changedItems = collection is List<T> ? (List<T>)collection : new List<T>(collection);
            foreach (var i in changedItems)
            {
                Items.Add(i);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(notificationMode, (IList)changedItems, startIndex));
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Each entry removes its first equal item, entries not present are skipped, and a
            // single Reset follows.
            foreach (var i in collection)
            {
                Items.Remove(i);
            }

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Replace(T item)
        {
            ReplaceRange(new T[] { item });
        }

        public void ReplaceRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Clearing Items raises nothing, so listeners see just the one Reset raised by
            // AddRange.
            Items.Clear();
            AddRange(collection, NotifyCollectionChangedAction.Reset);
        }
    }

}
