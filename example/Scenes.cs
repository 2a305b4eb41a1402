/*
 * Builds the menu and game scenes in code and hands both builders to Host, whose Load destroys the
 * current objects before running one. The game builder wires a GameManager to the player, the UI
 * texts and two inactive level templates. Program reaches these objects through the static fields,
 * which each build overwrites. Every object ends in Make, which places it under its parent and
 * sizes it by its scale.
 */
using TMPro;
using UnityEngine;

// The two scenes (menu = build index 0, game = 1), built as Unity would load them.
public static class Scenes
{
    /// <summary>
    /// Solids go on this layer, and both jump masks are 1 &lt;&lt; 6 = 64, so casts with those
    /// masks see only what Solid made, boxes included.
    /// </summary>
    public const int Ground = 6;
    public static StartGame Menu, LevelCompleteButtons;
    public static GameManager Manager;

    public static void Register()
    {
        // Makes Status print 0.50, not 0,50, on any machine locale.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        // The array index is the build index Host.Load takes: 0 for the menu, 1 for the game.
        Host.scenes = new Action[] { BuildMenu, BuildGame };
        Host.Load(0);
    }

    static void BuildMenu() => Menu = new GameObject("Play").AddComponent<StartGame>();

    static void BuildGame()
    {
        var gm = Manager = new GameObject("GameManager").AddComponent<GameManager>();
        gm.blueColor = new Color(0.2f, 0.5f, 1f);
        gm.orangeColor = new Color(1f, 0.6f, 0.1f);
        // Host.Set writes by reflection, as the Inspector would, so private serialized fields can
        // be filled.
        Host.Set(gm, "jumpLayer", (LayerMask)(1 << Ground));
        gm.room = new GameObject("Room");

        var player = gm.playerObject = Make("Player", null, 0, 0);
        player.tag = "Loopable";
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Collider2D>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        var character = player.AddComponent<CharacterScript>();
        character.gameManager = gm;
        Host.Set(character, "jumpLayer", (LayerMask)(1 << Ground));

        gm.IngameUI = new GameObject("IngameUI");
        gm.levelUI = Make("Level", gm.IngameUI, 0, 0).AddComponent<TextMeshProUGUI>();
        gm.timer = Make("Timer", gm.IngameUI, 0, 0).AddComponent<TextMeshProUGUI>();
        gm.LevelCompleteUI = new GameObject("LevelCompleteUI");
        gm.LevelCompleteUI.SetActive(false);
        // Program reads children 0 and 1 as texts and child 2 to tell whether Next shows, so the
        // order Title, FinalTime, NextLevel must stay.
        Make("Title", gm.LevelCompleteUI, 0, 0).AddComponent<TextMeshProUGUI>().text = "Level Complete!";
        Make("FinalTime", gm.LevelCompleteUI, 0, 0).AddComponent<TextMeshProUGUI>().gameObject.SetActive(false);
        Make("NextLevel", gm.LevelCompleteUI, 0, 0);
        LevelCompleteButtons = gm.LevelCompleteUI.AddComponent<StartGame>();

        gm.levelList = new List<GameObject> { Level1(gm), Level2(gm) };
    }

    // The room is 16 by 16 around the origin; the floor's top is at y = -6.5. Level 1's floor has a hole
    // (x 4 to 6) over the Down edge; a body falling through it comes in at the Top and lands on the ledge.
    static GameObject Level1(GameManager gm)
    {
        var level = Level("Level1", gm, -3, 3);
        // The floor pieces span x -8 to 4 and 6 to 8; a 1 by 1 body at the spawn (-3, -6) rests on
        // their top at -6.5.
        Solid("Floor", level, -2, -7, 12, 1);
        Solid("Floor", level, 7, -7, 2, 1);
        // The ledge top is at 2.5, so the box at y 3 starts resting on it.
        Solid("Ledge", level, 5, 2, 2, 1);
        Box(level, 5, 3);
        return level;
    }

