// Stand-in for UnityScript.Lang.Array (UnityScript's dynamic array): a growable list of objects
// with the JavaScript-style members the scripts call, and ToBuiltin to get a typed .NET array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    /// <summary>
    /// Wraps a List&lt;object&gt; and serves it as a non-generic IList. Unlike UnityScript's Array,
    /// it has only a parameterless constructor and no Pop, Unshift, Join, Concat, Sort or Reverse.
    /// </summary>
    [Serializable]
    public class Array : IList
    {
        readonly List<object> items;

        public Array()
        {
            items = new List<object>();
        }

        public int length
        {
            get { return items.Count; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value < items.Count)
                {
                    items.RemoveRange(value, items.Count - value);
                }
                while (items.Count < value)
                {
                    items.Add(null);
                }
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public object this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Add(object value)
        {
            items.Add(value);
        }

        /// <summary>Appends a value and returns the new length.</summary>
        public int Push(object value)
        {
            items.Add(value);
            return items.Count;
        }

        /// <summary>Removes and returns the first value (null when empty).</summary>
        public object Shift()
        {
            if (items.Count == 0)
            {
                return null;
            }
            object first = items[0];
            items.RemoveAt(0);
            return first;
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        /// <summary>Removes the first element equal to the value.</summary>
        public void Remove(object value)
        {
            items.Remove(value);
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>A new typed .NET array of the given element type holding these values.</summary>
        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                result.SetValue(items[i], i);
            }
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return new UpdatableEnumerator(items);
        }

        public override string ToString()
        {
            string[] parts = new string[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                parts[i] = items[i] == null ? "" : items[i].ToString();
            }
            return string.Join(",", parts);
        }

        // An enumerator that can write back the element it stands on (UnityRuntimeServices.Update).
        internal class UpdatableEnumerator : IEnumerator
        {
            readonly List<object> list;
            int index = -1;

            public UpdatableEnumerator(List<object> list)
            {
                this.list = list;
            }

            public object Current
            {
                get
                {
                    if (index < 0 || index >= list.Count)
                    {
                        throw new InvalidOperationException("The enumerator is not on an element.");
                    }
                    return list[index];
                }
            }

            public bool MoveNext()
            {
                if (index < list.Count)
                {
                    index++;
                }
                return index < list.Count;
            }

            public void Reset()
            {
                index = -1;
            }

            public void Update(object value)
            {
                if (index >= 0 && index < list.Count)
                {
                    list[index] = value;
                }
            }
        }

        int IList.Add(object value)
        {
            items.Add(value);
            return items.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return items.Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return items.IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            items.Insert(index, value);
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        void ICollection.CopyTo(System.Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }
    }
}
