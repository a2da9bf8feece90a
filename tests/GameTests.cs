/*
 * Plays the game through Player by sending text commands: button names, "frame", "coin", "finish",
 * "bump x z", "wheel rpm", "paint x y", "focus" and "pause". It then checks the scene, objects, UI
 * text, ground heights and textures with xUnit assertions. The constructor wipes saved preferences
 * and restarts Player, so each test starts from fresh data. The helpers build on one another
 * (Menu, then Race, then EarnCoins), and each test picks the state it needs by which helper it
 * calls. Objects are found by name or tag, so renaming one makes Shown false and makes TextOf
 * throw.
 */
using evteRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's jobs, played through the example's host as the Unity player plays them.</summary>
public class GameTests
{
    public GameTests()
    {
        // Saved coins and purchases would otherwise carry over, and a car bought in one test would
        // already be owned in the next.
        PlayerPrefs.DeleteAll();
        // The flag is static, so a value left by an earlier test would otherwise reach this one.
        FixRenDec.Fixed = false;
        Player.Start();
    }

    static void Play(params string[] lines)
    {
        // Commands run in the given order, each after the one before it.
        foreach (var line in lines) Player.Do(line);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a hidden panel counts as not shown, the same
    /// as a missing one.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Null when nothing is tagged Car, which the map-choosing screen is expected to show.
    /// </summary>
    static string Car => GameObject.FindGameObjectWithTag("Car")?.name;
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Throws InvalidCastException if the wall's first material has no Texture2D as its main
    /// texture.
    /// </summary>
    static Texture2D WallTexture => (Texture2D)GameObject.Find("Wall").GetComponent<Renderer>().sharedMaterials[0].mainTexture;
    /// <summary>
    /// After "frame", build index 1 is the active scene, as the intro test asserts.
    /// </summary>
    static void Menu() => Play("enClicked", "starClicked", "frame");

    static void Race()
    {
        Menu();
        Play("OnChoseCarClicked", "OnChoseMapClicked");
    }

    /// <summary>A race's three coins of 25, banked at the finish, then back in the menu.</summary>
    static void EarnCoins()
    {
        Race();
        // 3 coins × 25 = 75 are banked when "finish" runs; the purchase test below spends 40 of
        // them.
        Play("coin", "coin", "coin", "finish", "MenuClicked");
        Menu();
    }

    [Fact]
    public void IntroShowsTheChosenLanguageThenLoadsTheMenu()
    {
        Play("ruClicked");
        Assert.True(Shown("RU") && !Shown("Language") && !Shown("EN"));
        Play("starClicked");
        Assert.True(Shown("Loading") && !Shown("RU"));
        Play("frame");
        // A single "frame" is enough to finish the load started by starClicked.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void MenuOpensOnTheFreeCarAndBrowsingWrapsBothWays()
    {
        Menu();
        Assert.Equal("Car0(Clone)", Car);
        Assert.True(Shown("OnChoseCarClicked") && !Shown("OnBuyCarClicked") && !Shown("Price"));
        Play("OnNextCarClicked");
        Assert.Equal(("Car1(Clone)", "40"), (Car, TextOf("Price")));
        Assert.True(Shown("OnBuyCarClicked") && !Shown("OnChoseCarClicked"));
        Play("OnNextCarClicked");
        Assert.Equal("Car0(Clone)", Car);
        Play("OnPrevCarClicked");
        Assert.Equal("Car1(Clone)", Car);
        // Browsing through the cars still leaves exactly one MoneyPickuper.
        Assert.Single(Object.FindObjectsOfType(typeof(MoneyPickuper)));
    }

    [Fact]
    public void ACarIsBoughtOnlyWithEnoughCoinsEarnedInARace()
    {
        Menu();
        Play("OnNextCarClicked", "OnBuyCarClicked");
        Assert.True(Shown("OnBuyCarClicked") && !Shown("OnChoseCarClicked"));
        // Restarts play so EarnCoins can replay its commands from the intro, as it does in the
        // other tests.
        Player.Start();
        EarnCoins();
        Play("OnNextCarClicked", "OnBuyCarClicked");
        Assert.True(Shown("OnChoseCarClicked") && !Shown("OnBuyCarClicked"));
        // 75 earned − 40 for Car1 = 35 left.
        Assert.Equal("35", TextOf("Coins"));
    }

    [Fact]
    public void TheChosenCarAndMapAreCarriedIntoTheirRace()
    {
        EarnCoins();
        Play("OnNextCarClicked", "OnBuyCarClicked", "OnChoseCarClicked");
        Assert.True(Car == null && Shown("Map0") && Shown("OnChoseMapClicked"));
        Play("OnNextMapClicked", "OnBuyMapClicked", "OnChoseMapClicked");
        var saver = Object.FindObjectOfType<DataSaver>();
        // After one Next from index 0, both the car and the map are the second in their list, and
        // saver.c and saver.m both read 1.
        Assert.Equal(("Race1", 1, 1, "Car1(Clone)"), (Scene, saver.c, saver.m, Car));

        var raceSaver = new GameObject("Race saver");
        raceSaver.AddComponent<DataSaver>();
        // Awake is sent by hand so this second DataSaver runs its start-up in the already loaded
        // race.
        raceSaver.SendMessage("Awake");
        Play("MenuClicked");
        Assert.False(Shown("Race saver"));
        // The DataSaver from the menu is the one still present after the new one is gone.
        Assert.Same(saver, Object.FindObjectOfType<DataSaver>());
    }

    [Fact]
    public void MapsBrowseBothWaysAndALockedOneIsNotBoughtWithoutCoins()
    {
        Menu();
        Play("OnChoseCarClicked", "OnNextMapClicked", "OnBuyMapClicked");
        // With no coins, the buy attempt leaves Map1 locked.
        Assert.True(Shown("Map1") && !Shown("Map0") && Shown("OnBuyMapClicked") && !Shown("OnChoseMapClicked"));
        Assert.Equal("30", TextOf("Price"));
        Play("OnNextMapClicked");
        Assert.True(Shown("Map0") && !Shown("Map1") && Shown("OnChoseMapClicked"));
        Play("OnPrevMapClicked");
        Assert.True(Shown("Map1") && !Shown("Map0"));
    }

    [Fact]
    public void TheShopOpensAndCloses()
    {
        Menu();
        Play("OnOpenCloseShop");
        Assert.True(Shown("Shop window"));
        Play("OnOpenCloseShop");
        Assert.False(Shown("Shop window"));
    }

    [Fact]
    public void TheRaceSpawnsTheChosenCarAtTheAnchor()
    {
        Race();
        Assert.Equal(("Race0", "Car0(Clone)"), (Scene, Car));
        Assert.Equal(GameObject.FindGameObjectWithTag("Anchor").transform.position, GameObject.FindGameObjectWithTag("Car").transform.position);
    }

    [Fact]
    public void CoinsAreCountedBankedAtTheFinishAndTheCountResetOnLeavingIt()
    {
        Race();
        Play("coin", "coin");
        // 2 coins × 25 = 50 on the in-race counter.
        Assert.Equal("50", TextOf("Text"));
        Assert.False(Shown("Coin0"));
        Play("finish");
        // The counter reads 0 after the finish, yet the menu below shows the 50 as banked.
        Assert.Equal("0", TextOf("Text"));
        Play("MenuClicked");
        Menu();
        Assert.Equal("50", TextOf("Coins"));
    }

    [Fact]
    public void ABumpDentsTheTileUnderItByItsLayersOpacityAcrossTileEdgesForKnownTagsOnly()
    {
        Race();
        Play("bump 8 8");
        // The untouched ground is 0.5, as the last assert shows, so a bump here lowers it by 0.1.
        Assert.Equal(0.4f, Player.Height(new Vector3(8, 0, 8)), 4);
        // Four samples from row 14 dent rows 14 to 16 of this tile and row 0 of the next, of layer 1.
        Play("bump 4 14");
        Assert.Equal((0.4f, 0.3f), (Player.Height(new Vector3(4, 0, 14)), Player.Height(new Vector3(4, 0, 16.5f))));
        // Once untagged, the Box no longer makes a bump dent the ground.
        GameObject.Find("Box").tag = "Untagged";
        Play("bump 24 24");
        Assert.Equal(0.5f, Player.Height(new Vector3(24, 0, 24)), 4);
    }

    [Fact]
    public void AWheelDentsTheGroundOnlyAboveItsDeformationRpm()
    {
        Race();
        var point = GameObject.FindGameObjectWithTag("Car").transform.position;
        Play("wheel 1000");
        Assert.Equal(0.5f, Player.Height(point), 4);
        // 1000 rpm leaves the ground at 0.5 and 1001 dents it, so the threshold is strictly
        // greater than 1000.
        Play("wheel 1001");
        Assert.Equal(0.4f, Player.Height(point), 4);
    }

    [Fact]
    public void TheInGameMenuSwapsPanelAndCanvasGoesToTheTitleAndQuits()
    {
        Race();
        Play("pnlClicked");
        Assert.True(Shown("Menu panel") && !Shown("HUD"));
        Play("CloseClicked");
        Assert.True(Shown("HUD") && !Shown("Menu panel"));
        Play("ExitClicked");
        // Quitting only sets Player.quit, so play continues and MenuClicked can still return to
        // build index 0.
        Assert.True(Player.quit);
        Play("MenuClicked");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void APaintBallPaintsItsColourUnderTheHitIntoTheWallsOwnTexture()
    {
        Race();
        var original = WallTexture;
        Play("paint 1 3");
        Assert.Equal((new Color(1, 0, 0), Color.white), (WallTexture.GetPixel(4, 12), WallTexture.GetPixel(15, 0)));
        // The original texture stays white, so the paint was written into a copy.
        Assert.Equal(Color.white, original.GetPixel(4, 12));
        Assert.Contains(original, GameObject.Find("Wall").GetComponent<RestoreContainer>().Textures);
    }

    [Fact]
    public void ATargetWithIgnoreUVPaintStaysUnpainted()
    {
        Race();
        GameObject.Find("Wall").AddComponent<IgnoreUVPaint>();
        Play("paint 2 2");
        Assert.Equal(Color.white, WallTexture.GetPixel(8, 8));
    }

    [Fact]
    public void FocusGivesRenderersThatShareAMaterialTheirOwnCopiesOnce()
    {
        Race();
        var wall = GameObject.Find("Wall").GetComponent<Renderer>();
        var shared = wall.sharedMaterials[0];
        var other = new GameObject("Other").AddComponent<Renderer>();
        // The null in slot 0 checks that empty material slots are handled; slot 1 shares the
        // wall's material.
        other.sharedMaterials = new[] { null, shared };
        Play("focus");
        Assert.NotSame(shared.mainTexture, wall.sharedMaterials[0].mainTexture);
        Assert.NotSame(wall.sharedMaterials[0].mainTexture, other.sharedMaterials[1].mainTexture);
        // After focus, the three textures are pairwise distinct.
        Assert.NotSame(shared.mainTexture, other.sharedMaterials[1].mainTexture);

        var late = new GameObject("Late").AddComponent<Renderer>();
        late.sharedMaterials = new[] { shared };
        // A renderer added after focus keeps the shared material through "pause", so the copies
        // are made only once.
        Play("pause");
        Assert.Same(shared, late.sharedMaterials[0]);
    }
}
