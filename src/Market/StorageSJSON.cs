/*
 * Keeps a JSON tree in memory and reads or writes it as a file under
 * Application.persistentDataPath. The root holds a "Currencies" object and a "Products" object,
 * each mapping an id to the string fields of one serialized item, plus any top-level keys set
 * through SetValue. Awake builds an empty tree, a later Read replaces it with the file's contents,
 * and Save writes the whole tree back. Callers pass in the dictionaries produced by
 * Currency.Serialize and Product.Serialize.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using SimpleJSON;

namespace Market
{
    public class StorageSJSON : MonoBehaviour
    {
        [SerializeField]
        protected string m_filePath;

        /// <summary>
        /// These three nodes must stay linked: the two section nodes are children of m_root, so
        /// edits made through them show up when m_root is saved.
        /// </summary>
        private JSONNode m_root = null;
        private JSONNode m_products = null;
        private JSONNode m_currencies = null;

        public virtual string FilePath
        {
            get { return m_filePath; }
        }
        private void Awake()
        {
            Initialize();
        }
        protected virtual void Initialize()
        {
            m_root = InstanceRoot();
            m_currencies = new JSONClass();
            m_products = new JSONClass();

            m_root.Add("Currencies", m_currencies);
            m_root.Add("Products", m_products);
        }
        public virtual void SetValue(string key, string value)
        {
            if (key.Length <= 0) return;
            // Values sit beside "Currencies" and "Products" in the root, so using either of those
            // names as a key replaces that section in the saved tree.
            if (m_root != null) m_root[key] = value;
        }
        public virtual string GetValue(string key)
        {
            if (key.Length <= 0)
            {
                return string.Empty;
            }
            if (m_root != null)
            {
                return m_root[key];
            }
            return string.Empty;
        }
        public virtual void SetCurrency(string id, Dictionary<string, string> serialization)
        {
            JSONClass obj = new JSONClass();
            foreach (KeyValuePair<string, string> keyPair in serialization)
            {
                obj.Add(keyPair.Key, keyPair.Value);
            }
            // Each field becomes a JSON string under the item's id in the "Currencies" section.
            m_currencies.Add(id, obj);
        }
        public virtual Dictionary<string, string> GetCurrency(string id, Dictionary<string, string> serialization)
        {
            JSONNode curr = m_currencies[id];
            // The incoming dictionary only supplies the field names; its values are ignored. For
            // an id that was never stored, the method returns null. For a stored id, every
            // requested field is returned, with an empty string wherever the stored object lacks
            // it. For example, template keys ID, Stock and Name against a stored object holding
            // only ID and Stock give Name "".
            if (curr != null)
            {
                Dictionary<string, string> keys = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> keyPair in serialization)
                {
                    if (curr[keyPair.Key] != null)
                    {
                        keys.Add(keyPair.Key, curr[keyPair.Key].Value);
                    }
                    else keys.Add(keyPair.Key, string.Empty);
                }
                return keys;
            }
            return null;
        }
        public virtual void SetProduct(string id, Dictionary<string, string> serialization)
        {
            JSONClass obj = new JSONClass();
            foreach (KeyValuePair<string, string> keyPair in serialization)
            {
                obj.Add(keyPair.Key, keyPair.Value);
            }
            m_products.Add(id, obj);
        }
        public virtual Dictionary<string, string> GetProduct(string id, Dictionary<string, string> serialization)
        {
            // Uses the same lookup as GetCurrency, applied to the "Products" section.
            JSONNode prd = m_products[id];
            if (prd != null)
            {
                Dictionary<string, string> keys = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> keyPair in serialization)
                {
                    if (prd[keyPair.Key] != null)
                    {
                        keys.Add(keyPair.Key, prd[keyPair.Key].Value);
                    }
                    else keys.Add(keyPair.Key, string.Empty);
                }
                return keys;
            }
            return null;
        }
        protected virtual SimpleJSON.JSONNode InstanceRoot()
        {
            return new JSONClass();
        }
        protected virtual SimpleJSON.JSONNode InstanceRoot(string data)
        {
            return JSON.Parse(data);
        }
        public virtual bool Read(out string errorMsg)
        {
            string filePtah = Path.Combine(Application.persistentDataPath, FilePath);
            // When the file is missing, the tree built in Awake stays in place, so later Get calls
            // return null and items keep their current values.
            if (!File.Exists(filePtah))
            {
                errorMsg = "File does not exists";
                return false;
            }
            errorMsg = string.Empty;

            using (StreamReader reader = new StreamReader(filePtah))
            {
                JSONNode root = JSON.Parse(reader.ReadToEnd());
                if (root == null)
                {
                    errorMsg = "File is empty";
                    return false;
                }
                // The section references are rebound to the parsed tree; otherwise later Set calls
                // would keep writing into the discarded tree.
                m_root = root;
                m_currencies = m_root["Currencies"];
                m_products = m_root["Products"];
            }
            return true;
        }
        public virtual bool Save(out string errorMsg)
        {
            errorMsg = string.Empty;
            string filePath = Path.Combine(Application.persistentDataPath, m_filePath);
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                // The tree is written in one piece and overwrites the whole file. errorMsg stays
                // empty, and any I/O exception from StreamWriter passes to the caller.
                writer.Write(m_root.ToString());
            }
            return true;
        }
    }
}