    // Level 2: walking left from the spawn reaches the gravity switch (180); the conveyor pushes the box
    // left over the button to the wall; the platform goes back and forth up in the room; a ceiling.
    static GameObject Level2(GameManager gm)
    {
        var level = Level("Level2", gm, 1, 6);
        Solid("Ceiling", level, 0, 7, 16, 1);
        // The floors span x -8 to -5 and -4 to 8; the 1-wide button at -4.5 fills the gap, level
        // with them.
        Solid("Floor", level, -6.5f, -7, 3, 1);
        Solid("Floor", level, 2, -7, 12, 1);
        // The wall spans x -7.5 to -6.5, so the pushed box stops beyond the button.
        Solid("Wall", level, -7, -6, 1, 1);
        var button = Solid("Button", level, -4.5f, -7, 1, 1).AddComponent<buttonscript>();
        button.gameManager = gm;
        button.inbutton = new Sprite { name = "inbutton" };
        button.GetComponent<SpriteRenderer>().sprite = button.outbutton = new Sprite { name = "outbutton" };
        // The edges are given by name; Host.Set parses a name when the field is an enum.
        Host.Set(button, "Teleport1", "Right");
        Host.Set(button, "Teleport2", "Top");
        var conveyor = Trigger("Conveyor", level, -3, -6, 2, 1).AddComponent<ConveyorScript>();
        conveyor.direction = ConveyorScript.Direction.Left;
        conveyor.conveyorSpeed = 5;
        // The box (x -3 to -2) starts inside the conveyor trigger (x -4 to -2).
        Box(level, -2.5f, -6);
        var block = Trigger("Switch_Gravity", level, -1, -6).AddComponent<Switch_Gravity>();
        block.manager = gm;
        block.gravityDegrees = 180;
        var platform = Solid("Platform", level, 0, 2, 2, 0.5f).AddComponent<movingobject>();
        platform.PosA = Make("PosA", level, -3, 2).transform;
        platform.PosB = Make("PosB", level, 3, 2).transform;
        platform.speed = 3;
        return level;
    }

    // A level template (inactive): Level_Data, spawn point, Exit and the four edges in Loops order.
    static GameObject Level(string name, GameManager gm, float spawnX, float exitX)
    {
        var level = new GameObject(name);
        // The template stays inactive, so the frame loop and physics skip it, since they count
        // only objects active in the hierarchy.
        level.SetActive(false);
        var data = level.AddComponent<Level_Data>();
        data.spawnPosition = Make("Spawn", level, spawnX, -6).transform;
        Trigger("Exit", level, exitX, -6);
        // Each strip is centred on the room border at ±8 and is 14 long, which leaves the corners
        // out.
        data.loopSetup = new List<GameObject>
        {
            Edge("Left", level, gm, -8, 0, 1, 14), Edge("Right", level, gm, 8, 0, 1, 14),
            Edge("Top", level, gm, 0, 8, 14, 1), Edge("Down", level, gm, 0, -8, 14, 1),
        };
        return level;
    }

    static GameObject Edge(string name, GameObject level, GameManager gm, float x, float y, float width, float height)
    {
        // Colour must stay child 0, because Status compares its SpriteRenderer colour with
        // blueColor.
        var edge = Trigger(name, level, x, y, width, height);
        edge.AddComponent<HandleLoop>().gameManager = gm;
        Make("Colour", edge, 0, 0).AddComponent<SpriteRenderer>();
        return edge;
    }

    static GameObject Box(GameObject level, float x, float y)
    {
        var box = Solid("Box", level, x, y, 1, 1);
        box.tag = "Loopable";
        box.AddComponent<Rigidbody2D>();
        return box;
    }

    static GameObject Trigger(string name, GameObject level, float x, float y, float width = 1, float height = 1)
    {
        var trigger = Make(name, level, x, y, width, height);
        trigger.AddComponent<SpriteRenderer>();
        // Triggers are skipped by the physics push-out and get OnTrigger messages instead.
        trigger.AddComponent<Collider2D>().isTrigger = true;
        return trigger;
    }

    static GameObject Solid(string name, GameObject level, float x, float y, float width, float height)
    {
        var solid = Make(name, level, x, y, width, height);
        solid.layer = Ground;
        solid.AddComponent<SpriteRenderer>();
        solid.AddComponent<Collider2D>();
        return solid;
    }

    static GameObject Make(string name, GameObject parent, float x, float y, float width = 1, float height = 1)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, 0);
        // The size lives in the scale, since a collider's box is one unit times the world scale.
        made.transform.localScale = new Vector3(width, height, 1);
        return made;
    }
}
