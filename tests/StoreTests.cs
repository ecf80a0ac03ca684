/*
 * Exercises the in-game store, the character and board pickers, saved settings and the remove-ads
 * purchase by driving the UI with tap commands through Run and then checking MyStore stock,
 * Configuration choices and the runner's visuals. Each test starts from an empty wallet, so one
 * "tap btn_buycoins" funds later purchases. Across the tests the asserted totals fit a coin pack
 * of 10000, keys at 100, boards at 100, upgrades at 250, a board at 300, a skin at 200 and a
 * character at 500.
 */
using System.IO;
using Market;
using OnePF;
using UnityEngine;
using Xunit;

public class StoreTests : Play
{
    /// <summary>
    /// Reads the coin balance as the Stock of the store's coin product, so every coin assertion
    /// reflects what MyStore has recorded.
    /// </summary>
    private static float Coins
    {
        get { return MyStore.Instance.FindCoin().Stock; }
    }

    /// <summary>
    /// The character picker's preview model, found as a PlayerController under the first object
    /// tagged "Gui"; it only resolves while that screen is open.
    /// </summary>
    private static PlayerController Preview
    {
        get { return GameObject.FindGameObjectsWithTag("Gui")[0].transform.ChildComponent<PlayerController>(); }
    }

    [Fact]
    public void G12_TheStoreSellsKeysBoardsAndUpgradesForCoinsAndRefusesWithoutThem()
    {
        // With no coins yet, these taps must leave every count at zero.
        Run("tap btn_store", "tap btn_buyKeys", "tap btn_buyupgradeShoes");
        Assert.Equal(0, MyStore.Instance.getProductCount("keys"));
        Assert.Equal(0, MyStore.Instance.getProductCount("shoes"));

        Run("tap btn_buycoins", "tap btn_buyKeys", "tap btn_buyBoards");
        Assert.Equal(1, MyStore.Instance.getProductCount("keys"));
        Assert.Equal(1, MyStore.Instance.getProductCount("boards"));
        Assert.Equal(9800, Coins);
        // Shoes are tapped twice, so five upgrades are paid for and the shoes count reaches 2.
        Run("tap btn_buyupgradeShoes", "tap btn_buyupgradeJetPack", "tap btn_buyupgradeMagnet", "tap btn_buyupgradeMultiplier", "tap btn_buyupgradeShoes");
        Assert.Equal(2, MyStore.Instance.getProductCount("shoes"));
        Assert.Equal(1, MyStore.Instance.getProductCount("scoremultiplier"));
        Assert.Equal(9800 - 5 * 250, Coins);
        Run("tap btn_back");
        Assert.Equal("GuiMainMenu", Screen);
    }

    [Fact]
    public void G12_EachUpgradeMakesTheNextRunsPowerUpLastAFifthLonger()
    {
        // Upgrades are granted directly before the run, so no coins are spent. With a base of 10
        // seconds, each level adds a fifth: shoes at level 2 give 10 * 1.4 = 14, and one level
        // gives 12.
        MyStore.Instance.Give("shoes", 2);
        MyStore.Instance.Give("scoremultiplier", 1);
        MyStore.Instance.Give("magnet", 1);
        Run("tap btn_play", "wait 0.5");
        foreach (ePowerUpType type in new[] { ePowerUpType.shoes, ePowerUpType.scoremultiplier, ePowerUpType.magnet })
        {
            // Collecting each power-up at the runner's own position starts its timer at once.
            Game.Instance.setCollectableCollided(type, Runner.position, null);
        }

        // The third argument is decimal precision, so small drift in a running timer still passes.
        Assert.Equal(14, Controller.ShoesTimer, 3);
        Assert.Equal(12, Game.Instance.getScoreMultiplierTimer(), 3);
        Assert.Equal(3, Game.Instance.getScoreMultiplier());
        Assert.Equal(12, Game.Instance.getMagnetTimer(), 3);
    }

    [Fact]
    public void G13_CharactersAndSkinsAreBrowsedBoughtSelectedAndSaved()
    {
        // Browsing wraps. Stepping back from character1 shows character4, and two steps forward
        // from there reach character2.
        Run("tap btn_character", "tap btn_prevCharacter");
        Assert.Equal(eCharacterType.character4, Preview.getCharacterType());
        Run("tap btn_nextCharacter", "tap btn_nextCharacter", "tap btn_buyCharacter");
        Assert.Equal(eCharacterType.character2, Preview.getCharacterType());
        Assert.False(MyStore.Instance.FindProductCharacter(eCharacterType.character2).IsBought());

        // Reopening the picker starts at the selected character1, so one step forward reaches
        // character2 again. This time the purchase also selects it for the configuration and the
        // controller.
        Run("tap btn_store", "tap btn_buycoins", "tap btn_back", "tap btn_character", "tap btn_nextCharacter", "tap btn_buyCharacter");
        Assert.Equal(9500, Coins);
        Assert.Equal(eCharacterType.character2, Configuration.Instance.getCharacterType());
        Assert.Equal(eCharacterType.character2, Controller.getCharacterType());

        // The material is taken once, so later asserts show previews and saves swapping the
        // texture on this same material.
        Material body = Preview.ChildComponent<Renderer>("Body").material;
        Run("tap btn_skin1");
        Assert.Equal("character2_skin1", body.mainTexture.name);
        Run("tap btn_buySkin");
        Assert.Equal(eSkinType.skin1, Configuration.Instance.getSkinType(eCharacterType.character2));
        Assert.Equal(9300, Coins);
        // Choosing skin0 is only a preview. Leaving with back restores the saved skin1.
        Run("tap btn_skin0");
        Assert.Equal("character2_skin0", body.mainTexture.name);
        Run("tap btn_back");
        Assert.Equal("character2_skin1", body.mainTexture.name);
        Assert.Equal("GuiMainMenu", Screen);

        // A character that is already owned is chosen with SelectCharacter, which spends no coins.
        Run("tap btn_character", "tap btn_prevCharacter", "tap btn_SelectCharacter");
        Assert.Equal(eCharacterType.character1, Configuration.Instance.getCharacterType());
        Assert.Equal(eCharacterType.character1, Controller.getCharacterType());
    }

