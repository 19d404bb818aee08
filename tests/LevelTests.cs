// The Level scene, played as a player does. Level 1 (level=0) is timed, level 2 (level=1) has
// the wall, the two guards, the pickups and the exit.
using System.Linq;
using Example;
using Host;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void TheLevelOpensWithOnlyBoughtWeaponsTheFirstSelectedAndLoaded()
    {
        // Each pref is saved as an integer before the Shop loads and Play is clicked. No level is
        // saved, so the first level is expected, and the grenade is bought with no cartridges.
        Level("desertEagle_bought=1", "desertEagle_cartridges=10", "ak47_bought=1", "grenade_bought=1");
        // Only the bought guns get a toggle, in this order, and the bought grenade gets none.
        Assert.Equal(new[] { "toggle_desertEagle", "toggle_ak47" }, Find("Content").transform.Cast<Transform>().Select(t => t.name));
        Assert.Same(Weapons.Instance.desertEagle, Player.Instance.weapon);
        // The ten saved cartridges are expected as 7 and 3, which sum to the saved count, as 40
        // becomes 30 and 10 for the ak47 below.
        Assert.Equal("7/3", Text("textCartridges"));
        Assert.NotNull(Find("level1(Clone)"));
        Assert.Equal("1-2", Text("textLevel"));
        Assert.Equal("100", Text("textHealth"));
        Assert.Null(Find("toggleGrenade"));
        Assert.Null(Find("toggleGenesis"));
        Assert.Null(Find("joystickMove"));
    }

    [Fact]
    public void TheBodyTurnsToThePointerAndTheLegsAndBodyMoveWithTheAxes()
    {
        Level("level=1");
        Run("mouse 96 600", "wait 0.2");
        Assert.Equal(90, Player.Instance.transform.eulerAngles.z, 1);
        Run("axis Horizontal 1", "wait 0.5");
        Assert.InRange(Player.Instance.transform.position.x, -368, -364);
        // The legs are expected to face the movement, near 270 while the body faces 90, and the
        // health bar keeps a world angle of 0 whatever its parent's turn.
        Assert.InRange(Player.Instance.transform.Find("Legs").eulerAngles.z, 268, 272);
        Assert.Equal(0, Player.Instance.transform.Find("Health").eulerAngles.z, 1);
    }

    [Fact]
    public void HoldingFireShootsAtTheRateEmptiesAndReloadsTheMagazine()
    {
        Level("level=1", "ak47_bought=1", "ak47_cartridges=40");
        // Aiming right and holding fire for 0.2 seconds is expected to spend two of the 40 saved
        // cartridges.
        Run("mouse 800 300", "press", "wait 0.2");
        Assert.NotNull(Find("bullet(Clone)"));
        Assert.Equal(-345, Player.Instance.GetComponent<LineRenderer>().positions[1].x, 1);
        Assert.Equal(38, Pref("ak47_cartridges"));
        // Six more seconds of held fire empty both the magazine and the reserve, reloads included,
        // so the text and the pref both reach zero.
        Run("wait 6");
        Assert.Equal("0/0", Text("textCartridges"));
        Assert.Equal(0, Pref("ak47_cartridges"));
    }

    [Fact]
    public void TheArrowsWrapAroundAndPickingAWeaponArmsAndReloadsIt()
    {
        Level("level=1", "pistol_bought=1", "uzi_bought=1", "ak47_bought=1", "ak47_cartridges=40");
        // From the first of the three guns, the left arrow wraps round to the last one, the ak47.
        Run("click buttonLeft");
        Assert.Same(Weapons.Instance.ak47, Player.Instance.weapon);
        Assert.Equal("30/10", Text("textCartridges"));
        Run("click buttonRight");
        Assert.Same(Weapons.Instance.pistol, Player.Instance.weapon);
        Player.Instance.weapon = null;
        Run("press", "wait 0.1");
        Assert.False(Player.Instance.GetComponent<LineRenderer>().enabled);
    }

    [Fact]
    public void AGrenadeFliesWhenTheThrowEndsAndTheGunComesBack()
    {
        Level("level=1", "ak47_bought=1", "ak47_cartridges=40", "grenade_bought=1", "grenade_cartridges=2");
        // The grenade is not out right after the release, while the body's animator State is 4,
        // but it is out after 0.6 more seconds.
        Run("click toggleGrenade", "mouse 800 300", "press", "wait 0.04", "release");
        Assert.Equal(4, Player.Instance.transform.Find("Body").GetComponent<Animator>().GetInteger("State"));
        Assert.Null(Find("grenade(Clone)"));
        Run("wait 0.6");
        Assert.NotNull(Find("grenade(Clone)"));
        Assert.Equal(1, Pref("grenade_cartridges"));
        Assert.Equal("1", Text("textGrenades"));
        Assert.Same(Weapons.Instance.ak47, Player.Instance.weapon);
    }

    [Fact]
    public void ACrystalRaisesTheShieldThenTheSwitchSpendsAChargeAfterTheCooldown()
    {
        Level("level=1", "genesis_bought=1", "genesis_cartridges=1");
        // Walking left for half a second reaches the crystal, which raises the shield without
        // spending the saved charge and hides the genesis toggle.
        Run("axis Horizontal -1", "wait 0.5", "axis Horizontal 0");
        Assert.NotNull(Find("Shield"));
        Assert.Null(Find("crystal"));
        Assert.Equal(1, Pref("genesis_cartridges"));
        Assert.Null(Find("toggleGenesis"));
        // The shield is gone within 10.2 seconds. The toggle is back after a further 20.5 seconds,
        // and a click on it then spends the last charge.
        Run("wait 10.2");
        Assert.Null(Find("Shield"));
        Run("wait 20.5", "click toggleGenesis");
        Assert.NotNull(Find("Shield"));
        Assert.Equal(0, Pref("genesis_cartridges"));
    }

    [Fact]
    public void TheCartridgeBoxFillsTheWeaponAndTheHealthBonusHealsUpToTheMaximum()
    {
        Level("level=1", "ak47_bought=1", "ak47_cartridges=40");
        // From 80 health, the walk up and then down collects both pickups: the box brings 40
        // cartridges to 50, and health ends at exactly 100.
        Player.Instance.Damage(20);
        Run("axis Vertical 1", "wait 1.5", "axis Vertical -1", "wait 3");
        Assert.Equal(50, Pref("ak47_cartridges"));
        Assert.Equal(100, Player.Instance.health);
        Assert.Null(Find("cartridgeBox"));
        Assert.Null(Find("healthBonus"));
    }

    [Fact]
    public void TheHealthKitHealsThirtyAndItsButtonHidesWhenUsedUp()
    {
        Level("level=1", "healthKit_count=2");
        // 50 health plus one kit's 30 gives 80, and the label under the button shows the one kit
        // left.
        Player.Instance.Damage(50);
        Run("click buttonHealthKit");
        Assert.Equal(80, Player.Instance.health);
        Assert.Equal("1", Text("buttonHealthKit/Image/TextGenesis"));
        Run("click buttonHealthKit");
        Assert.Equal(0, Pref("healthKit_count"));
        // Find returns only active objects, so a hidden button and a destroyed one both count as
        // gone.
        Assert.Null(Find("buttonHealthKit"));
    }

    [Fact]
    public void GuardsPatrolSpotThePlayerInSightShootAndLetGoWhenItDies()
    {
        Level("level=1");
        Transform patrol = Find("guardB").transform;
        // guardB's x is sampled every half second for 15 seconds, and the lowest and highest
        // samples are expected near the two ends of its patrol.
        float[] xs = Enumerable.Range(0, 30).Select(i => { Run("wait 0.5"); return patrol.position.x; }).ToArray();
        Assert.InRange(xs.Min(), -262, -248);
        Assert.InRange(xs.Max(), -172, -158);
        Enemy guard = Find("guardA").GetComponent<Enemy>();
        Assert.Null(guard.target);
        // This walk brings the player into guardA's sight: the guard is expected to target the
        // player but not to have hit yet, with hits coming within 2.5 more seconds.
        Run("axis Vertical 1", "wait 2.5", "axis Vertical 0", "axis Horizontal 1", "wait 1.2", "axis Horizontal 0", "wait 0.1");
        Assert.Same(Player.Instance.transform, guard.target);
        Assert.Equal(100, Player.Instance.health);
        Run("wait 2.5");
        Assert.True(Player.Instance.health < 100);
        Run("wait 12");
        Assert.True(Player.Instance == null);
        Assert.Null(guard.target);
    }

    [Fact]
    public void AGuardWithOneWaypointWalksToItAndStays()
    {
        Level("level=1");
        Enemy patrol = Find("guardB").GetComponent<Enemy>();
        patrol.waypoints = patrol.waypoints.Take(1).ToArray();
        Run("wait 3");
        Assert.InRange(patrol.transform.position.x, -168, -152);
    }

    [Fact]
    public void AGeneratorSendsGuardsAfterThePlayerAtIntervals()
    {
        Level();
        Run("wait 1.2");
        // Inside a Play subclass the name Level binds to the inherited method, so global:: is
        // needed to reach the Level type.
        Transform securities = global::Level.Instance.securities;
        Assert.Equal(1, securities.childCount);
        Assert.Same(Player.Instance.transform, securities.GetChild(0).GetComponent<Enemy>().target);
        Run("wait 4");
        Assert.Equal(2, securities.childCount);
    }

    [Fact]
    public void NoGuardIsSentAfterThePlayersDeath()
    {
        Level();
        Run("wait 1.2");
        Player.Instance.Damage(100);
        // 4.3 seconds after the death is later than the point where the previous test sees a
        // second guard, so any guard sent would be counted.
        Run("wait 4.3");
        Assert.Equal(1, global::Level.Instance.securities.childCount);
    }

    [Fact]
    public void ADeathLeavesACryingCorpseCountsAGuardAndLosesThePlayerToTheShop()
    {
        Level("level=1");
        Enemy guard = Find("guardA").GetComponent<Enemy>();
        // The output of the two hits, 60 damage in all, is joined with what the next 0.1 seconds
        // print, so the cry is caught whichever of them prints it.
        string printed = Printed(() => { guard.Damage(30); guard.Damage(30); }) + Run("wait 0.1");
        Assert.Null(Find("guardA"));
        // Engine.Objects also holds inactive objects, unlike Find, and exactly one corpse is
        // expected among them.
        Assert.Single(Engine.Objects, o => o.name == "guardCorpse(Clone)");
        Assert.Contains("[Sound] guardCorpseCry", printed);
        Assert.Equal(1, GameController.gameResult.securityDied);
        Player.Instance.Damage(100);
        Run("wait 1");
        Assert.True(Player.Instance == null);
        Assert.Equal("You lost", Text("panelInfo/Text"));
        Run("wait 3.6");
        Assert.NotNull(Find("Shop"));
        Assert.Equal("10", Text("txtCoins"));
    }

    [Fact]
    public void ATimedLevelCountsDownAndIsWonOnceWhenTimeRunsOut()
    {
        Open();
        // Open is used instead of Level so that all output from the click on Play onward is
        // captured.
        string printed = Run("click buttonPlay", "wait 14.5");
        Assert.Equal("0", Text("textTime"));
        printed += Run("wait 1");
        // Exactly one levelEnd line is expected across both runs, so the win must be reported once
        // even though a further second passes after the clock reads 0.
        Assert.Single(printed.Split('\n'), l => l.Contains("levelEnd"));
        Assert.Contains("levelEnd {level: 0, isWin: True", printed);
        Assert.Equal(1, Pref("level"));
        Assert.Equal("100", Text("txtCoins"));
    }

    [Fact]
    public void TheExitRefusesWhileGuardsRemain()
    {
        Level("level=1");
        Run("axis Vertical -1", "wait 3");
        Assert.Equal("Clear the level first", Text("panelInfo/Text"));
        Run("wait 1");
        Assert.NotNull(Find("Interface"));
    }

    [Fact]
    public void OnAndroidTheLookStickAimsAtGuardsAndTheClearedLastLevelIsWonAtTheExit()
    {
        // Setup runs again, after the constructor's call, to make this test's game an Android one.
        Scenes.Setup(android: true);
        Level("level=1", "ak47_bought=1", "ak47_cartridges=90");
        Assert.NotNull(Find("joystickMove"));
        // The guard test's walk, followed by the look stick held right for 3 seconds, is expected
        // to kill both guards with the ak47's 90 cartridges.
        Run("axis Vertical 1", "wait 2.5", "axis Vertical 0", "axis Horizontal 1", "wait 1.2", "axis Horizontal 0",
            "axis LookHorizontal 1", "wait 3", "axis LookHorizontal 0");
        Assert.Null(Find("guardA"));
        Assert.Null(Find("guardB"));
        global::Level.Instance.securities = null;
        Run("axis LookVertical 1", "wait 0.1", "axis LookVertical 0");
        Assert.Equal(90, Player.Instance.transform.eulerAngles.z, 1);
        string printed = Run("axis Horizontal -1", "wait 1.2", "axis Horizontal 0", "axis Vertical -1", "wait 6");
        Assert.Contains("levelEnd {level: 1, isWin: True, activeWeapon: ak47, securityDied: 2}", printed);
        // The level pref stays at 1 after winning level 1, whereas the timed win raises it from 0
        // to 1.
        Assert.Equal(1, Pref("level"));
        Assert.Equal("120", Text("txtCoins"));
    }

    [Fact]
    public void TheHealthBarFollowsHealthChangesSpriteAt75And40AndFades()
    {
        Level("level=1");
        Transform bar = Player.Instance.transform.Find("Health");
        SpriteRenderer sprite = bar.GetComponent<SpriteRenderer>();
        Player.Instance.Damage(26);
        // Damage of 26 leaves 74 health, expected as a bar scale near 37 and the middle sprite.
        Assert.Equal(37, bar.localScale.x, 1);
        Assert.Equal("healthMiddle", sprite.sprite.name);
        Run("wait 1");
        Assert.True(sprite.color.a < 1);
        Player.Instance.health += 1;
        // Together with the checks below this pins the thresholds: 75 gives the full sprite, 75 -
        // 35 = 40 is still middle, and 39 is low.
        Assert.Equal("healthFull", sprite.sprite.name);
        Player.Instance.Damage(35);
        Assert.Equal("healthMiddle", sprite.sprite.name);
        Player.Instance.Damage(1);
        Assert.Equal("healthLow", sprite.sprite.name);
    }

    [Fact]
    public void APixelSnappedSpriteIsDrawnOnTheGridAndPutBack()
    {
        Level("level=1");
        SpriteRenderer lamp = Find("lamp").GetComponent<SpriteRenderer>();
        // The lamp is expected to be drawn at whole units, -360.3 rounded to -360 and 60.6 to 61,
        // while its transform keeps the exact position.
        Assert.Equal(new Vector3(-360, 61, 0), Engine.DrawnAt(lamp));
        Assert.Equal(new Vector3(-360.3f, 60.6f, 0), lamp.transform.position);
    }

    [Fact]
    public void TheBackgroundScrollsAndLoops()
    {
        Level("level=1");
        Transform background = Find("background").transform;
        // Ten samples are taken a tenth of a second apart, and both a drop and a rise between
        // samples are required, so the background neither stands still nor only moves one way.
        float[] ys = Enumerable.Range(0, 10).Select(i => { Run("wait 0.1"); return background.position.y; }).ToArray();
        Assert.All(ys, y => Assert.InRange(y, 0, 1));
        Assert.Contains(ys.Zip(ys.Skip(1), (a, b) => b - a), d => d < 0);
        Assert.Contains(ys.Zip(ys.Skip(1), (a, b) => b - a), d => d > 0);
    }

    [Fact]
    public void WeaponsHandsOutOwnedCopies()
    {
        Open();
        // A new pistol is expected to be a named clone, not the shared pistol, holding the 50
        // cartridges given with 8 of them loaded.
        Weapon pistol = Weapons.Instance.NewPistol(null, 50);
        Assert.Equal("pistol(Clone)", pistol.name);
        Assert.NotSame(Weapons.Instance.pistol, pistol);
        Assert.Equal(50, pistol.cartridgeCount);
        Assert.Equal(8, pistol.cartridgeLoaded);
        Assert.Equal(0, Weapons.Instance.NewGrenade(null, 2).cartridgeLoaded);
        Weapon smoke = Weapons.Instance.NewGrenadeSmoke(null, 2);
        Assert.Equal(3, smoke.cartridgeLoaded);
        Assert.Equal(2, smoke.cartridgeCount);
    }
}
