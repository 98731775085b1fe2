/*
 * Builds each scene's objects in code when SceneManager raises sceneLoaded. Index 0 gets only the
 * menu canvas, with the controls written into its help panel, and any other index gets the game.
 * Make places a named object at a local position under its parent, Add attaches a script and fills
 * its fields by reflection, and Box adds a collider with a square base. Objects made inactive are
 * templates handed to scripts through fields rather than live parts of the scene. The World script
 * receives the neighbour, home, tiles and animals this way.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Builds the game's two scenes in code, as the scene files would. Prefabs are kept as inactive objects.</summary>
public static class Scenes
{
    /// <summary>
    /// Only scene 0's help panel gets this text; the game scene's help Text is handed to a Help
    /// script instead.
    /// </summary>
    const string Controls = "W A S D walk, the mouse turns. Hold the left or right mouse button and move the mouse to " +
        "steer that arm. Hold Space to grab what a hand touches, release it to throw. Hold F to pull things closer, E jumps, " +
        "Escape pauses. Carry what you like home.";

    public static void Build(Scene scene)
    {
        if (scene.buildIndex == 0)
            Menu(true).GetComponent<Text>().text = Controls;
        else
            Game();
    }

    /// <summary>
    /// Parenting with worldPositionStays false makes x, y and z local to the parent; an object made
    /// inactive keeps the scripts later added to it asleep, since only active objects are woken.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    // Adds a script and sets its serialized fields, private ones too.
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        // Each pair names a field of T and the value to store; the value must fit the field's
        // type, or FieldInfo.SetValue throws.
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    static void Box(GameObject go, float centerY, float width, float height, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, centerY, 0f);
        // Width is used for X and Z alike, so every box is square seen from above; for example
        // Box(player, 1, 0.6, 2) spans y 0 to 2 and is 0.6 across.
        box.size = new Vector3(width, height, width);
        box.isTrigger = trigger;
    }

    static ParticleSystem Particles(string name, GameObject parent) => Make(name, parent.transform, 0f, 2f).AddComponent<ParticleSystem>();

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip(n)).ToArray();

    // The menu canvas: buttons are objects named after the MainMenu method they call. Returns the help panel.
    static GameObject Menu(bool shown)
    {
        var canvas = Make("Canvas");
        var menu = Make("Menu panel", canvas.transform, active: shown);
        // The buttons carry no components: Host's click command finds them by name and calls the
        // same-named MainMenu method.
        foreach (var button in new[] { "OnNewGameClicked", "OnHelpClicked", "OnQuitClicked" })
            Make(button, menu.transform);
        var help = Make("Help panel", canvas.transform, active: false);
        help.AddComponent<Text>();
        Make("OnHelpBackClicked", help.transform);
        var win = Make("Win text", canvas.transform, active: false);
        win.AddComponent<Text>().text = "You made it home!";
        // MainMenu receives the menu, help and win objects through its fields; help and win start
        // hidden.
        Add<MainMenu>(canvas, ("menuPanel", menu), ("helpPanel", help), ("winText", win));
        return help;
    }

    static GameObject Collectible(string name, Item.ItemType type, float value, GameObject highlight, float x = 0f, float z = 0f, bool active = true)
    {
        // The pivot is at y 0.25 and the box is 0.5 tall, so the box rests on y 0.
        var item = Make(name, null, x, 0.25f, z, active);
        item.AddComponent<Rigidbody>().drag = 1f;
        Box(item, 0f, 0.5f, 0.5f);
        Add<BasicCollectible>(item, ("itemType", type), ("itemValue", value), ("hilightPrefab", highlight.transform));
        item.AddComponent<CollisionSounds>();
        return item;
    }

    static GameObject Tile(string name, GameObject[] items)
    {
        // Tile templates are inactive; a box 10 across and 1 tall centred at -0.5 puts the
        // walkable top at y 0, matching the tileWidth and tileHeight of 10 given to World.
        var tile = Make(name, active: false);
        Box(tile, -0.5f, 10f, 1f);
        if (items != null)
            Add<ObjectSpawner>(Make("Spawner", tile.transform, 3f, 0.25f, 3f), ("objects", items));
        return tile;
    }

    static GameObject Animal(string name, Transform goal)
    {
        var animal = Make(name, active: false);
        animal.AddComponent<NavMeshAgent>();
        Add<Navigator>(animal, ("goal", goal));
        return animal;
    }

    static void Game()
    {
        Add<AudioConfig>(Make("Audio config"), ("collisionSounds", Clips("knock", "thud")), ("getHitSounds", Clips("ouch", "oof")),
            ("neighbourFaintSound", new AudioClip("faint")), ("neighborHello", new AudioClip("hello")), ("neighborAngry", new AudioClip("grumble")),
            ("enjoymentSounds", Clips("aah", "yay")), ("unEnjoymentSound", new AudioClip("ugh")));

        // The player stands just outside the home, facing it.
        var player = Make("Player", null, 10f, 0f, 2f);
        // The player is on layer 8 and its hands on layer 9, while the grab and attract masks of 1
        // select only layer 0, where the collectibles stay, so neither picks up the player's own
        // body or hands.
        player.layer = 8;
        var body = player.AddComponent<Rigidbody>();
        body.mass = 70f;
        body.drag = 3f;
        Box(player, 1f, 0.6f, 2f);
        var animator = player.AddComponent<Animator>();
        Add<CharacterMover>(player, ("animator", animator));
        player.AddComponent<AudioSource>();
        (Transform shoulder, Transform hand) Arm(string side, float x)
        {
            // Each hand starts 0.8 in front of its shoulder at height 1.2, the same 0.8 that
            // HandController gets as radius; the left arm is at x -0.4 and the right at x 0.4.
            var hand = Make(side + " hand", player.transform, x, 1.2f, 0.8f);
            hand.layer = 9;
            // Kinematic, so physics does not push the hand and only scripts move it.
            hand.AddComponent<Rigidbody>().isKinematic = true;
            Box(hand, 0f, 0.2f, 0.2f);
            Add<Grabber>(hand, ("layersGrabbed", (LayerMask)1));
            return (Make(side + " shoulder", player.transform, x, 1.2f).transform, hand.transform);
        }
        var left = Arm("Left", -0.4f);
        var right = Arm("Right", 0.4f);
        Add<HandController>(player, ("leftHandOrigin", left.shoulder), ("leftHandTarget", left.hand),
            ("rightHandOrigin", right.shoulder), ("rightHandTarget", right.hand), ("radius", 0.8f));
        Add<Player>(player, ("homelinessGoal", 100f), ("leftHand", left.hand), ("rightHand", right.hand),
            ("sweat", Particles("Sweat", player)), ("hearts", Particles("Hearts", player)));
        Add<Attractor>(Make("Attractor", player.transform, 0f, 0.5f, 1.5f), ("button", KeyCode.F), ("layerMask", (LayerMask)1), ("attractForce", 20f));
        Make("Home arrow", player.transform, 0f, 2.5f).AddComponent<HomeArrow>();

        var highlight = Make("Highlight", null, 0f, 0.5f, active: false);
        // Teddy and Radio lie at x 9.6 and 10.4, the x of the left and right hands, and 0.4 short
        // of the hands' starting z of 2.8.
        Collectible("Teddy", Item.ItemType.Family, 50f, highlight, 9.6f, 2.4f);
        Collectible("Radio", Item.ItemType.Entertainment, 50f, highlight, 10.4f, 2.4f);
        Collectible("Gnome", Item.ItemType.Garden, 20f, highlight, 9f, 1f);
        // These four collectibles are inactive templates, listed as the spawn objects of both the
        // Plot and Park tiles.
        var found = new[]
        {
            Collectible("Flowers", Item.ItemType.Garden, 20f, highlight, active: false),
            Collectible("Lamp", Item.ItemType.InteriorDesign, 20f, highlight, active: false),
            Collectible("Puppy", Item.ItemType.Pet, 30f, highlight, active: false),
            Collectible("Picture", Item.ItemType.Decoration, 20f, highlight, active: false),
        };

        var neighbour = Make("Neighbour", active: false);
        neighbour.AddComponent<NavMeshAgent>();
        neighbour.AddComponent<Rigidbody>().isKinematic = true;
        Box(neighbour, 1f, 0.6f, 2f);
        // A solid box the player's size plus a wider 1.6 trigger box around it.
        Box(neighbour, 1f, 1.6f, 2f, true);
        neighbour.AddComponent<AudioSource>();
        var face = neighbour.AddComponent<Animator>();
        face.states = new[] { "sayingHello" };
        face.behaviours = new StateMachineBehaviour[] { new NeigbourHelloBehaviour() };
        Add<Neighbor>(neighbour, ("animator", face), ("blood", Particles("Neighbour blood", neighbour)),
            ("hearts", Particles("Neighbour hearts", neighbour)), ("angry", Particles("Neighbour angry", neighbour)));

        var home = Make("Home", active: false);
        Box(home, -0.5f, 10f, 1f);
        // A floor box like a tile's, plus a trigger 6 across and 2 tall standing on it.
        Box(home, 1f, 6f, 2f, true);
        home.AddComponent<Home>();

        // The pond is an empty marker; Fox and Cat both get it as their goal.
        var pond = Make("Pond", null, -5f, 0f, 25f).transform;
        var world = Make("World");
        world.AddComponent<NavMeshSurface>();
        // World gets three tile templates for a 3 by 3 grid of 10 by 10 tiles, along with the
        // neighbour, animal and home templates.
        Add<World>(world, ("tilePrefabs", new[] { Tile("Plot", found), Tile("Park", found), Tile("Road", null) }),
            ("worldWidth", 3), ("worldHeight", 3), ("tileWidth", 10f), ("tileHeight", 10f),
            ("neighbor", neighbour), ("fox", Animal("Fox", pond)), ("cat", Animal("Cat", pond)), ("home", home));

        var hud = Make("HUD");
        Add<UI>(hud, ("homelinessMeter", Make("Meter", hud.transform).AddComponent<Slider>()),
            ("homelinessText", Make("Meter text", hud.transform).AddComponent<Text>()));
        // The game scene gets its own menu canvas, hidden at first; the help panel Menu returns
        // receives a Help script bound to its Text.
        var help = Menu(false);
        Add<Help>(help, ("text", help.GetComponent<Text>()));
    }
}
