/*
 * Holds named filter criteria for an ICollectionView together with a caller-supplied predicate.
 * Filter has the object-to-bool shape of a view filter. It casts the item to T and returns
 * ObjectNullReturnVal for null or non-T items when that is set; otherwise it asks FilterFunc. A
 * null answer from FilterFunc falls back to DefaultVal. FilterFunc can build its answer from Pass,
 * Equals and Contains, where an unset or null criterion lets everything through. SetValue stores a
 * criterion and refreshes the view only when the value actually changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.Util
{
    public class CollectionViewFilter<T> where T : class
    {
        public delegate bool Compare<in TLocal, in TIn>(TLocal localVal, TIn inVal);

        public delegate bool? FilterDelegate(CollectionViewFilter<T> filter, T obj);

        protected IDictionary<string, object> Values { get; } = new Dictionary<string, object>();

        
        protected ICollectionView View { get; }

        public FilterDelegate FilterFunc { get; set; }

        public bool DefaultVal { get; set; } = true;

        public bool? ObjectNullReturnVal { get; set; }

        public CollectionViewFilter(ICollectionView view)
        {
            View = view;
        }

        public CollectionViewFilter<T> SetValue(string key, object val)
        {
            object oldVal = DictionaryUtils.Get(Values, key);
            // Setting an equal value, for example "ab" twice, returns early so the view is not
            // re-filtered needlessly.
            if (Equals(oldVal, val))
                return this;

            Values[key] = val;
            Refresh();

            return this;
        }

        public TVal GetValue<TVal>(string key)
        {
            return (TVal)DictionaryUtils.Get(Values, key);
        }

        public object this[string key]
        {
            get { return GetValue<object>(key); }
            set { SetValue(key, value); }
        }

        public bool Pass<TVal, TIn>(string key, TIn inVal, Compare<TVal, TIn> compareFunc)
        {
            // A missing key or a null stored value means the criterion is inactive and passes. An
            // active criterion fails a null input. Example: with "ab" stored, Contains gives false
            // for null and true for "xABc".
            if (!Values.ContainsKey(key))
                return true;

            TVal local = GetValue<TVal>(key);
            if (local == null) return true;
            if (inVal== null) return false;

            return compareFunc(local, inVal);
        }

        public bool Equals(string key, object inVal)
        {
            // The comparison is called on the input value, which Pass has already ensured is
            // non-null.
            return Pass<object, object>(key, inVal, (local, toCompare) => toCompare.Equals(local));
        }

        public bool Contains(string key, string inVal, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
        {
            return Pass<string, string>(key, inVal, (local, toCompare) => toCompare.Contains(local, stringComparison));
        }

        public CollectionViewFilter<T> Refresh()
        {
            View.Refresh();
            return this;
        }

        public bool Filter(object item)
        {
            var val = item as T;

            // When ObjectNullReturnVal is null, null and non-T items reach FilterFunc as null.
            if (val == null && ObjectNullReturnVal.HasValue)
                return ObjectNullReturnVal.Value;

            // FilterFunc must be assigned before the view filters, since it is called without a
            // check.
            return FilterFunc(this, val) ?? DefaultVal;
        }
    }
}
