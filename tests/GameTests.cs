/*
 * Each test rebuilds the static engine world through Play, drives it with Program.Run or
 * Host.Step, and asserts on the GameManager that Scenes.Manager exposes. Program.Run steps a
 * release frame after held keys and one frame after a click, while Host.Step runs exactly one
 * frame with the given keys, so tests pick one or the other to control frame counts. Level2
 * reaches level 2 by completing level 1 the same way the level 1 tests do. Host state such as
 * Time.time is not reset by Host.Load, so tests compare timer text to earlier readings rather than
 * only to absolute values.
 */
using UnityEngine;
using Xunit;

// The engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scenes, clicks and holds keys as a player would, and reads the game's own objects.
public class GameTests
{
    static GameManager Play()
    {
        Scenes.Register();
        // The click only acts while Host.scene is 0. Run then steps one frame, the first frame in
        // which Host.Step sends Awake, OnEnable and Start to the new behaviours.
        Program.Run("play");
        return Scenes.Manager;
    }

    static Rigidbody2D Body(GameManager gm) => gm.playerObject.GetComponent<Rigidbody2D>();

    /// <summary>
    /// Any colour other than gm.blueColor reads as orange, the same test Program.Status uses.
    /// </summary>
    static string[] Edges(GameManager gm) => gm.Loops.Select(e => e.name + " "
        + (e.transform.GetChild(0).GetComponent<SpriteRenderer>().color == gm.blueColor ? "blue" : "orange")).ToArray();

    [Fact]
    public void PlayLoadsTheGameAndMainMenuOnTheCompleteScreenLoadsTheMenu()
    {
        Play();
        Assert.Equal(1, Host.scene);
        // Before the complete screen shows, "menu" matches no branch, so Run returns the help text
        // without stepping a frame.
        Program.Run("menu");
        Assert.Equal(1, Host.scene);
        // Holds d for 14 frames and releases for one; in these tests that places the player where
        // "e" completes level 1.
        Program.Run("d 14");
        Program.Run("e");
        Program.Run("menu");
        Assert.Equal(0, Host.scene);
    }

    [Fact]
    public void LevelStartsWithThePlayerAtItsSpawnAndColouredEdges()
    {
        var gm = Play();
        Assert.Equal("Level 1", gm.levelUI.text);
        Assert.Equal(-3, gm.playerObject.transform.position.x);
        Assert.Equal(-6, gm.playerObject.transform.position.y, 3);
        Assert.Equal(new[] { "Left blue", "Right blue", "Top orange", "Down orange" }, Edges(gm));
    }

    [Fact]
    public void TimerCountsInTwoDecimalsAndStopsWhenTheLevelIsComplete()
    {
        var gm = Play();
        // Play stepped one frame and this waits eleven more: 12 frames of 0.02 seconds match the
        // expected 0.24.
        Program.Run("11");
        Assert.Equal("0.24", gm.timer.text);
        Program.Run("d 14");
        Program.Run("e");
        string stopped = gm.timer.text;
        Program.Run("10");
        Assert.Equal(stopped, gm.timer.text);
    }

    [Fact]
    public void WalkAcceleratesToTheCapStopsOnReleaseAndIsReversedUpsideDown()
    {
        var gm = Play();
        var animator = gm.playerObject.GetComponent<Animator>();
        var sprite = gm.playerObject.GetComponent<SpriteRenderer>();
        // Host.Step adds no release frame, so d stays held across all six frames.
        for (int i = 0; i < 6; i++) Host.Step("d");
        Assert.Equal(20, Body(gm).velocity.x);
        Assert.True(gm.playerObject.transform.position.x > -2);
        Assert.True(animator.GetBool("Walking") && !sprite.flipX);
        // An empty key set is the release frame.
        Host.Step();
        Assert.Equal(0, Body(gm).velocity.x);
        Assert.True(animator.GetBool("IsGrounded") && !animator.GetBool("Walking"));
        Host.Step("a");
        Assert.True(Body(gm).velocity.x < 0 && sprite.flipX);
        Host.Step();
        // Turning the player upside down reverses what d does.
        gm.playerObject.transform.localEulerAngles = new Vector3(0, 0, 180);
        Host.Step("d");
        Assert.True(Body(gm).velocity.x < 0);
    }

