// Stand-in for the dd-plist library (NSDictionary: string keys to property list values, in insertion order).
using System.Collections.Generic;

namespace com.dd.plist
{
    public class NSDictionary : NSObject
    {
        private readonly List<KeyValuePair<string, NSObject>> entries = new List<KeyValuePair<string, NSObject>>();

        /// <summary>
        /// Putting a key that is already present moves it to the end of the order here, whereas
        /// dd-plist keeps it in its first place; this put also returns nothing rather than the
        /// previous value.
        /// </summary>
        public void put(string key, NSObject value)
        {
            remove(key);
            entries.Add(new KeyValuePair<string, NSObject>(key, value));
        }

        public void put(string key, string value) => put(key, new NSString(value));

        public void put(string key, long value) => put(key, new NSNumber(value));

        public bool containsKey(string key) => entries.Exists(e => e.Key == key);

        public NSObject get(string key) => entries.Find(e => e.Key == key).Value;

        public NSObject remove(string key)
        {
            var index = entries.FindIndex(e => e.Key == key);
            if (index < 0) return null;
            var value = entries[index].Value;
            entries.RemoveAt(index);
            return value;
        }

        public int count() => entries.Count;

        public string[] allKeys() => entries.ConvertAll(e => e.Key).ToArray();

        public override string ToString() => "{" + string.Join(", ", entries.ConvertAll(e => e.Key + "=" + e.Value)) + "}";

        public override bool Equals(object obj)
        {
            if (obj is not NSDictionary d || d.entries.Count != entries.Count) return false;
            foreach (var e in entries)
            {
                if (!Equals(e.Value, d.get(e.Key))) return false;
            }
            return true;
        }

        public override int GetHashCode() => entries.Count;
    }
}
