// The Shop scene, played as a player does.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Example;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Play
{
    [Fact]
    public void OpeningPaysTheLastResultAndClearsIt()
    {
        // A win with two guards dead pays 120 coins, 20 of them for the kills. Starting from 5
        // coins, that gives 125.
        GameController.gameResult = new GameController.GameResult { isWin = true, securityDied = 2 };
        Open("coins=5");
        Assert.Equal("125", Text("txtCoins"));
        Assert.Equal("120", Text("textTotalCoins"));
        Assert.Equal("20", Text("textKilledCoins"));
        // The result is reset once it has been paid, so it can't be paid twice.
        Assert.Equal(0, GameController.gameResult.securityDied);
        Assert.False(GameController.gameResult.isWin);
    }

    [Fact]
    public void BuyingAWeaponChargesItAndSwapsBuyForCartridges()
    {
        Open("coins=600");
        // The AK-47 costs 500, taking 600 coins down to 100.
        string printed = Run("click btn_ak47", "click buttonBuy");
        Assert.Equal(1, Pref("ak47_bought"));
        Assert.Equal("100", Text("txtCoins"));
        Assert.Null(Find("buttonBuy"));
        Assert.NotNull(Find("buttonBuyCartridges"));
        Assert.Contains("[analytics] buyWeapon {weapon: ak47, coinsLeft: 100", printed);
    }

    [Fact]
    public void CartridgesComeAsAMagazineOrOneRoundWhereCapacityIsZero()
    {
        Open("coins=100", "ak47_bought=1", "grenade_bought=1");
        // Together, one 30-round AK-47 magazine and one grenade round cost 50 of the 100 coins.
        Run("click btn_ak47", "click buttonBuyCartridges", "click btn_grenade", "click buttonBuyCartridges");
        Assert.Equal(30, Pref("ak47_cartridges"));
        Assert.Equal(1, Pref("grenade_cartridges"));
        Assert.Equal("50", Text("txtCoins"));
        Assert.Equal("30", Text("btn_ak47/txtCartridges"));
    }

    [Fact]
    public void TheHealthKitIsBoughtUntilCoinsRunShortAndItsTitleStaysTranslated()
    {
        Open("coins=50");
        // The kit costs 40, so the second click is refused with 10 coins left.
        Run("click btn_healthKit", "click buttonBuy", "click buttonBuy");
        Assert.Equal(1, Pref("healthKit_count"));
        Assert.Equal("10", Text("txtCoins"));
        Assert.Equal("1", Text("btn_healthKit/txtCount"));
        Assert.Equal("Health kit", Text("btn_healthKit/pnlTitle/txtTitle"));
    }

    [Fact]
    public void SoundAndMusicSwitchesMuteAndStaySavedForTheNextStart()
    {
        Open();
        // Both switches are off, so neither the click nor the music after 41 seconds prints
        // anything.
        Assert.Equal("", Run("click toggleSound", "click toggleMusic", "click btn_pistol", "wait 41"));
        string file = Path.GetTempFileName();
        // Prefs pass through a temporary file across a full reset, as if the game were restarted;
        // the muted state must come back with them.
        Engine.SavePrefs(file);
        Scenes.Setup();
        Engine.LoadPrefs(file);
        File.Delete(file);
        Engine.LoadScene("Shop");
        Assert.Equal("", Run("wait 0.1", "click btn_pistol"));
        Assert.False(Find("toggleSound").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void TheBonusIsLockedWithACountdownThenGivesCoinsOrCartridgesAndWaitsAgain()
    {
        Open("coins=5", "ak47_bought=1");
        // A fresh bonus is locked for two hours, and clicking it only reports the lock.
        Assert.Equal("1:59:59", Text("btn_bonus/detail"));
        Assert.Contains("no active button", Run("click btn_bonus"));
        string printed = "";
        for (int i = 0; i < 6; i++)
        {
            // Moving the stored deadline one second into the past unlocks the bonus for the next
            // click, so each pass claims it once.
            PlayerPrefs.SetString("bonus", DateTime.Now.AddSeconds(-1).ToString());
            printed += Run("wait 1", "click btn_bonus");
        }
        Assert.Contains("[notification in 2:00:00] Genesis: Bonus available", printed);
        // The printed log is passed as the failure message, so a failing run shows every reward
        // given.
        Assert.True(Pref("coins") > 5 && Pref("ak47_cartridges") > 0, printed);
        Run("wait 1");
        // After a claim, the countdown starts again from two hours.
        Assert.StartsWith("1:59:5", Text("btn_bonus/detail"));
    }

    [Fact]
    public void TheStoreAnswersUnpaidAndOnlyACompletedCoinsPurchasePays()
    {
        Open("coins=5");
        // A plain click on the store button does not pay; only a completed purchase of a known
        // product adds coins.
        Assert.Contains("[store] coins_1000: not paid", Run("click btn_coins_1000"));
        Assert.Equal(5, Pref("coins"));
        IAPButton store = Find("btn_coins_1000").GetComponent<IAPButton>();
        Engine.CompletePurchase(store, "coins_1000");
        Assert.Equal("1005", Text("txtCoins"));
        // An unknown product ID is reported and leaves the coins unchanged.
        Assert.Contains("Unrecognized productId \"gems\"", Printed(() => Engine.CompletePurchase(store, "gems")));
        Assert.Equal(1005, Pref("coins"));
    }

    [Fact]
    public void PlayOpensTheLevelSceneAtTheSavedLevel()
    {
        // A saved level of 1 is shown as "2-2" and loads the level2 prefab in place of the shop.
        Level("level=1");
        Assert.Equal("2-2", Text("textLevel"));
        Assert.NotNull(Find("level2(Clone)"));
        Assert.Null(Find("Shop"));
    }

    [Fact]
    public void AnAdIsShownOnTheTenthTripToTheShopWhenOneIsReady()
    {
        Engine.SetAdReady(true);
        Open();
        // A ready ad is shown after playing, and the trip count returns to 0.
        Assert.Contains("[ad]", Run("click buttonPlay", "wait 16"));
        Assert.Equal(0, Pref("levelAfterAds"));
    }

    [Fact]
    public void MusicPlaysARandomTrackWheneverNoneIsPlayingAndEffectsOnce()
    {
        Open();
        // A track starts once nothing is playing; a click plays its sound effect exactly once.
        Assert.Contains("[Music] track", Run("wait 41"));
        Assert.Equal("[Sound] click" + Environment.NewLine, Run("click btn_pistol"));
    }

    [Fact]
    public void TextsAreEnglishUnlessTheSystemIsRussian()
    {
        Open();
        Assert.Equal("Play", Text("buttonPlay/Text"));
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        // The culture is read during setup, so the scenes are set up again before reopening.
        Scenes.Setup();
        Open();
        Assert.Equal("Играть", Text("buttonPlay/Text"));
        Assert.Equal("Монеты", Text("textCoinsItem"));
    }
}