    [Fact]
    public void JumpLiftsFromTheFloorOnlyAndTheAirAcceleratesHalfAsFast()
    {
        var gm = Play();
        // WasPressedThisFrame needs space absent from the previous frame; the preceding play frame
        // held no keys.
        Host.Step("space");
        Assert.True(Body(gm).velocity.y > 4.5f);
        // Without this release frame the second space would not count as a new press.
        Host.Step();
        Host.Step("d");
        Assert.Equal(3.2f, Body(gm).velocity.x, 3);
        Host.Step();
        // This press comes while airborne, so the expected upward speed stays below the first
        // jump's.
        Host.Step("space");
        Assert.True(Body(gm).velocity.y < 4.1f);
        // Sixty frames let the player land back at the spawn height of -6.
        Program.Run("60");
        Assert.Equal(-6, gm.playerObject.transform.position.y, 3);
    }

    [Fact]
    public void InteractAtTheExitCompletesTheLevelAndTheLastCompletesTheGame()
    {
        var gm = Play();
        var screen = gm.LevelCompleteUI.transform;
        // Pressing e away from the exit must leave the complete screen hidden.
        Program.Run("e");
        Assert.False(gm.LevelCompleteUI.activeSelf);
        Program.Run("d 14");
        Program.Run("e");
        Assert.True(gm.LevelCompleteUI.activeSelf && !gm.IngameUI.activeSelf);
        // "next" needs the complete screen and its third child active; it hides the screen, calls
        // SpawnLevel and steps a frame.
        Program.Run("next");
        Assert.Equal("Level 2", gm.levelUI.text);
        Assert.False(gm.LevelCompleteUI.activeSelf);
        Program.Run("d 13");
        Program.Run("e");
        Assert.Equal("Game Completed!", screen.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("Final Time: " + gm.timer.text, screen.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
        // Child 2 is the object Program.Run checks before allowing "next", so hiding it blocks
        // further levels.
        Assert.False(screen.GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void RestartResetsTheRotationsAndRebuildsTheLevelWithThePlayerAtItsSpawn()
    {
        var gm = Play();
        var edges = gm.Loops;
        Program.Run("d 5");
        // The chained assignment turns room and player both to 90 degrees.
        gm.room.transform.localEulerAngles = gm.playerObject.transform.localEulerAngles = new Vector3(0, 0, 90);
        Program.Run("r");
        // The edge held from before the restart must now test false, while the rebuilt list's
        // first edge tests true.
        Assert.False(edges[0]);
        Assert.True(gm.Loops[0]);
        Assert.Equal(-3, gm.playerObject.transform.position.x);
        Assert.Equal(0, gm.room.transform.localEulerAngles.z + gm.playerObject.transform.localEulerAngles.z);
    }

    [Fact]
    public void WalkingIntoTheLeftEdgeComesOutInsideTheRightEdgeAndWalksOn()
    {
        var player = Play().playerObject.transform;
        // Walks left until x turns non-negative, which happens only once the player comes out at
        // the right edge; 20 frames cap the loop.
        for (int i = 0; i < 20 && player.position.x < 0; i++) Host.Step("a");
        Assert.Equal(7.25f, player.position.x);
        Assert.Equal(-6, player.position.y, 2);
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < 0);
        Program.Run("a 5");
        Assert.True(player.position.x < 6);
        Assert.Equal(-6, player.position.y, 1);
    }

    [Fact]
    public void ABoxFallingIntoTheDownEdgeComesOutAtItsPairAndKeyPSwapsRightAndDown()
    {
        var gm = Play();
        var box = GameObject.Find("Box");
        var body = box.GetComponent<Rigidbody2D>();
        // Places the box above the down edge with no speed, then steps until it comes out above y
        // 0 or 40 frames pass.
        void Drop()
        {
            box.transform.position = new Vector3(5, -6, 0);
            body.velocity = Vector2.zero;
            for (int i = 0; i < 40 && box.transform.position.y < 0; i++) Host.Step();
        }
        Drop();
        Assert.Equal(new Vector3(5, 7.25f, 0), box.transform.position);
        Assert.True(body.velocity.y < 0);
        // "p" holds P for one frame; GetKeyDown is true only on that frame because the previous
        // set lacked it.
        Program.Run("p");
        Assert.Equal(new[] { "Left blue", "Down blue", "Top orange", "Right orange" }, Edges(gm));
        Drop();
        Assert.Equal(new Vector3(-7.25f, 5, 0), box.transform.position);
        Assert.True(body.velocity.x > 0);
        // A second swap restores the original name order.
        Program.Run("p");
        Assert.Equal(new[] { "Left", "Right", "Top", "Down" }, gm.Loops.Select(e => e.name));
    }

    [Fact]
    public void NothingIsMovedWhenTheLandingPointIsInTheGround()
    {
        var player = Play().playerObject.transform;
        Program.Run("p");
        // After the swap, 14 frames left must carry the player past x -7 without a wrap.
        Program.Run("a 14");
        Assert.True(player.position.x < -7);
    }

    [Fact]
    public void ChangeSpriteNamesNamesEachEdgeByItsPosition()
    {
        var gm = Play();
        // ChangeSpriteNames is called directly so the names follow this hand-set room rotation.
        gm.room.transform.localEulerAngles = new Vector3(0, 0, 90);
        gm.ChangeSpriteNames();
        Assert.Equal(new[] { "Down", "Top", "Left", "Right" }, gm.Loops.Select(e => e.name));
    }

    static GameManager Level2()
    {
        var gm = Play();
        Program.Run("d 14");
        Program.Run("e");
        Program.Run("next");
        return gm;
    }

    [Fact]
    public void TheGravitySwitchTurnsRoomAndPlayerButNotWhenThePlayerIsTurnedSoAlready()
    {
        var gm = Level2();
        var player = gm.playerObject.transform;
        // Four frames left reach the gravity switch, which is expected to turn both room and
        // player to 180.
        Program.Run("a 4");
        Assert.Equal(180, gm.room.transform.localEulerAngles.z);
        Assert.Equal(180, player.localEulerAngles.z);
        // Back on the switch while already turned, the player keeps falling faster instead of
        // being turned again.
        player.position = GameObject.Find("Switch_Gravity").transform.position;
        Body(gm).velocity = new Vector2(0, -3);
        Host.Step();
        Assert.True(Body(gm).velocity.y < -3);
    }

    [Fact]
    public void SwitchingGravityBy90AndMinus90RepairsTheEdges()
    {
        var gm = Level2();
        gm.SwitchGravity(90);
        Assert.Equal(270, gm.playerObject.transform.localEulerAngles.z);
        Assert.Equal(new[] { "Top blue", "Down blue", "Right orange", "Left orange" }, Edges(gm));
        // Each -90 call turns back, and the edge names and colours follow each turn.
        gm.SwitchGravity(-90);
        Assert.Equal(270, gm.room.transform.localEulerAngles.z);
        Assert.Equal(new[] { "Left blue", "Right blue", "Top orange", "Down orange" }, Edges(gm));
        gm.SwitchGravity(-90);
        Assert.Equal(new[] { "Down blue", "Top blue", "Left orange", "Right orange" }, Edges(gm));
    }

    [Fact]
    public void TheConveyorPushesTheBoxOverTheButtonWhichSwapsItsEdgesWhileTheBoxIsOnIt()
    {
        var gm = Level2();
        var box = GameObject.Find("Box").GetComponent<Rigidbody2D>();
        var button = GameObject.Find("Button").GetComponent<SpriteRenderer>();
        // After ten frames the conveyor has the box moving at -1.
        Program.Run("10");
        Assert.Equal(-1, box.velocity.x, 3);
        Program.Run("30");
        Assert.Equal("inbutton", button.sprite.name);
        Assert.Equal(new[] { "Left blue", "Top blue", "Right orange", "Down orange" }, Edges(gm));
        // Thirty more frames carry the box off the button, which restores the edges.
        Program.Run("30");
        Assert.Equal("outbutton", button.sprite.name);
        Assert.Equal(new[] { "Left blue", "Right blue", "Top orange", "Down orange" }, Edges(gm));
    }

    [Fact]
    public void TheMovingPlatformGoesToPosAThenToPosB()
    {
        Level2();
        var platform = GameObject.Find("Platform").transform;
        // Forty-nine frames bring the platform near PosA; ninety more carry it past x 2.
        Program.Run("49");
        Assert.True(platform.position.x < -2.8f);
        Program.Run("90");
        Assert.True(platform.position.x > 2);
    }
}
