/*
 * Checks the generated world and what lives in it through the Play helper. It covers the tile grid
 * around the home, a wider grid set before the world is built, and neighbours greeting, waving,
 * being hurt and fleeing. It also covers impact sounds, the single AudioConfig, spawners and
 * animal navigation. Each test starts a new game, by seed where the layout matters, and reads
 * objects back with Engine.All or Host.Find.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Single throws unless exactly one Neighbor exists, so the tests that use this rely on the
    /// game having one neighbour.
    /// </summary>
    static Neighbor Neighbour => Engine.All<Neighbor>().Single();

    [Fact]
    public void TheWorldIsATileGridAroundTheHomeWithNeighboursOnPlotsAndFoxesInParks()
    {
        Play.NewGame();
        var world = World.instance;
        // Tiles are the cloned box-collider objects without a Rigidbody, leaving out the home.
        // Eight of them plus the home make the grid, with the home at (10, 0, 10).
        var tiles = Engine.All<BoxCollider>().Select(b => b.transform).Where(t => t.name.EndsWith("(Clone)") && t.name != "Home(Clone)" && !t.GetComponent<Rigidbody>()).ToList();
        Assert.Equal(8, tiles.Count);
        Play.Near(new Vector3(10f, 0f, 10f), World.Home.transform.position);
        // The point (12, 0, 8) lies 2 off the home's centre on both x and z and still reads as the
        // home cell.
        Assert.True(world.GetGridItem(new Vector3(12f, 0f, 8f)).isHome);
        foreach (var tile in tiles)
        {
            Assert.Same(tile.gameObject, world.GetGridItem(tile.position).gameObject);
            // Each plot holds exactly one neighbour and each park exactly one fox, at the tile's
            // own position. Other tiles hold none.
            Assert.Equal(tile.name == "Plot(Clone)" ? 1 : 0, Engine.All<Neighbor>().Count(n => n.transform.position.Equals(tile.position)));
            Assert.Equal(tile.name == "Park(Clone)" ? 1 : 0, Engine.All<Transform>().Count(t => t.name == "Fox(Clone)" && t.position.Equals(tile.position)));
        }
    }

    [Fact]
    public void ANonSquareWorldPutsTheHomeInItsCellAndNeighboursRoamTheirOwnPlot()
    {
        Host.Start(2);
        // The handler runs on sceneLoaded, so width 5 and a zero detect distance are in place when
        // the game scene builds its world. It is removed right after, so later loads keep the
        // defaults.
        Action<Scene> wide = scene =>
        {
            var world = Engine.All<World>().Single();
            world.worldWidth = 5;
            world.neighbor.GetComponent<Neighbor>().playerDetectDistance = 0f;
        };
        SceneManager.sceneLoaded += wide;
        var log = Play.Do("click OnNewGameClicked");
        SceneManager.sceneLoaded -= wide;
        var neighbours = Engine.All<Neighbor>();
        var starts = neighbours.Select(n => n.transform.position).ToList();
        // With five columns some plot lies at x 30 or more. The home moves from x 10 to 20, the
        // middle column at a spacing of 10.
        Assert.Contains(starts, p => p.x >= 30f);
        log += Play.Do("500");
        Assert.DoesNotContain("Error", log);
        Play.Near(new Vector3(20f, 0f, 10f), World.Home.transform.position);
        Assert.True(World.instance.GetGridItem(World.Home.transform.position).isHome);
        for (int i = 0; i < neighbours.Count; i++)
        {
            var moved = neighbours[i].transform.position - starts[i];
            // Each neighbour must have moved, but by at most 5 on x and z, which keeps it on its
            // own plot.
            Assert.True(moved.magnitude > 0.1f && Math.Abs(moved.x) <= 5f && Math.Abs(moved.z) <= 5f, $"{starts[i]} moved by {moved}");
        }
    }

    [Fact]
    public void ANeighbourWalksUpSaysHelloAndAWaveScoresOnceInTheCooldownWhileItsOrdersChange()
    {
        Play.NewGame(15);
        var player = Player.instance;
        // With seed 15, 250 idle frames bring the neighbour within 2 of the player, where it says
        // hello.
        var log = Play.Do("250");
        Assert.InRange(Vector3.Distance(player.transform.position, Neighbour.transform.position), 0f, 2f);
        Assert.Contains("Sound: hello from Neighbour(Clone)", log);

        // Raising the right arm, with Mouse1 held and the mouse moving up, waves. The neighbour
        // answers with hearts and 5 homeliness.
        log = Play.Do("20 Mouse1 MouseY=5");
        Assert.Equal(5f, player.homeliness);
        Assert.Contains("Particles: Neighbour hearts", log);

        // It waves no second reward in the 60 s cooldown, yet changes its order by itself and greets again.
        log = Play.Do("150", "20 Mouse1 MouseY=-5", "20 Mouse1 MouseY=5", "2500");
        Assert.Equal(5f, player.homeliness);
        Assert.Contains("Sound: hello", log);
    }

    [Fact]
    public void CarryingAnItemNearANeighbourCostsAndAPlayerWhoDislikesThemLosesWhileGreeted()
    {
        Play.NewGame();
        var player = Player.instance;
        player.homeliness = 50f;
        var log = Play.Do("30 Mouse0 MouseY=-5", "5 Space", "300 Space");
        Assert.InRange(player.homeliness, 10f, 49f);
        Assert.Contains("Particles: Neighbour angry", log);
        Assert.Contains("Sound: grumble from Neighbour(Clone)", log);

        // The second NewGame makes a new player, so Player.instance is read again. A Social weight
        // of -1 makes being greeted cost between 1 and 10 homeliness over 350 frames.
        Play.NewGame();
        player = Player.instance;
        player.homeliness = 50f;
        player.scoreWeights[Item.ItemType.Social] = -1f;
        Play.Do("350");
        Assert.InRange(player.homeliness, 40f, 49f);
    }

    [Fact]
    public void WithGreetOffANeighbourFlees()
    {
        Play.NewGame();
        Neighbour.greet = false;
        Play.Do("200");
        Assert.True(Vector3.Distance(Player.instance.transform.position, Neighbour.transform.position) > 15f);
    }

    [Fact]
    public void AFastHandHurtsANeighbourASlowOneDoesNotAndAtZeroHealthItFaints()
    {
        Play.NewGame();
        var player = Player.instance;
        player.homeliness = 50f;
        // Moving the left hand slowly, MouseX=-1 for 30 frames, leaves health at 5.
        Play.Do("250", "30 Mouse0 MouseX=-1");
        Assert.Equal(5f, Neighbour.health);

        // A fast swing out and back, MouseX 50 then -50, takes 1 health and 4 homeliness, from 50
        // to 46.
        var log = Play.Do("30 Mouse0 MouseX=50", "5 Mouse0 MouseX=-50");
        Assert.Equal(4f, Neighbour.health);
        Assert.Equal(46f, player.homeliness);
        Assert.Contains("Particles: Neighbour blood", log);
        Assert.Matches("Sound: (ouch|oof) from Neighbour", log);

        // From 1 health the next hit makes the neighbour faint: its agent stops and its body is
        // handed to physics.
        Neighbour.health = 1f;
        log = Play.Do("30 Mouse0 MouseX=50", "5 Mouse0 MouseX=-50", "1");
        Assert.Contains("Sound: faint from Neighbour", log);
        Assert.False(Neighbour.GetComponent<NavMeshAgent>().enabled);
        Assert.False(Neighbour.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void ImpactsSoundOnlyAfterTheFirstFiveSecondsAtImpactSpeedOverTen()
    {
        // The first throw falls within the opening five seconds and makes no impact sound. After
        // 200 more frames, the right hand throws the radio, and its knock or thud prints a volume
        // between 0.3 and 0.7.
        var log = Play.NewGame() + Play.Do("30 Mouse0 MouseY=-5", "5 Space", "30 Space Mouse0 MouseY=5", "40");
        Assert.DoesNotMatch("Sound: (knock|thud)", log);
        log = Play.Do("200", "30 Mouse1 MouseY=-5", "5 Space", "30 Space Mouse1 MouseY=5", "40");
        Assert.Matches(@"Sound: (knock|thud) from Radio at volume 0\.[3-7]", log);
    }

    [Fact]
    public void ASecondAudioConfigLogsAnError()
    {
        Play.NewGame();
        // Play.Log captures the console while the second AudioConfig is added, which is when the
        // error is printed.
        Assert.Contains("Error: Multiple AudioConfigs", Play.Log(() => new GameObject("Second").AddComponent<AudioConfig>()));
    }

    [Fact]
    public void SpawnersLeaveOneItemOnEveryPlotAndParkAndRemoveThemselves()
    {
        Play.NewGame();
        Assert.Null(Host.Find("Spawner"));
        // Every plot and park gets one cloned collectible, and the Spawner object is gone by then.
        int tiles = Engine.All<Transform>().Count(t => t.name == "Plot(Clone)" || t.name == "Park(Clone)");
        Assert.Equal(tiles, Engine.All<BasicCollectible>().Count(i => i.name.EndsWith("(Clone)")));
    }

    [Fact]
    public void AnimalsWalkToTheirGoalAfterASecond()
    {
        Play.NewGame();
        var animals = Engine.All<Navigator>();
        // Distances to each goal are taken at the start. After 45 frames none has changed, and
        // after 50 more each animal is more than 1 closer.
        var distances = animals.Select(a => Vector3.Distance(a.transform.position, a.goal.position)).ToList();
        Play.Do("45");
        Assert.Equal(distances, animals.Select(a => Vector3.Distance(a.transform.position, a.goal.position)));
        Play.Do("50");
        for (int i = 0; i < animals.Count; i++)
            Assert.True(Vector3.Distance(animals[i].transform.position, animals[i].goal.position) < distances[i] - 1f);
    }
}