    [Fact]
    public void G14_BoardsAreBrowsedBoughtAndSelectedAndTheRunnerRidesTheSelectedOne()
    {
        // Board browsing wraps the same way: back from board0 shows board3.
        Run("tap btn_board", "tap btn_prevBoard");
        Assert.Equal(eBoardType.board3, GameObject.FindGameObjectsWithTag("Gui")[0].transform.ChildComponent<BoardController>().BoardType);
        Run("tap btn_nextBoard", "tap btn_nextBoard", "tap btn_buyBoard");
        Assert.False(MyStore.Instance.FindProductBoard(eBoardType.board1).IsBought());

        Run("tap btn_store", "tap btn_buycoins", "tap btn_back", "tap btn_board", "tap btn_nextBoard", "tap btn_buyBoard");
        Assert.Equal(9700, Coins);
        Assert.Equal(eBoardType.board1, Configuration.Instance.getBoardType());
        Renderer board = Runner.ChildComponent<Renderer>("Board");
        Assert.Equal("board1", board.material.mainTexture.name);
        // The spawned board object must carry the same texture as the runner's Board renderer.
        Assert.Equal("board1", GameObject.Find("board1(Clone)").GetComponent<BoardController>().Texture.name);
        Run("tap btn_prevBoard", "tap btn_SelectBoard");
        Assert.Equal(eBoardType.board0, Configuration.Instance.getBoardType());
        Assert.Equal("board0", Runner.ChildComponent<Renderer>("Board").material.mainTexture.name);
        Run("tap btn_store");
        Assert.Equal("GuiStore", Screen);
    }

    [Fact]
    public void G15_ChoicesScoresAndStockLastToTheNextStart()
    {
        BuyInStore("btn_buycoins", "btn_buyKeys");
        Run("tap btn_board", "tap btn_nextBoard", "tap btn_buyBoard", "tap btn_back");
        Configuration.Instance.changeSound();
        Configuration.Instance.setInputMode(eInputMode.buttons);
        Configuration.Instance.setSkinType(eCharacterType.character1, eSkinType.skin2);
        Configuration.Instance.reportScore(321);
        // The data folder is read before quitting and passed to the restart, so the new start
        // loads what the first session saved.
        string folder = Host.DataFolder;
        Run("quit");

        GameScenes.Start(folder, false);
        Commands.StartToMainMenu();
        Assert.Equal(9600, Coins);
        Assert.Equal(1, MyStore.Instance.getProductCount("keys"));
        Assert.True(MyStore.Instance.FindProductBoard(eBoardType.board1).IsBought());
        Assert.Equal(eBoardType.board1, Configuration.Instance.getBoardType());
        // changeSound flips the setting, so false here means it started on and the flip was saved.
        Assert.False(Configuration.Instance.getSound());
        Assert.Equal(eInputMode.buttons, Configuration.Instance.getInputMode());
        Assert.Equal(eSkinType.skin2, Configuration.Instance.getSkinType(eCharacterType.character1));
        Assert.Equal(321, Configuration.Instance.getBestScore());
    }

    [Fact]
    public void M6_RemovingAdsIsRefusedUnpaidAndWhenPaidTellsTheAdsServiceAndIsSaved()
    {
        MyStore store = MyStore.Instance;
        string outcome = "";
        // No listener pays yet, so the callback never fires and the product stays unbought.
        store.BuyRemoveAds(t => outcome = "Success");
        Assert.Equal("", outcome);
        Assert.False(store.FindProduct("removeAds").IsBought());

        MarketListener payer = new MarketListener();
        // The listener completes payment through the billing event manager with the product's IAP
        // id as soon as a purchase begins.
        payer.OnBegin = t => OpenIABEventManager.Pay(t.Product.IdIAP);
        store.AddListener(payer);
        store.BuyRemoveAds(t => outcome = "Success");

        Assert.Equal("Success", outcome);
        Assert.True(BxAds.GetInstance().AdsRemoved);
        // After success the billing inventory holds no purchases, while the saved store file
        // records removeAds with a quantity of 1.
        Assert.Empty(OpenIAB.inventory.GetAllPurchases());
        Assert.Contains("\"removeAds\",\"IAPID\":\"remove_ads\",\"Name\":\"Remove ads\",\"Description\":\"\",\"Quantity\":\"1\"", File.ReadAllText(Path.Combine(Host.DataFolder, "store.json")));
    }
}
