/*
 * Models purchasable items: a base product with a quantity, an equipped flag and an optional
 * in-app-purchase id, plus a pack variant that also holds a list of item ids and quantities.
 * Products convert to and from flat string dictionaries that use the same keys in both directions.
 * They compare equal by Id alone, so list removal and hashing treat two objects with one Id as the
 * same product.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Market
{
    [Serializable]
    public class Product
    {
        [SerializeField]
        protected string m_id;
        [SerializeField]
        protected string m_idIAP;
        [SerializeField]
        protected string m_description;
        [SerializeField]
        protected string m_name;
        [SerializeField]
        protected bool m_equipped;
        [SerializeField]
        protected float m_quantity;

        public Product(string id,string inapId,string name,string description,float quantity)
        {
            m_id = id;
            m_idIAP = inapId;
            m_quantity = quantity;
            m_description = description;
            m_name = name;
            m_equipped = false;
        }
        public string Id
        {
            get{return m_id;}
            set{m_id = value;}
        }
        public string IdIAP
        {
            get{return m_idIAP;}
            set{m_idIAP = value;}
        }
        public string Description
        {
            get{return m_description;}
            set{m_description = value;}
        }
        public string Name
        {
            get{return m_name;}
            set{m_name = value;}
        }
        public bool Equipped
        {
            get{return m_equipped;}
            set{m_equipped = value;}
        }
        public float Quantity
        {
            get{return m_quantity;}
            set{m_quantity = value;}
        }
        // Check if a 'virtual product' is still available, this implementation is stock dependant,
        // for consumables, or when  you can buy more than once, you may want to override this method.
        public virtual bool IsBought()
        {
            // Ownership is read from stock: a quantity of 1 or 0.5 counts as bought, while 0 or
            // any negative value does not.
            if (Quantity > 0)
            {
                return true;
            }
            return false;
        }
        public bool IsIAP()
        {
            // An empty IAP id marks a product bought with in-game currency, and any non-empty id
            // marks a real-money product. The id must not be null, because its Length is read.
            if (m_idIAP.Length > 0)
            {
                return true;
            }
            return false;
        }
        public Dictionary<string, string> Serialize()
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("ID", Id);
            keys.Add("IAPID", IdIAP);
            keys.Add("Name", Name);
            keys.Add("Description", Description);
            keys.Add("Quantity", Quantity.ToString());
            // Booleans are written as "True" or "False", which bool.Parse accepts again in
            // Deserialize.
            keys.Add("Equipped", Equipped.ToString());
            return keys;
        }
        public bool Deserialize(Dictionary<string, string> keys)
        {
            if (keys == null) return false;
            // Fields are overwritten only when "ID" matches. Every other key must be present,
            // because each one is read through the indexer and a missing key throws
            // KeyNotFoundException.
            if (keys.ContainsKey("ID") && keys["ID"] == Id)
            {
                IdIAP = keys["IAPID"];
                Name = keys["Name"];
                Description = keys["Description"];
                Quantity = float.Parse(keys["Quantity"]);
                Equipped = bool.Parse(keys["Equipped"]);
                return true;
            }
            return false;
        }
        public override bool Equals (object obj)
        {
            if (obj is Product)
			{
                Product p = (Product)obj;
                // Only Id decides equality, so Store.RemoveProduct removes the first listed
                // product with that Id even when it is a different object.
                return p.Id.Equals(Id);
            }
            return base.Equals (obj);
        }
        public override int GetHashCode()
        {
            // The hash follows Id to stay consistent with Equals, so Id must be non-null here.
            return Id.GetHashCode ();
        }
    }
    [Serializable]
    public class PackItem
    {
        public string item;
        public float quantity;
    }
    [Serializable]
    public class ProductPack : Product
    {
        [SerializeField]
        protected PackItem[] m_items;

        public ProductPack(string id,string inapId,string name,string description,float quantity,IEnumerable<PackItem> items):base(id,inapId,name,description,quantity)
		{
            SetItems(items);
        }
        public PackItem[] Items
        {
            get{return m_items;}
            set
            {
                SetItems(value);
            }
        }
        public void SetItems(IEnumerable<PackItem> items)
        {
            // The sequence is walked twice, first to size the array and then to fill it, so it
            // must yield the same items on both passes. The array holds references to the given
            // PackItem objects, not copies of them.
            int count = 0;
            IEnumerator<PackItem> enumerator = items.GetEnumerator();
            while (enumerator.MoveNext())
            {
                count++;
			}
            m_items = new PackItem[count];
            count = 0;
            foreach (PackItem item in items)
            {
                m_items[count++] = item;
            }
        }
    }
}
