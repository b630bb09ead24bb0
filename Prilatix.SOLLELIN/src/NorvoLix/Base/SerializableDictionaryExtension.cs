/*
 * Combines two maps from a string key to time-stamped HistoryPoint series by adding into the first
 * map and returning it; when timestamps collide, the points already in the first map are kept.
 * Join builds a fresh inner dictionary for a new key, while Merge reuses the other map's inner
 * dictionary and returns the first map unchanged when the second map is null.
 */
using System;
using Prilatix.Base.ExtendedContainer;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.Base
{
    public static class SerializableDictionaryExtension
    {
        public static SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> Join(
            this SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> thisDictionary,
            SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> otherDictionary)
        {
            // ret is thisDictionary itself, so the caller's dictionary is modified in place rather
            // than copied.
            var ret = thisDictionary;
            foreach (var otherPair in otherDictionary)
            {
                if (!ret.ContainsKey(otherPair.Key)) ret.Add(otherPair.Key, new SerializableDictionary<DateTime, HistoryPoint>());

                foreach (var otherValue in otherPair.Value)
                {
                    // Existing timestamps win: with this {A:{t1:p1}} and other {A:{t1:q1,t2:q2}},
                    // A ends as {t1:p1,t2:q2}.
                    if (!ret[otherPair.Key].ContainsKey(otherValue.Key))
                    {
                        ret[otherPair.Key].Add(otherValue.Key, otherValue.Value);
                    }
                }
            }

            return ret;
        }


        public static SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> Merge(
            this SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> thisDictionary,
            SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> otherDictionary)
        {
            if (otherDictionary == null) return thisDictionary;
            var ret = thisDictionary;
            foreach (var otherPair in otherDictionary)
            {
                // A missing key takes the other inner dictionary object itself, so the loop below
                // finds every timestamp already present and adds nothing for that key.
                if (!ret.ContainsKey(otherPair.Key)) ret.Add(otherPair.Key, otherPair.Value);

                foreach (var otherValue in otherPair.Value)
                {
                    if (!ret[otherPair.Key].ContainsKey(otherValue.Key))
                    {
                        ret[otherPair.Key].Add(otherValue.Key, otherValue.Value);
                    }
                }
            }

            return ret;
        }
    }
}
