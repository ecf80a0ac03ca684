/*
 * Holds one in-game currency's id, stock and name as Unity-serialized fields and converts it to
 * and from a flat string dictionary for storage. Serialize produces the keys "ID", "Stock" and
 * "Name", and Deserialize reads the same keys back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Market
{
    [Serializable]
    public class Currency
    {
        [SerializeField]
        protected string m_id;
        [SerializeField]
        protected float m_stock;
        [SerializeField]
        protected string m_name;

        public Currency(string id,float stock,string name)
        {
            m_id = id;
            m_stock = stock;
            m_name = name;
        }
        public string Id
        {
            get{return m_id;}
            set{m_id = value;}
        }
        public float Stock
        {
            get{return m_stock;}
            set{m_stock = value;}
        }
        public string Name
        {
            get{return m_name;}
            set{m_name = value;}
        }
        public Dictionary<string, string> Serialize()
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("ID", Id);
            keys.Add("Stock", Stock.ToString());
            keys.Add("Name", Name);
            return keys;
        }
        public bool Deserialize(Dictionary<string, string> keys)
        {
            if (keys == null) return false;
            // Data is applied only when the dictionary's "ID" equals this currency's Id, so an
            // entry for another currency returns false and changes nothing. The Id itself is never
            // overwritten, and a matching entry without "Stock" or "Name" throws
            // KeyNotFoundException.
            if (keys.ContainsKey("ID") && keys["ID"] == Id)
            {
                Stock = float.Parse(keys["Stock"]);
                Name = keys["Name"];
                return true;
            }
            return false;
        }
    }
}
