/*
 * Turns the store into a singleton that persists across scenes, loads its catalogue from inspector
 * arrays and a JSON storage component, and buys items with the "coin" currency. Awake sets up the
 * lists and claims the singleton, and Start loads every product group and the coin from storage.
 * Each purchase helper wraps the item in a transaction, passes it to Buy and then saves.
 * Characters, skins, boards and power-up upgrades get ids built from their type enums, and those
 * ids key both the store lookups and the saved entries.
 */
using UnityEngine;
using Market;

public class MyStore : Store
{
    [SerializeField]
    StorageSJSON storage;

    [SerializeField]
    Product[] _products;

    [SerializeField]
    ProductCharacter[] _characters;

    [SerializeField]
    ProductCharacterSkin[] _characterSkins;

    [SerializeField]
    ProductBoard[] _boards;

    [SerializeField]
    ProductPowerUpUpgrade[] _powerUpUpgrades;

    [SerializeField]
    Currency _coin;

    private static MyStore s_instance = null;

    #region SINGLETON

    public static MyStore Instance
    {
        get { return s_instance; }
    }

    protected virtual void Awake()
    {
        // Base Awake runs first so the lists exist before anything else touches them. A second
        // instance is destroyed along with its game object, which leaves the first one as both
        // Instance and Store.Current.
        base.Awake();
        if (s_instance != null)
        {
            if (s_instance != this)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            Store.Current = this;
            s_instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

	protected virtual void Start()
    {
        base.Start();
        LoadProducts();
	}

    #endregion

    #region PROPERTIES

    #endregion

    #region PUBLIC_METHODS

    //RESET EVERYTHING, USE WITH CAUTION

    public void ResetStore()
    {
        foreach (Product p in m_products)
        {
            // Only product quantities and currency stock are zeroed; equipped flags stay as they
            // were, and the zeroed state is written to storage at once.
            p.Quantity = 0;
        }
        foreach (Currency curr in m_currencies)
        {
            curr.Stock = 0;
        }
        Save();
    }

    #endregion

    #region GENERAL_HANDLERS

    public void Save()
    {
        string filePath = string.Empty;
        foreach (Product p in m_products)
        {
            storage.SetProduct(p.Id, p.Serialize());
        }

        // Of the currencies, only _coin is written.
        storage.SetCurrency(_coin.Id, _coin.Serialize());

        storage.Save(out filePath);
    }

    private void LoadProducts()
    {
        string filePath = string.Empty;
        // The result of Read is not checked. When reading fails, items keep their inspector
        // values, because GetProduct returns null and Deserialize ignores null.
        storage.Read(out filePath);

        for (int i = 0; i < _products.Length; i++ )
        {
            AddProduct(_products[i]);
            // The item's own Serialize output is passed only as the list of field names to fetch.
            // Stored values then overwrite the inspector values when the stored ID matches.
            _products[i].Deserialize(storage.GetProduct(_products[i].Id, _products[i].Serialize()));
        }

        for (int i = 0; i < _characters.Length; i++ )
        {
            // The id must be set before AddProduct and the storage lookup, since both
            // BuyCharacter's FindProduct and the saved entry are keyed by this enum name.
            _characters[i].Id = _characters[i].CharacterType.ToString();
            AddProduct(_characters[i]);
            _characters[i].Deserialize(storage.GetProduct(_characters[i].Id, _characters[i].Serialize()));
        }

        for (int i = 0; i < _characterSkins.Length; i++)
        {
            // Skin ids join the two enum names with no separator: a character type printing as A
            // and a skin printing as B give the id "AB".
            _characterSkins[i].Id = _characterSkins[i].CharacterType.ToString() + _characterSkins[i].SkinType.ToString();
            AddProduct(_characterSkins[i]);
            _characterSkins[i].Deserialize(storage.GetProduct(_characterSkins[i].Id, _characterSkins[i].Serialize()));
        }

        for (int i = 0; i < _boards.Length; i++)
        {
            _boards[i].Id = _boards[i].BoardType.ToString();
            AddProduct(_boards[i]);
            _boards[i].Deserialize(storage.GetProduct(_boards[i].Id, _boards[i].Serialize()));
        }

        for (int i = 0; i < _powerUpUpgrades.Length; i++)
        {
            _powerUpUpgrades[i].Id = _powerUpUpgrades[i].PowerUpType.ToString();
            AddProduct(_powerUpUpgrades[i]);
            _powerUpUpgrades[i].Deserialize(storage.GetProduct(_powerUpUpgrades[i].Id, _powerUpUpgrades[i].Serialize()));
        }
 
        AddCurrency(_coin);
        _coin.Deserialize(storage.GetCurrency(_coin.Id, _coin.Serialize()));
    }

    private void OnDestroy()
    {
        // Only the registered instance saves, so a duplicate destroyed in Awake cannot overwrite
        // the stored data with its inspector values.
        if (s_instance != null && s_instance == this)
        {
            Save();
        }
    }

   public Currency FindCoin()
   {
        // Looks up the currency by the fixed id "coin", so _coin must carry that id for the buy
        // helpers to charge it.
        return Store.Current.FindCurrency("coin");
   }

   public void BuyProduct(string pId, float pPrice, TransactionHandler success)
   {
       Product product = FindProduct(pId);
       Currency coin = FindCoin();
       // If pId matches no product, a null product is passed on. Save runs as soon as Buy returns
       // and stores whatever state the purchase has reached by then.
       TransactionVirtual blockSale = new TransactionVirtual(pPrice, 1.0f, product, coin,false);
       blockSale.Success+= success; 
       Buy(blockSale);

       Save();
   }

   public void BuyRemoveAds(TransactionHandler success)
   {
       // This is a real-money purchase with buyOnce set to true, so an already owned removeAds
       // product fails immediately. RemoveAdsSuccess is attached before the caller's handler, so
       // ads are handled and data is saved before the caller is notified.
       TransactionOpenIAB blockSale = new TransactionOpenIAB(FindProduct("removeAds"), 1.0f,true);
       blockSale.Success+=RemoveAdsSuccess;
       blockSale.Success+= success; 
       Buy(blockSale);
   }

   void RemoveAdsSuccess(ITransaction transaction)
   {
       if (BxAds.GetInstance() != null)
           BxAds.GetInstance().OnPurchaseCompleted();

       Save();
       // The handler detaches itself after running once.
       transaction.Success-=RemoveAdsSuccess;
   }

    #endregion

    #region PRODUCT_CHARACTER

   public ProductCharacter FindProductCharacter(eCharacterType pType)
   {
       foreach (ProductCharacter c in _characters)
       {
           if (c.CharacterType == pType)
               return c;
       }
       return null;
   }

   public void BuyCharacter(eCharacterType pType, TransactionHandler success)
   {
       Product product = FindProduct(pType.ToString());
       Currency coin = FindCoin();
       // The product is cast to ProductCharacter to read its price; an unknown character type
       // gives a null product, and reading Price then throws NullReferenceException.
       TransactionVirtual blockSale = new TransactionVirtual(((ProductCharacter)product).Price, 1.0f, product, coin,false);
       blockSale.Success+= success; 
       Buy(blockSale);
       Save();
   }

   #endregion

    #region PRODUCT_CHARACTER_SKIN

   public ProductCharacterSkin FindProductCharacterSkin(eCharacterType pType, eSkinType pSkinType)
   {
       foreach (ProductCharacterSkin ps in _characterSkins)
       {
           if (ps.CharacterType == pType && ps.SkinType == pSkinType)
               return ps;
       }
       return null;
   }

   public void BuyCharacterSkin(eCharacterType pType, eSkinType pSkinType, TransactionHandler success)
   {
       Product product = FindProduct(pType.ToString() + pSkinType.ToString());
       Debug.Log(product.Id);
       Currency coin = FindCoin();
       TransactionVirtual blockSale = new TransactionVirtual(((ProductCharacterSkin)product).Price, 1.0f, product, coin,false);
       blockSale.Success+= success; 
       Buy(blockSale);
       Save();
   }

   #endregion

    #region PRODUCT_BOARD

   public ProductBoard FindProductBoard(eBoardType pType)
   {
       foreach (ProductBoard b in _boards)
       {
           if (b.BoardType == pType)
               return b;
       }
       return null;
   }

   public void BuyBoard(eBoardType pType, TransactionHandler success)
   {
       Product product = FindProduct(pType.ToString());
       Currency coin = FindCoin();
       TransactionVirtual blockSale = new TransactionVirtual(((ProductBoard)product).Price, 1.0f, product, coin,false);
       blockSale.Success+= success; 
       Buy(blockSale);
       Save();
   }

   #endregion

    #region PRODUCT_POWER_UP_UPGRADE

   public ProductPowerUpUpgrade FindProductPowerUpUpgrade(ePowerUpType pType)
   {
       foreach (ProductPowerUpUpgrade pu in _powerUpUpgrades)
       {
           if (pu.PowerUpType == pType)
               return pu;
       }
       return null;
   }

   public void BuyPowerUpUpgrade(ePowerUpType powerUp, TransactionHandler success)
   {
       Product product = FindProduct(powerUp.ToString());
       Currency coin = FindCoin();
       TransactionVirtual blockSale = new TransactionVirtual(((ProductPowerUpUpgrade)product).Price, 1.0f, product, coin, false);
       blockSale.Success+= success; 
       Buy(blockSale);
       Save();
   }

   #endregion

   #region GAME_CHARACTER_METHODS

   public int getProductCount(string pId)
   {
       // Quantity is truncated to int, so 2.7 gives 2; an unknown id throws
       // NullReferenceException.
       return (int)FindProduct(pId).Quantity;
   }

   public bool useProduct(string pId)
   {
       // Returns false when the id is unknown, because Take rejects null, or when less than one
       // unit remains.
       bool b = Take(FindProduct(pId),1);
       return b;
   }

   public bool useProduct(string pId,int pCant)
   {
       bool b = Take(FindProduct(pId), pCant);
       return b;
   }

   #endregion
}
