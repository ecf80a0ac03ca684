/*
 * Exercises the Market store through xUnit. Each test gets a fresh Store component with a 10-coin
 * currency, a sword product and a recording listener. It then drives transactions through Outcome,
 * which reports whether Success or Fail fired. The asserts pin down price times count, buy-once
 * refusals, packs, gifts, timed gifts and all-or-nothing multiple purchases. They also cover
 * equipment, in-app billing through OnePF events, and JSON storage that must survive a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Market;
using OnePF;
using UnityEngine;
using Xunit;

public class MarketTests
{
    /// <summary>
    /// Built anew for every test, since xUnit creates one class instance per test, so stock changed
    /// by one test never reaches another.
    /// </summary>
    private readonly Store _store;
    /// <summary>
    /// Starts at 10 coins; the asserts below count down from this, e.g. a price of 4 times 2 leaves
    /// 2.
    /// </summary>
    private readonly Currency _coin = new Currency("coin", 10, "Coin");
    /// <summary>
    /// Starts with Quantity 0, which the failure and equipment tests rely on.
    /// </summary>
    private readonly Product _sword = new Product("sword", "", "Sword", "", 0);
    /// <summary>
    /// Records each store callback as a string such as "Begin" or "+2 sword"; tests compare the
    /// whole list in order.
    /// </summary>
    private readonly MarketListener _listener = new MarketListener();

    public MarketTests()
    {
        // Runs before any Unity object is built, so each test starts on a reset host.
        TestData.ResetHost();
        _store = new GameObject("Store").AddComponent<Store>();
        // Outcome buys through Store.Current rather than _store, so it must point at this test's
        // store.
        Store.Current = _store;
        _store.AddCurrency(_coin);
        _store.AddProduct(_sword);
        _store.AddListener(_listener);
    }

    /// <summary>
    /// Returns "Success" or "Fail" for whichever event fired last, or "none" if neither did. Only
    /// events raised before Buy returns count, so in M6 the payment is made inside the listener's
    /// OnBegin, during the call.
    /// </summary>
    private static string Outcome(ITransaction transaction)
    {
        string outcome = "none";
        transaction.Success += t => outcome = "Success";
        transaction.Fail += t => outcome = "Fail";
        Store.Current.Buy(transaction);
        return outcome;
    }

    [Fact]
    public void M1_VirtualPurchaseGivesTheProductAndTakesThePrice()
    {
        // The first argument is the unit price and the second the count: 4 × 2 = 8 coins leaves 10
        // − 8 = 2, and the listener sees one grant of 2 between Begin and End.
        Assert.Equal("Success", Outcome(new TransactionVirtual(4, 2, _sword, _coin, false)));

        Assert.Equal(2, _sword.Quantity);
        Assert.Equal(2, _coin.Stock);
        Assert.Equal(new[] { "Begin", "+2 sword", "Success", "End" }, _listener.Calls);
    }

    [Fact]
    public void M1_VirtualPurchaseFailsWithoutTheCurrencyOrWhenABuyOnceProductIsBought()
    {
        // Asking for 11 coins against a stock of 10 fails and grants nothing.
        Assert.Equal("Fail", Outcome(new TransactionVirtual(11, 1, _sword, _coin, false)));
        Assert.Equal(0, _sword.Quantity);

        // With one sword already held, a transaction whose last argument is true is refused even
        // though one coin would suffice.
        _sword.Quantity = 1;
        Assert.Equal("Fail", Outcome(new TransactionVirtual(1, 1, _sword, _coin, true)));

        Assert.Equal(1, _sword.Quantity);
        Assert.Equal(10, _coin.Stock);
        // A failure is still bracketed by Begin and End, and neither attempt touches stock.
        Assert.Equal(new[] { "Begin", "Fail", "End", "Begin", "Fail", "End" }, _listener.Calls);
    }

    [Fact]
    public void M2_EachPackBoughtGivesThePackAndItsItemsAndTakesItsPrice()
    {
        Currency gold = new Currency("gold", 0, "Gold");
        _store.AddCurrency(gold);
        // Each pack bought gives 3 swords and 50 gold, so two packs give 6 and 100.
        PackItem swords = new PackItem { item = "sword", quantity = 3 };
        PackItem golds = new PackItem { item = "gold", quantity = 50 };
        ProductPack pack = new ProductPack("pack", "", "Pack", "", 0, new[] { swords, golds });
        _store.AddProduct(pack);

        // A price of 4 times 2 packs takes 8 coins: 10 − 8 = 2.
        Assert.Equal("Success", Outcome(new TransactionVirtualPack(4, 2, pack, _coin, false)));

        Assert.Equal(2, pack.Quantity);
        Assert.Equal(6, _sword.Quantity);
        Assert.Equal(100, gold.Stock);
        Assert.Equal(2, _coin.Stock);
        // One more pack at 4 against the 2 coins left must fail.
        Assert.Equal("Fail", Outcome(new TransactionVirtualPack(4, 1, pack, _coin, false)));
    }

    [Fact]
    public void M3_AGiftGivesStockWithoutAPrice()
    {
        // A gift of 3 swords leaves the coins at 10.
        Assert.Equal("Success", Outcome(new TransactionGift(3, _sword, false)));

        Assert.Equal(3, _sword.Quantity);
        Assert.Equal(10, _coin.Stock);
        // A buy-once gift is refused because the sword is already held.
        Assert.Equal("Fail", Outcome(new TransactionGift(1, _sword, true)));
    }

    [Fact]
    public void M3_ATimedGiftGivesItsCurrencyEachTimeItsWaitHasPassed()
    {
        TimedGift gift = new GameObject("Gift").AddComponent<TimedGift>();
        gift.CurrencyId = "coin";
        gift.Gift = 5;
        gift.SecondsToWait = 60;
        List<float> received = new List<float>();
        gift.GiftReceived += coins => received.Add(coins);

        // Two frames with the initial reward date must give nothing yet.
        Commands.Frames(2);
        Assert.Empty(received);

        // Moving the reward date back 61 seconds passes the 60-second wait, so the next frames
        // grant exactly one gift of 5: 10 + 5 = 15 coins. A TimeLeft above 50 seconds shows the
        // wait started over.
        gift.RewardDate = DateTime.Now.AddSeconds(-61);
        Commands.Frames(2);

        Assert.Equal(new[] { 5f }, received);
        Assert.Equal(15, _coin.Stock);
        Assert.True(gift.TimeLeft() > TimeSpan.FromSeconds(50));
    }

    [Fact]
    public void M4_SeveralAtOnceSucceedWhenAllSucceedAndFailWhenOneFails()
    {
        Product shield = new Product("shield", "", "Shield", "", 0);
        _store.AddProduct(shield);
        TransactionVirtual sword = new TransactionVirtual(3, 1, _sword, _coin, false);
        TransactionVirtual shieldSale = new TransactionVirtual(3, 1, shield, _coin, false);
        // Both purchases at 3 coins succeed together: 10 − 6 = 4.
        Assert.Equal("Success", Outcome(new TransactionMultiple(new ITransaction[] { sword, shieldSale })));
        Assert.Equal(4, _coin.Stock);

        TransactionVirtual cheap = new TransactionVirtual(1, 1, _sword, _coin, false);
        TransactionVirtual dear = new TransactionVirtual(50, 1, shield, _coin, false);
        // 1 + 50 exceeds the 4 coins left, so the whole set fails, and the shield count stays at
        // the 1 from the first set.
        Assert.Equal("Fail", Outcome(new TransactionMultiple(new ITransaction[] { cheap, dear })));
        Assert.Equal(1, shield.Quantity);
    }

    [Fact]
    public void M5_StockAndEquipmentFollowTheStoreRules()
    {
        // Lookups return the registered instances themselves; an unknown id gives null.
        Assert.Same(_sword, _store.FindProduct("sword"));
        Assert.Same(_coin, _store.FindCurrency("coin"));
        Assert.Null(_store.FindProduct("bow"));
        // Equipping fails while none is held.
        Assert.False(_store.Equip(_sword));

        Assert.True(_store.Give("sword", 2));
        Assert.True(_store.Equip(_sword));
        // Taking 3 of 2 is refused. Taking down to 1 keeps the sword equipped, and taking the last
        // one unequips it, which the listener records after the removal.
        Assert.False(_store.Take(_sword, 3));
        Assert.True(_store.Take(_sword, 1));
        Assert.True(_store.IsEquipped(_sword));
        Assert.True(_store.Take(_sword, 1));
        Assert.False(_sword.Equipped);

        // Enough compares fractional amounts: 10 of 10 is enough, 10.5 is not.
        Assert.True(_store.Enough(_coin, 10));
        Assert.False(_store.Enough(_coin, 10.5f));
        Assert.False(_store.Take(_coin, 11));
        Assert.True(_store.Give("coin", 5));
        Assert.Equal(15, _coin.Stock);
        // Direct Give, Take and Equip calls report to the listener without Begin or End.
        Assert.Equal(new[] { "+2 sword", "Equipped sword", "-1 sword", "-1 sword", "Unequipped sword" }, _listener.Calls);
    }

    [Fact]
    public void M6_InAppPurchasesFailUnpaidAndGiveWhenPaid()
    {
        // Billing is added to the store's own object, and the frame below runs before any
        // purchase.
        StoreOpenIAB billing = _store.gameObject.AddComponent<StoreOpenIAB>();
        Product gems = new Product("gems", "gems_iap", "Gems", "", 0);
        Product gem = new Product("gem", "", "Gem", "", 0);
        ProductPack pack = new ProductPack("pack", "pack_iap", "Pack", "", 0, new PackItem[0]);
        _store.AddProduct(gems);
        _store.AddProduct(gem);
        _store.AddProduct(pack);
        Commands.Frames(1);

        // With nothing paid, the purchase fails and gives no gems.
        Assert.Equal("Fail", Outcome(new TransactionOpenIAB(gems, 100, false)));
        Assert.Equal(0, gems.Quantity);

        // From here every purchase is paid at its Begin, using the product's IdIAP, while Buy is
        // still running.
        _listener.OnBegin = t => OpenIABEventManager.Pay(t.Product.IdIAP);
        Assert.Equal("Success", Outcome(new TransactionOpenIAB(gems, 100, false)));
        Assert.Equal(100, gems.Quantity);
        // The pack purchase gives the pack once and also runs its gift of 5 gems.
        Assert.Equal("Success", Outcome(new TransactionPackOpenIAB(pack, new[] { new TransactionGift(5, gem, false) }, false)));
        Assert.Equal(1, pack.Quantity);
        Assert.Equal(5, gem.Quantity);
        Product ads = new Product("ads", "ads_iap", "No ads", "", 0);
        _store.AddProduct(ads);
        Assert.Equal("Success", Outcome(new TransactionRemoveAdsOpenIAB(ads, false)));
        Assert.Equal(1, ads.Quantity);
        // After these paid purchases the OpenIAB inventory lists none.
        Assert.Empty(OpenIAB.inventory.GetAllPurchases());
    }

    [Fact]
    public void M7_MyStoreTestReadsItsStockBuysProductOneAndSavesOnDestroy()
    {
        // The same data folder is kept across both starts, so the second start reads what the
        // first saved.
        string folder = Host.DataFolder;
        // Each start buys product 1 for 5 coins from the stock read back. Start 1 ends with
        // quantity 1 and 12 − 5 = 7 coins; start 2 ends with 2 and 7 − 5 = 2.
        for (int start = 1; start <= 2; start++)
        {
            GameObject go = new GameObject("TestStore");
            MyStoreTest store = go.AddComponent<MyStoreTest>();
            // The file path and the product and currency lists are set on private fields before
            // the first frame runs.
            GameScenes.Set(go.GetComponent<StorageSJSON>(), "m_filePath", "teststore.json");
            GameScenes.Set(store, "products", new[] { new Product("product-1", "", "Product 1", "", 0) });
            GameScenes.Set(store, "currencies", new[] { new Currency("coin", 12, "Coin") });
            Commands.Frames(1);

            Assert.Equal(start, store.FindProduct("product-1").Quantity);
            Assert.Equal(12 - 5 * start, store.FindCurrency("coin").Stock);
            // Destroying the object and running a frame must save the store, as the file check
            // after the loop shows; the host is then reset on the same folder.
            UnityEngine.Object.Destroy(go);
            Commands.Frames(1);
            Host.Reset(folder, 1);
        }
        Assert.Contains("\"product-1\"", File.ReadAllText(Path.Combine(folder, "teststore.json")));
    }

    [Fact]
    public void M7_StorageSavedTwiceReadsBackTheLastValues()
    {
        StorageSJSON storage = new GameObject("Storage").AddComponent<StorageSJSON>();
        GameScenes.Set(storage, "m_filePath", "storage.json");
        string error;
        // The first save holds quantity 0; the second, after Quantity becomes 7, must replace it.
        storage.SetProduct("sword", _sword.Serialize());
        storage.Save(out error);
        _sword.Quantity = 7;
        storage.SetProduct("sword", _sword.Serialize());
        storage.SetCurrency("coin", _coin.Serialize());
        storage.Save(out error);

        // A second storage on the same path reads the file back.
        StorageSJSON again = new GameObject("Again").AddComponent<StorageSJSON>();
        GameScenes.Set(again, "m_filePath", "storage.json");
        Assert.True(again.Read(out error));
        Product read = new Product("sword", "", "", "", 0);
        // The product is fetched with its own serialization as the default and must deserialize to
        // 7.
        Assert.True(read.Deserialize(again.GetProduct("sword", read.Serialize())));
        Assert.Equal(7, read.Quantity);
        // Currency values read back as strings, so the stock of 10 compares as "10".
        Assert.Equal("10", again.GetCurrency("coin", _coin.Serialize())["Stock"]);
        // An id never saved returns null instead of the default.
        Assert.Null(again.GetProduct("bow", read.Serialize()));

        // An empty file is no data: the read fails and the storage still saves.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "storage.json"), "");
        StorageSJSON empty = new GameObject("Empty").AddComponent<StorageSJSON>();
        GameScenes.Set(empty, "m_filePath", "storage.json");
        Assert.False(empty.Read(out error));
        Assert.True(empty.Save(out error));
    }
}
