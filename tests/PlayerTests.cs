/*
 * Drives the player through the Play helper and checks the results on scene objects: walking,
 * turning and jumping, arm control with the mouse buttons, grabbing and throwing, scoring items
 * carried home, the help, menu and meter UI, and the home arrow. Each test starts its own game
 * with Play.NewGame or Host.Start, because the engine keeps one shared static world. Each line
 * given to Play.Do starts with a count of frames, followed by the keys held and mouse deltas such
 * as MouseY=-5.
 */
using System;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// For 30 frames, Mouse0 is held while the mouse moves down, which lowers the left arm so the
    /// left hand reaches the teddy. A following Space then grabs it, as the grab tests assert.
    /// </summary>
    const string LowerLeftArm = "30 Mouse0 MouseY=-5";

    [Fact]
    public void WalkTurnAndJump()
    {
        Play.NewGame();
        var player = Player.instance;
        var body = player.GetComponent<Rigidbody>();
        // D alone walks sideways to the right, which the animator reports as a walkAngle of 90
        // degrees.
        Play.Do("30 D");
        Assert.True(player.transform.position.x > 11f);
        Assert.Equal(90f, player.GetComponent<Animator>().GetFloat("walkAngle"), 0);
        Assert.True(player.GetComponent<Animator>().GetFloat("walkSpeed") > 1f);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // Three frames of MouseX=1 turn the player 30 degrees about y. With Mouse1 held, the same
        // motion leaves the heading unchanged, because the mouse then drives the right arm.
        Play.Do("3 MouseX=1");
        Play.Near(Quaternion.Euler(0f, 30f, 0f) * Vector3.forward, player.transform.forward);
        Play.Do("3 Mouse1 MouseX=1");
        Play.Near(Quaternion.Euler(0f, 30f, 0f) * Vector3.forward, player.transform.forward);

        // The 100 idle frames let the player land before E, so the jump starts from the ground.
        // The extra frame after E lets the jump show in the velocity.
        Play.Do("100", "1 E", "1");
        Assert.True(body.velocity.y > 5f);
        // E does not jump in the air.
        Play.Do("5");
        float rising = body.velocity.y;
        Play.Do("1 E", "1");
        Assert.True(body.velocity.y < rising);
    }

    [Fact]
    public void ArmsFollowTheirMouseButtonWithinLimitsAndSmoothed()
    {
        Play.NewGame();
        Transform left = Play.Find("Left hand"), right = Play.Find("Right hand");
        // The right arm closes a fifth of the gap a frame toward its 100 degree limit.
        Play.Do("1 Mouse1 MouseX=500");
        // After one frame the right arm stands at 20 degrees, a fifth of 100. The hand therefore
        // lies 0.8 from (10.4, 1.2, 2), at x about 10.4 + 0.27 = 10.67 and z about 2 + 0.75 =
        // 2.75. The untouched left hand stays at (9.6, 1.2, 2.8).
        Play.Near(new Vector3(10.4f + 0.8f * (float)Math.Sin(20 * Math.PI / 180), 1.2f, 2f + 0.8f * (float)Math.Cos(20 * Math.PI / 180)), right.position);
        Play.Near(new Vector3(9.6f, 1.2f, 2.8f), left.position);

        Play.Do("60 Mouse0 MouseY=-5");
        // Sixty frames of downward motion push the left arm to its 80 degree limit. The hand ends
        // 0.8 × sin 80 ≈ 0.79 below 1.2, at about 0.41.
        Assert.Equal(1.2f - 0.8f * (float)Math.Sin(80 * Math.PI / 180), left.position.y, 2);
        var animator = Player.instance.GetComponent<Animator>();
        Assert.Equal(0.7f, animator.GetIKPositionWeight(AvatarIKGoal.LeftHand));
        Assert.Equal(0.7f, animator.GetIKRotationWeight(AvatarIKGoal.RightHand));
        Play.Near(left.position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
    }

    [Fact]
    public void SpaceGrabsWhatAHandTouchesAndReleasingThrowsIt()
    {
        Play.NewGame();
        var teddy = Play.Find("Teddy");
        var body = teddy.GetComponent<Rigidbody>();
        Play.Do(LowerLeftArm, "5 Space");
        // While carried, the teddy sits under the left hand, turns kinematic and moves to layer 9.
        // Releasing it restores layer 0 and physics.
        Assert.True(Player.instance.isCarryingItem);
        Assert.Equal(Play.Find("Left hand"), teddy.parent);
        Assert.True(body.isKinematic);
        Assert.Equal(9, teddy.gameObject.layer);

        // Space is held for 20 frames while walking forward and let go in the bare frame after.
        // The throw carries the walk into a forward z velocity.
        Play.Do("20 Space W", "1");
        Assert.False(Player.instance.isCarryingItem);
        Assert.Null(teddy.parent);
        Assert.False(body.isKinematic);
        Assert.Equal(0, teddy.gameObject.layer);
        Assert.True(body.velocity.z > 1f);
    }

    [Fact]
    public void AnItemOnALayerNotGrabbedIsNotTaken()
    {
        Play.NewGame();
        // Layer 8 is not among the layers a hand grabs, so the same reach and Space take nothing.
        Play.Find("Teddy").gameObject.layer = 8;
        Play.Do(LowerLeftArm, "5 Space");
        Assert.False(Player.instance.isCarryingItem);
    }

    [Fact]
    public void TheAttractorPullsBodiesInItsBoxAndDrawsItWhenSelected()
    {
        Play.NewGame();
        // Two frames of F give the teddy velocity toward +z, while the gnome, outside the
        // attractor's box, stays still. Selecting the attractor prints its box centre through
        // Gizmos.matrix.
        Play.Do("2 F");
        Assert.True(Play.Find("Teddy").GetComponent<Rigidbody>().velocity.z > 0.1f);
        Assert.Equal(Vector3.zero, Play.Find("Gnome").GetComponent<Rigidbody>().velocity);
        Assert.Contains("Gizmo: wire cube at (10.00, 0.50, 3.50)", Play.Do("select Attractor"));
    }

    [Fact]
    public void CarryingAnItemHomeScoresWeightTimesValueAndTakingItOutTakesItOff()
    {
        Play.NewGame();
        var player = Player.instance;
        // Grabbing the teddy and walking forward for 150 frames with Space held brings it home.
        // The 50 points are the Family weight times the teddy's value, and one Family item is
        // counted.
        var log = Play.Do(LowerLeftArm, "5 Space", "150 Space W");
        Assert.Equal(50f, player.homeliness);
        Assert.Equal(1, player.itemAmounts[Item.ItemType.Family]);
        Assert.Contains("Particles: Hearts", log);
        Assert.Matches("Sound: (aah|yay) from Player", log);

        // Walking back out with the item for 150 frames takes the same 50 off and brings the count
        // back to 0.
        log = Play.Do("150 Space S");
        Assert.Equal(0f, player.homeliness);
        Assert.Equal(0, player.itemAmounts[Item.ItemType.Family]);
        Assert.Contains("Particles: Sweat", log);
        Assert.Contains("Sound: ugh from Player", log);
    }

    [Fact]
    public void TheScoreStaysWithinZeroAndTheGoal()
    {
        Play.NewGame();
        var player = Player.instance;
        player.CalculateScore(Item.ItemType.Family, -30f);
        Assert.Equal(0f, player.homeliness);
        player.CalculateScore(Item.ItemType.Family, 500f);
        Assert.Equal(player.homelinessGoal, player.homeliness);
    }

    [Fact]
    public void TheHelpPanelListsTheRandomLikesAndDislikes()
    {
        Play.NewGame(3);
        var weights = Player.instance.scoreWeights;
        Play.Do("1 Escape", "click OnHelpClicked");
        var lists = Play.Find("Help panel").GetComponent<Text>().text.Split("Things I hate:");
        Assert.Contains("-Electronics", lists[0]);
        foreach (var (type, line) in new[] { (Item.ItemType.Social, "-Neighbors"), (Item.ItemType.Pet, "-Animals"), (Item.ItemType.Garden, "-Flowers") })
        {
            Assert.Equal(1f, Math.Abs(weights[type]));
            Assert.Equal(weights[type] > 0f, lists[0].Contains(line));
            Assert.Equal(weights[type] < 0f, lists[1].Contains(line));
        }
    }

    [Fact]
    public void OnlyItemsThatRaiseHomelinessAreHighlighted()
    {
        Play.NewGame();
        // Each collectible must carry a Highlight clone exactly when its weight times value is
        // positive. The two Contains checks make sure seed 7 yields both cases.
        var highlighted = Engine.All<BasicCollectible>().Select(item =>
        {
            bool has = item.GetComponentsInChildren<Transform>().Any(t => t.name == "Highlight(Clone)");
            Assert.Equal(Player.instance.scoreWeights[item.itemType] * item.itemValue > 0f, has);
            return has;
        }).ToList();
        Assert.Contains(true, highlighted);
        Assert.Contains(false, highlighted);
    }

    [Fact]
    public void TheMeterFollowsHomeliness()
    {
        Play.NewGame();
        // A score of 25 shows as a slider value of 0.25, so the meter divides by a goal of 100.
        // That is also the score the win test adds.
        Player.instance.CalculateScore(Item.ItemType.Family, 25f);
        Play.Do("1");
        Assert.Equal(0.25f, Play.Find("Meter").GetComponent<Slider>().value);
        Assert.Equal("25", Play.Find("Meter text").GetComponent<Text>().text);
    }

    [Fact]
    public void MenusStartHelpQuitAndPauseOnlyInTheGame()
    {
        Host.Start(7);
        // Setting timeScale to 0 first shows that New game puts it back to 1.
        Time.timeScale = 0f;
        Play.Do("click OnHelpClicked");
        Assert.NotNull(Host.Find("Help panel"));
        Play.Do("click OnHelpBackClicked", "1 Escape");
        Assert.Null(Host.Find("Help panel"));
        Assert.NotNull(Host.Find("Menu panel"));

        Play.Do("click OnNewGameClicked", "1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1f, Time.timeScale);
        Play.Do("1 Escape");
        Assert.NotNull(Host.Find("Menu panel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // The bare frame releases Escape, so the next press counts as a new key-down. GetKeyDown
        // is true only when the key was not held the frame before.
        Play.Do("1", "1 Escape");
        Assert.Null(Host.Find("Menu panel"));
        Assert.Equal(1f, Time.timeScale);

        Play.Do("1", "1 Escape", "click OnQuitClicked");
        Assert.False(EditorApplication.isPlaying);
        // Quit clears isPlaying. It is set back here because later tests run in the same static
        // world.
        EditorApplication.isPlaying = true;
    }

    [Fact]
    public void ReachingTheGoalPausesWithTheWinTextThatEscapeKeeps()
    {
        Play.NewGame();
        Player.instance.CalculateScore(Item.ItemType.Family, 100f);
        // Adding 100 reaches the goal. A later Escape leaves the game paused, with both the menu
        // and the win text shown.
        Play.Do("1", "1 Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Host.Find("Menu panel"));
        Assert.NotNull(Host.Find("Win text"));
    }

    [Fact]
    public void TheHomeArrowPointsAtTheHome()
    {
        Play.NewGame();
        Play.Do("40 D");
        var arrow = Play.Find("Home arrow");
        Play.Near((World.Home.transform.position - arrow.position).normalized, arrow.forward);
    }
}
