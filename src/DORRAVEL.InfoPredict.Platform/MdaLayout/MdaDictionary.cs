/*
 * Exposes a fixed block of MDA words as a dictionary whose allowed keys are given up front, with
 * each key bound to one word by its position in the key array. Reads and writes never touch
 * storage directly: they go through the supplied getter and setter, and the getter's null result
 * is what marks a key as absent. Because of this, ContainsKey, Keys, Values, Count and enumeration
 * all rescan the slots through the getter on each call. Erasing is done by passing null to the
 * setter, so only instances built with canErase true support Remove and Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRAVEL.InfoPredict.Platform.MdaLayout
{
    /// <summary>
    /// TValue must be a value type so the getter can return TValue? and use null to mean no value
    /// is stored.
    /// </summary>
    internal class MdaDictionary<TValue> : IDictionary<int, TValue>, IReadOnlyDictionary<int, TValue> where TValue : struct
    {
        private readonly MdaDataSlot Location;
        private readonly int[] AllowedKeys;
        private readonly Func<MdaDataSlot, TValue?> getter;
        private readonly Action<MdaDataSlot, TValue?, int> setter;
        private readonly bool canErase;
        /// <summary>
        /// Chosen once by the constructor and decides whether key positions step through 16-bit
        /// words or single bytes.
        /// </summary>
        private readonly bool isInt16;

        /// <summary>
        /// The non-erasable form adapts a setter that takes a plain TValue; unwrapping with
        /// value!.Value is only reached with non-null values, because the one null-passing call in
        /// Remove throws first when canErase is false.
        /// </summary>
        public MdaDictionary(MdaDataSlot location, int[] keys, Func<MdaDataSlot, TValue?> getter, Action<MdaDataSlot, TValue, int> setter)
            : this(location, keys, getter, (slot, value, key) => setter(slot, value!.Value, key), false)
        {
        }

        public MdaDictionary(MdaDataSlot location, int[] keys, Func<MdaDataSlot, TValue?> getter, Action<MdaDataSlot, TValue?, int> setter, bool canErase)
        {
            // The key count must match the slot size in bytes or in 16-bit words, and the byte
            // check is tried first; for example a slot with LengthBytes 8 and 8 keys uses byte
            // words, while a 16-bit match also needs OffsetInt16 to be non-null.
            if (keys.Length == location.LengthBytes)
            {
                isInt16 = false;
            }
            else if (keys.Length == location.LengthInt16)
            {
                isInt16 = true;
                if (location.OffsetInt16 is null)
                {
                    throw new ArgumentException("16-bit MDA dictionaries must be aligned to a 16-bit slot boundary");
                }
            }
            else
            {
                throw new ArgumentException("Keys array is not the same length as the MDA slot");
            }
            Location = location;
            AllowedKeys = keys;
            this.getter = getter;
            this.setter = setter;
            this.canErase = canErase;
        }

        /// <summary>
        /// Yields one sub-slot per allowed key in key-array order, so Values and Count see slots in
        /// the same order as the keys.
        /// </summary>
        private IEnumerable<MdaDataSlot> InnerLocations => Enumerable.Range(0, AllowedKeys.Length).Select(GetIndexLocation);

        private MdaDataSlot GetIndexLocation(int index)
        {
            if (isInt16)
            {
                // Key at index i lives i words past the slot start; with keys {10, 20, 30} in byte
                // mode at OffsetBytes 5, key 30 maps to For8BitWord(7).
                return MdaDataSlot.For16BitWord(Location.OffsetInt16!.Value + index);
            }
            else
            {
                return MdaDataSlot.For8BitWord(Location.OffsetBytes + index);
            }
        }

        /// <summary>
        /// Array.IndexOf returns the first match, so a repeated key shares the first slot, and a
        /// key that is not allowed would give -1; every public caller checks AllowedKeys.Contains
        /// before reaching this.
        /// </summary>
        private MdaDataSlot GetKeyLocation(int key)
        {
            int index = Array.IndexOf(AllowedKeys, key);
            return GetIndexLocation(index);
        }

        /// <summary>
        /// Clears every allowed slot before copying, so keys missing from source end up absent;
        /// because Clear goes through Remove, this needs canErase.
        /// </summary>
        public void AssignAllValues(IDictionary<int, TValue> source)
        {
            Clear();
            foreach(int k in source.Keys)
            {
                this[k] = source[k];
            }
        }

        public void Add(int key, TValue value)
        {
            if (!AllowedKeys.Contains(key))
            {
                throw new ArgumentException("Specified key is not valid for this dictionary");
            }
            if (ContainsKey(key))
            {
                throw new ArgumentException("An item with the same key has already been added");
            }
            setter(GetKeyLocation(key), value, key);
        }

        public bool ContainsKey(int key) => TryGetValue(key, out _);

        /// <summary>
        /// Filters in key-array order and reads each slot through the getter on every enumeration.
        /// </summary>
        public IEnumerable<int> Keys => AllowedKeys.Where(k => ContainsKey(k));

        ICollection<int> IDictionary<int, TValue>.Keys => Keys.ToList();

        /// <summary>
        /// Returns false, without calling the setter, for keys outside the allowed set or slots
        /// that already read as null.
        /// </summary>
        public bool Remove(int key)
        {
            if (!canErase)
            {
                throw new NotSupportedException("Cannot remove data from the dictionary");
            }
            if (!AllowedKeys.Contains(key))
            {
                //Did not even exist in the dictionary
                return false;
            }
            var location = GetKeyLocation(key);
            if (getter(location) is null)
            {
                //already removed
                return false;
            }
            setter(location, null, key);
            return true;
        }

        public bool TryGetValue(int key, out TValue value)
        {
            if (!AllowedKeys.Contains(key))
            {
                value = default;
                return false;
            }
            var val = getter(GetKeyLocation(key));
            if (val.HasValue)
            {
                value = val.Value;
                return true;
            }
            else
            {
                value = default;
                return false;
            }
        }

        public IEnumerable<TValue> Values => InnerLocations.Select(getter).Where(v => v.HasValue).Select(v => v!.Value);

        ICollection<TValue> IDictionary<int, TValue>.Values => Values.ToList();

        public TValue this[int key]
        {
            get
            {
                if (!TryGetValue(key, out TValue value))
                {
                    throw new KeyNotFoundException();
                }
                return value;
            }
            // Unlike Add, this overwrites an existing value without checking whether the key is
            // already present.
            set
            {
                if (!AllowedKeys.Contains(key))
                {
                    throw new ArgumentException($"Key {key} is not valid for this dictionary");
                }
                var location = GetKeyLocation(key);
                setter(location, value, key);
            }
        }

        void ICollection<KeyValuePair<int, TValue>>.Add(KeyValuePair<int, TValue> item) => Add(item.Key, item.Value);

        /// <summary>
        /// Calls Remove for every allowed key, so on a dictionary built without canErase this
        /// throws NotSupportedException.
        /// </summary>
        public void Clear()
        {
            foreach (var key in AllowedKeys)
            {
                Remove(key);
            }
        }

        bool ICollection<KeyValuePair<int, TValue>>.Contains(KeyValuePair<int, TValue> item)
        {
            //Since value is known to be a value type we can use object.Equals to compare it to a boxed potentially-present value.
            return TryGetValue(item.Key, out TValue value) && item.Value.Equals(value);
        }

        void ICollection<KeyValuePair<int, TValue>>.CopyTo(KeyValuePair<int, TValue>[] array, int arrayIndex)
        {
            int index = arrayIndex;
            foreach (KeyValuePair<int, TValue> item in this)
            {
                array[index++] = item;
            }
        }

        /// <summary>
        /// Counts by reading every slot, so the result reflects the current storage rather than a
        /// cached total.
        /// </summary>
        public int Count => InnerLocations.Select(getter).Where(v => v.HasValue).Count();

        public bool IsReadOnly => false;

        /// <summary>
        /// Erases only when the stored value equals the given one; a mismatch returns false and
        /// leaves the slot unchanged.
        /// </summary>
        bool ICollection<KeyValuePair<int, TValue>>.Remove(KeyValuePair<int, TValue> item)
        {
            return TryGetValue(item.Key, out TValue value) && item.Value.Equals(value) && Remove(item.Key);
        }

        /// <summary>
        /// Pairs each key with its index so the slot is found by position, skipping the IndexOf
        /// search that GetKeyLocation would do.
        /// </summary>
        IEnumerator<KeyValuePair<int, TValue>> IEnumerable<KeyValuePair<int, TValue>>.GetEnumerator()
        {
            foreach ((var key, var index) in AllowedKeys.Select((k, i) => (k, i)))
            {
                var location = GetIndexLocation(index);
                var getterValue = getter(location);
                if (getterValue.HasValue)
                {
                    yield return new KeyValuePair<int, TValue>(key, getterValue.Value);
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ((IEnumerable<KeyValuePair<int, TValue>>)this).GetEnumerator();
    }
}
