/*
 * Shows a minimal store that reads items from a StorageSJSON on the same object, buys one product
 * with coins at start and saves everything when destroyed. Start registers the inspector products
 * and currencies, loads stored values into those same objects and then runs the sample purchase.
 * Read must come after the storage lookup in Start, because storage is null until then.
 */
using UnityEngine;
using Market;

/*
 * A little test Store Example, It not include OpenIab or GooglePurchase, just a simple class to test and you can use it as a reference for
 * new implementations.
 */

[RequireComponent(typeof(StorageSJSON))]
public class MyStoreTest : Store
{
    StorageSJSON storage;
    [SerializeField]
    Product[] products;
    [SerializeField]
    Currency[] currencies;

	protected virtual void Start()
    {
        base.Start();
        // The store becomes Current only in Start, after Awake, so code that reads Store.Current
        // earlier does not get this store.
        Store.Current = this;

        foreach (Product p in products)
        {
            AddProduct(p);
        }
        foreach (Currency c in currencies)
        {
            AddCurrency(c);
        }
        storage = GetComponent<StorageSJSON>();
        Read();
        BuyMyProductX();
	}
    protected virtual void OnDestroy()
    {
        base.OnDestroy();
        Save();
    }
    // This method defines a product and currency to buy a virtual product, when buy this 
    // store will subscribe to 2 events, transaction succeded and transaction rejected
    public void BuyMyProductX()
    {
        Product product = FindProduct("product-1");
        Currency coin = FindCurrency("coin");

        if (product != null && coin != null)
        {
            // Buys one unit of "product-1" at price 5 in "coin". If either one is missing, nothing
            // is bought and no handler runs.
            TransactionVirtual blockSale = new TransactionVirtual(5.0f, 1.0f, product, coin, false);

            blockSale.Success += ProductXSuccess;
            blockSale.Fail += ProductXFail;

            Buy(blockSale);
        }
    }
    private void ProductXFail(ITransaction transaction)
    {
        Debug.LogError("Product X transaction faileded");
    }
    private void ProductXSuccess(ITransaction transaction)
    {
        Debug.Log("Product X transaction succeded");
    }
    public void Read()
    {
        string filePath = string.Empty;
        storage.Read(out filePath);
        foreach (Product p in products)
        {
            var keys = storage.GetProduct(p.Id, p.Serialize());
            // A null result means the item was never stored, so it keeps its inspector values.
            if (keys != null)
            {
                p.Deserialize(keys);
            }
        }
        foreach (Currency c in currencies)
        {
            var keys = storage.GetCurrency(c.Id, c.Serialize());
            if (keys != null)
                c.Deserialize(keys);
        }
    }
    public void Save()
    {
        foreach (Product p in products)
        {
            storage.SetProduct(p.Id, p.Serialize());
        }
        foreach (Currency c in currencies)
        {
            storage.SetCurrency(c.Id, c.Serialize());
        }
        string filePath = string.Empty;
        storage.Save(out filePath);
    }
}
