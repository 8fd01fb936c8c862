// Stand-in for Photon (ExitGames.Client.Photon): the Hashtable of custom properties.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }

        internal Hashtable Copy()
        {
            var h = new Hashtable();
            foreach (var kv in this)
            {
                h.Add(kv.Key, kv.Value);
            }
            return h;
        }

        // PUN's merge rule: a null value deletes the key.
        internal void Merge(Hashtable props)
        {
            foreach (var kv in props)
            {
                if (kv.Value == null)
                {
                    Remove(kv.Key);
                }
                else
                {
                    base[kv.Key] = kv.Value;
                }
            }
        }
    }
}
