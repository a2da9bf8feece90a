// Plays the Unity player's part, as the engine can't run here: it builds each scene's objects when
// the scene loads (engine scenes are not written; art is blank), sends Awake, Start and Update,
// and turns each line of standard input into a click, a frame, or a physics or application event.
using System;
using System.Collections.Generic;
using System.Linq;
using evteRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Player
{
    /// <summary>
    /// Side of the square wall mesh in world units. Paint turns a hit at x, y into a texel as x /
    /// WallSize times the texture width, so on the 16-texel wall texture x = 1 reads column 4.
    /// </summary>
    const float WallSize = 4;
    public static bool quit;
    /// <summary>
    /// Objects already sent Start, so that StartNew and Build send it once per object. Start clears
    /// it, because the objects of a previous run are gone by then.
    /// </summary>
    static readonly HashSet<GameObject> started = new HashSet<GameObject>();
    /// <summary>
    /// The two car templates made in Start. Once registered as resources they sit outside the
    /// scene, so scene loads keep them, and the menu is handed this same array.
    /// </summary>
    static readonly GameObject[] cars = new GameObject[2];

    /// <summary>
    /// Prints the first view, then for each input line echoes it and prints the outcome. The loop
    /// ends at the end of input or once a quit has set quit.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.WriteLine(Show());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // Script methods are run through reflection, which wraps whatever they throw, so the
            // inner exception's message is the one printed; the loop then goes on to the next
            // line.
            try { Console.WriteLine(Do(line)); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
    }

    /// <summary>Launches the game afresh, at the intro; saved settings stay.</summary>
    public static void Start()
    {
        // Clears the active objects left by an earlier run. PlayerPrefs is not touched, which is
        // why saved settings survive a restart.
        foreach (Component component in Object.FindObjectsOfType(typeof(Component))) Object.Destroy(component.gameObject);
        quit = false;
        started.Clear();
        // Application.Quit thus ends the Main loop after the current line has been answered.
        Application.quitting = () => quit = true;
        // Build chooses by index: 0 builds the intro, 1 the menu, and both races get the same
        // objects.
        SceneManager.scenesInBuild = new[] { "Intro", "Menu", "Race0", "Race1" };
        // Hooked before the first load, so the LoadScene at the end of Start already builds the
        // intro.
        SceneManager.sceneLoaded = Build;
        for (var i = 0; i < cars.Length; i++)
        {
            // Components are added before Register because Instantiate copies them onto each
            // spawned car; Register then takes the template out of the scene.
            cars[i] = Make("Car" + i, true, "Car");
            cars[i].AddComponent<MoneyPickuper>();
            cars[i].AddComponent<WheelCollider>();
            cars[i].AddComponent<HyperTerrain_WheelCollider>();
            Resources.Register("Car" + i, cars[i]);
        }
        SceneManager.LoadScene(0);
    }

    /// <summary>Plays one line of input and tells what the player sees then.</summary>
    public static string Do(string line)
    {
        // An empty line has no first word, so words[0] throws and Main prints the error.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The first active object tagged Car. It is a spawned copy, since the templates are
        // outside the scene, and it is null when there is none, in which case the car commands
        // throw.
        var car = GameObject.FindGameObjectWithTag("Car");
        switch (words[0])
        {
            case "frame":
                Frame();
                break;
            case "coin":
            case "finish":
                // New objects get Start before the trigger, as the engine starts an object before
                // its first physics event.
                StartNew();
                // The first active coin, or the finish line. Enter and Exit are sent back to back,
                // to the car's scripts only.
                var trigger = GameObject.FindGameObjectWithTag(words[0] == "coin" ? "Money" : "Finish").GetComponent<Collider>();
                car.SendMessage("OnTriggerEnter", trigger);
                car.SendMessage("OnTriggerExit", trigger);
                break;
            case "wheel":
                var wheel = car.GetComponent<WheelCollider>();
                wheel.rpm = float.Parse(words[1]);
                // The wheel counts as grounded on the tile under the car only for this one frame,
                // and is airborne again after it.
                wheel.groundHit = new WheelHit { collider = Tile(car.transform.position).GetComponent<Collider>(), point = car.transform.position };
                Frame();
                wheel.groundHit = null;
                return Show() + " | height: " + Height(car.transform.position);
            case "bump":
                StartNew();
                // No frame passes here: the box's contact at x, 0, z goes straight to the tile
                // under that point, and the height is read there afterwards.
                var box = GameObject.Find("Box");
                var point = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2]));
                Tile(point).gameObject.SendMessage("OnCollisionStay", Hit(box, point));
                return Show() + " | height: " + Height(point);
            case "paint":
                return Show() + " | texel: " + Paint(float.Parse(words[1]), float.Parse(words[2]));
            case "focus":
            case "pause":
                // Both messages always carry true.
                Broadcast(words[0] == "focus" ? "OnApplicationFocus" : "OnApplicationPause", true);
                break;
            default:
                // Any other word is sent as a method name to every active object. Buttons are
                // named after their handlers, so typing a button's name clicks it, and a word no
                // script knows changes nothing.
                Broadcast(words[0]);
                break;
        }
        return Show();
    }

    /// <summary>The scene, what is shown on it, its texts and the car.</summary>
    public static string Show()
    {
        var components = Object.FindObjectsOfType(typeof(Component)).Cast<Component>();
        // Only active objects are found, so hidden panels and buttons stay out of the list; an
        // object with several such components is named once.
        var shown = components.Where(c => c is Button || c is Canvas || c is Renderer).Select(c => c.gameObject.name).Distinct();
        var texts = components.OfType<Text>().Select(t => t.gameObject.name + "=" + t.text);
        return SceneManager.GetActiveScene().name + " | shown: " + string.Join(", ", shown) + " | texts: " + string.Join(", ", texts)
            + " | car: " + (GameObject.FindGameObjectWithTag("Car")?.name ?? "none");
    }

    /// <summary>The terrain's height at a point, sampled as HyperTerrain maps points; its grid starts at 0, 0.</summary>
    public static float Height(Vector3 point)
    {
        var hyper = Object.FindObjectOfType<HyperTerrain>();
        var res = hyper.heightmapResolution;
        // The point is scaled to samples and wrapped into the tile: with 17 samples over 16 units,
        // x = 20 gives (int)21.25 = 21, and 21 % 17 = 4. The z value picks the row, since
        // GetHeight takes x first.
        return Tile(point).terrainData.GetHeight((int)(point.x * res / hyper.sizeTerrain) % res, (int)(point.z * res / hyper.sizeTerrain) % res);
    }

    static Terrain Tile(Vector3 point)
    {
        var hyper = Object.FindObjectOfType<HyperTerrain>();
        // Tiles are stored column by column along x, so a point at x = 20, z = 5 gives 1 * 2 + 0,
        // which is tile 2.
        return hyper.terrain[(int)(point.x / hyper.sizeTerrain) * hyper.amountTerrain + (int)(point.z / hyper.sizeTerrain)];
    }

    /// <summary>
    /// A single contact, whose other collider is the other object's collider.
    /// </summary>
    static Collision Hit(GameObject other, Vector3 point) =>
        new Collision { gameObject = other, contacts = new[] { new ContactPoint { point = point, otherCollider = other.GetComponent<Collider>() } } };

    /// <summary>A red paint ball flies three frames at the wall, whose corner is at x = y = 0, and hits it at x, y.</summary>
    static Color Paint(float x, float y)
    {
        var wall = GameObject.Find("Wall");
        // Paint_ball's f1 gets a 4 by 4 white texture.
        var ball = new GameObject("Paint ball").AddComponent<Paint_ball>();
        ball.color = new Color(1, 0, 0);
        ball.f1 = Blank(4, Color.white);
        var hit = new Vector3(x, y, wall.transform.position.z);
        // The ball starts three units in front of the hit and moves one unit along z per Update,
        // so after three updates it is at the hit point when the collision arrives.
        ball.transform.position = hit - Vector3.forward * 3;
        // Marked as started because Start is sent here directly, so no later StartNew sends it
        // again.
        started.Add(ball.gameObject);
        ball.gameObject.SendMessage("Start");
        for (var i = 0; i < 3; i++)
        {
            ball.transform.position = ball.transform.position + Vector3.forward;
            ball.gameObject.SendMessage("Update");
        }
        ball.gameObject.SendMessage("OnCollisionEnter", Hit(wall, hit));
        Object.Destroy(ball.gameObject);
        // The texture is read from the renderer after the hit rather than kept from Build, since
        // UVPaint.Create swaps in copies of the material and texture the first time it paints a
        // renderer. For example, x = 1, y = 2 reads texel 4, 8.
        var texture = (Texture2D)wall.GetComponent<Renderer>().sharedMaterials[0].mainTexture;
        return texture.GetPixel((int)(x / WallSize * texture.width), (int)(y / WallSize * texture.height));
    }

    /// <summary>
    /// Each active object that carries a script, once each, in scene order, read afresh on every
    /// call.
    /// </summary>
    static List<GameObject> Active() =>
        Object.FindObjectsOfType(typeof(MonoBehaviour)).Select(c => ((Component)c).gameObject).Distinct().ToList();

    /// <summary>Sends a message to each active object, but to none that left or hid meanwhile.</summary>
    static void Broadcast(string message, object value = null)
    {
        foreach (var g in Active())
        {
            // The list is taken once but rechecked before each send, so an object that an earlier
            // handler destroyed or hid is skipped. Objects made during the broadcast wait for the
            // next one.
            if (Active().Contains(g)) g.SendMessage(message, value);
        }
    }

    /// <summary>Starts each active object not started yet, before its first update or physics event.</summary>
    static void StartNew()
    {
        foreach (var g in Active())
        {
            // Add returns false for an object already started, so each object gets Start once.
            if (started.Add(g)) g.SendMessage("Start");
        }
    }

    static void Frame()
    {
        // New objects are started before the clock moves and Update runs. Each frame adds 0.02 s,
        // so three frames move Time.time on by 0.06.
        StartNew();
        Time.time += 0.02f;
        Broadcast("Update");
    }

    static GameObject Make(string name, bool shown = true, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        // Objects built hidden are left out of Active, so they get no messages until shown.
        made.SetActive(shown);
        return made;
    }

    static GameObject Panel(string name, bool shown = true) => Make(name, shown).AddComponent<Canvas>().gameObject;

    /// <summary>
    /// The object is named after its handler, which is the word Do broadcasts to click it.
    /// </summary>
    static Button ButtonFor(string handler, bool shown = true) => Make(handler, shown).AddComponent<Button>();

    static Text Label(string name) => Make(name).AddComponent<Text>();

    static Texture2D Blank(int size, Color color)
    {
        var texture = new Texture2D(size, size);
        texture.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
        return texture;
    }

    /// <summary>Builds the loaded scene's objects, as its scene file would, then wakes and starts them.</summary>
    static void Build(Scene scene)
    {
        if (scene.buildIndex == 0)
        {
            var quote = Make("Quote").AddComponent<Quote>();
            // Only the Language panel is shown at first; Loading, EN and RU are built hidden.
            quote.canvas1 = Panel("Language");
            quote.canvas2 = Panel("Loading", false);
            quote.canvas2.AddComponent<LoadLevel>();
            quote.EN = Panel("EN", false);
            quote.RU = Panel("RU", false);
        }
        else if (scene.buildIndex == 1)
        {
            var menu = Make("Menu").AddComponent<MenuScript>();
            menu.nextCarButton = ButtonFor("OnNextCarClicked");
            menu.prevCarButton = ButtonFor("OnPrevCarClicked");
            menu.choseCarButton = ButtonFor("OnChoseCarClicked");
            menu.buyCarButton = ButtonFor("OnBuyCarClicked");
            // The map buttons start hidden and the car buttons shown. Cars cost 0 and 40, maps 0
            // and 30.
            menu.nextMapButoon = ButtonFor("OnNextMapClicked", false);
            menu.prevMapButton = ButtonFor("OnPrevMapClicked", false);
            menu.choseMapButton = ButtonFor("OnChoseMapClicked", false);
            menu.buyMapButton = ButtonFor("OnBuyMapClicked", false);
            menu.moneyCounter = Label("Coins");
            menu.priceCounter = Label("Price");
            Make("Anchor", true, "Anchor");
            // The menu uses the same templates that Start registered.
            menu.cars = cars;
            menu.carsPrice = new float[] { 0, 40 };
            menu.maps = new[] { Make("Map0", false), Make("Map1", false) };
            foreach (var map in menu.maps) map.AddComponent<Renderer>();
            menu.mapsPrice = new float[] { 0, 30 };
            menu.disableCarOrNo = MenuScript.DisableCarOrNo.Disable;
            Make("DataSaver").AddComponent<DataSaver>();
            Make("Shop").AddComponent<ShopOpen>().shopCanvas = Panel("Shop window", false).GetComponent<Canvas>();
            ButtonFor("OnOpenCloseShop");
        }
        else
        {
            // The anchor sits on tile 0, where the flat terrain's height is 0.5.
            Make("Anchor", true, "Anchor").transform.position = new Vector3(4, 0, 4);
            Make("Instantiater").AddComponent<Instantiater>();
            Label("Text");
            for (var i = 0; i < 3; i++)
            {
                var coin = Make("Coin" + i, true, "Money");
                // Three coins, worth 25 each.
                coin.AddComponent<MoneyCount>().moneyCount = 25;
                coin.AddComponent<Collider>();
            }
            Make("Finish", true, "Finish").AddComponent<Collider>();

            // 2 by 2 tiles of 16 units, with 17 height samples a side; tiles 0 and 2 are mostly of
            // splat layer 0, tiles 1 and 3 of layer 1.
            var hyper = Make("HyperTerrain").AddComponent<HyperTerrain>();
            hyper.amountTerrain = 2;
            hyper.sizeTerrain = 16;
            hyper.heightmapResolution = 17;
            hyper.settingTexture = new[] { new SettingTexture { opacity = 0.1f, textureID = 0 }, new SettingTexture { opacity = 0.2f, textureID = 1 } };
            hyper.settingTag = new[] { new SettingTag { tag = "Car", size = 2 }, new SettingTag { tag = "Box", size = 4 } };
            hyper.terrain = new Terrain[4];
            for (var k = 0; k < 4; k++)
            {
                // splatPrototypes and alphamapResolution are set here, before SetAlphamaps,
                // because the alphamap array is sized from them the first time it is used.
                var data = new TerrainData { heightmapResolution = 17, alphamapResolution = 16, splatPrototypes = new SplatPrototype[2] };
                var heights = new float[17, 17];
                var splat = new float[16, 16, 2];
                for (var s = 0; s < 17 * 17; s++) heights[s / 17, s % 17] = 0.5f;
                for (var s = 0; s < 16 * 16; s++) splat[s / 16, s % 16, k % 2] = 1;
                data.SetHeights(0, 0, heights);
                data.SetAlphamaps(0, 0, splat);
                var tile = Make("Terrain" + k);
                hyper.terrain[k] = tile.AddComponent<Terrain>();
                hyper.terrain[k].terrainData = data;
                tile.AddComponent<Collider>();
                tile.AddComponent<HyperTerrain_TerrainController>().hyperTerrain = hyper;
            }
            Make("Box", true, "Box").AddComponent<Collider>();

            var wall = Make("Wall");
            // The wall is a 4 by 4 square in the x, y plane at z = 20, with its corner at x = y =
            // 0. Its UVs are the vertex position divided by WallSize, so Paint's texel formula
            // matches where the mesh maps a hit.
            wall.transform.position = new Vector3(0, 0, 20);
            var texture = Blank(16, Color.white);
            texture.name = "TotalRen";
            wall.AddComponent<Renderer>().sharedMaterials = new[] { new Material(new Shader()) { mainTexture = texture } };
            wall.AddComponent<MeshFilter>().sharedMesh = new Mesh
            {
                vertices = new[] { new Vector3(0, 0, 0), new Vector3(WallSize, 0, 0), new Vector3(0, WallSize, 0), new Vector3(WallSize, WallSize, 0) },
                triangles = new[] { 0, 2, 1, 1, 2, 3 },
                uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) }
            };
            wall.AddComponent<Collider>();
            Make("FixRenDec").AddComponent<FixRenDec>();
            var inGame = Make("ingamemenu").AddComponent<ingamemenu>();
            // The in-game menu panel starts hidden and the HUD shown.
            inGame.pnl = Panel("Menu panel", false);
            inGame.Canvas = Panel("HUD");
        }

        // Only active objects not yet started are taken. Objects kept from an earlier scene are
        // skipped, and objects built hidden get no Awake; if they are shown later, only StartNew's
        // Start reaches them.
        var built = Active().Where(g => !started.Contains(g)).ToList();
        // Every new object gets Awake before any gets Start, the order the engine keeps within a
        // scene load.
        foreach (var g in built) g.SendMessage("Awake");
        foreach (var g in built)
        {
            started.Add(g);
            g.SendMessage("Start");
        }
    }
}
