// The rules the game rests on, where a fault could hide.
using System;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from a fresh scene via Level or Open; the "key=value" strings are saved
/// preferences such as coins, level or bought flags.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void ShootRefusesWhileTheRateRunsOrNothingIsLoadedAndReloadsAnEmptyMagazine()
    {
        Level("level=1");
        Weapon gun = Weapons.Instance.desertEagle;
        Vector3 muzzle = Player.Instance.bulletPos.position;
        gun.cartridgeCount = 9;
        // The count holds every round, loaded ones included: with 9 rounds, Reload fills the
        // 7-round magazine and 9 stay counted.
        gun.Reload();
        Assert.Equal(7, gun.cartridgeLoaded);
        // Any time left on the fire-rate timer refuses the shot, even with a full magazine.
        gun.timeFireLeft = 0.1f;
        Assert.False(gun.Shoot(muzzle));
        for (int shot = 0; shot < 7; shot++)
        {
            // Clearing the timer before each shot makes the magazine the only limit.
            gun.timeFireLeft = 0;
            Assert.True(gun.Shoot(muzzle));
        }
        // Seven shots take 9 rounds down to 2; the magazine is then empty and reloads to those 2.
        Assert.Equal(0.5f, gun.timeFireLeft);
        Assert.Equal(2, gun.cartridgeLoaded);
        Assert.Equal(2, gun.cartridgeCount);
        gun.cartridgeCount = 0;
        gun.cartridgeLoaded = 0;
        gun.timeFireLeft = 0;
        Assert.False(gun.Shoot(muzzle));
    }

    [Fact]
    public void ACapacityZeroWeaponFiresFromItsCountAndAnUnlimitedOneNeverSpendsIt()
    {
        Level("level=1");
        Weapon grenade = Weapons.Instance.grenade;
        // The grenade has no magazine, so each shot is taken straight from its count: 1 becomes 0,
        // and the next shot is refused.
        grenade.cartridgeCount = 1;
        Assert.True(grenade.Shoot(Vector3.zero));
        Assert.Equal(0, grenade.cartridgeCount);
        grenade.timeFireLeft = 0;
        Assert.False(grenade.Shoot(Vector3.zero));
        Weapon pistol = Weapons.Instance.pistol;
        // The pistol stays at 7 loaded and 0 counted after firing, so it never runs dry.
        pistol.Reload();
        Assert.True(pistol.Shoot(Vector3.zero));
        Assert.Equal(7, pistol.cartridgeLoaded);
        Assert.Equal(0, pistol.cartridgeCount);
    }

    [Fact]
    public void BuyAndCartridgesShowOnlyWhenAffordable()
    {
        // Nine coins pay for none of these, so no purchase button appears for any of them.
        Open("coins=9", "pistol_bought=1");
        Run("click btn_desertEagle");
        Assert.Null(Find("buttonBuy"));
        Run("click btn_pistol");
        Assert.Null(Find("buttonBuyCartridges"));
        Run("click btn_healthKit");
        Assert.Null(Find("buttonBuy"));
    }

    [Fact]
    public void TheAdCountKeepsGrowingWhileNoAdIsReady()
    {
        Open();
        // With no ad ready, each call only raises the count; two calls leave it at 11.
        GameController.ShowADIfNeed();
        GameController.ShowADIfNeed();
        Assert.Equal(11, Pref("levelAfterAds"));
        Engine.SetAdReady(true);
        // A ready ad is shown once and the count reset; the next call shows nothing and moves it
        // from 0 to 1.
        Assert.Equal("[ad]" + Environment.NewLine, Printed(GameController.ShowADIfNeed));
        Assert.Equal("", Printed(GameController.ShowADIfNeed));
        Assert.Equal(1, Pref("levelAfterAds"));
    }

    [Fact]
    public void TheBonusCountdownShowsHoursMinutesOrSecondsUnpadded()
    {
        Open();
        Bonus bonus = Find("btn_bonus").GetComponent<Bonus>();
        // 3930 seconds is 1 h 5 min 30 s, shown as "1:5:30" without zero padding; 29 is allowed
        // for a second passing during the test.
        PlayerPrefs.SetString("bonus", DateTime.Now.AddSeconds(3930).ToString());
        Assert.Matches("^1:5:(29|30)$", bonus.timeLeft());
        PlayerPrefs.SetString("bonus", DateTime.Now.AddSeconds(90).ToString());
        Assert.Matches("^1:(29|30)$", bonus.timeLeft());
        PlayerPrefs.SetString("bonus", DateTime.Now.AddSeconds(6).ToString());
        Assert.Matches("^[56]$", bonus.timeLeft());
    }

    [Fact]
    public void UnknownTextsAreShownAsTheyAre()
    {
        Assert.Equal("AK-47", Translater.TranslateString("AK-47"));
        Assert.Equal("Привет", Translater.TranslateString("Привет"));
        // Spaces around a known word are kept in the translation.
        Assert.Equal(" for ", Translater.TranslateString(" для "));
    }
}
