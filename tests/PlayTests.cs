/*
 * Drives the game scene frame by frame and checks what the spawners, player controls, scrolling
 * layers, score and sprite effects do to the objects' positions, lists and fields. Each scene test
 * builds a fresh Play, which also asserts on disposal that the engine logged no errors; the effect
 * tests call Engine.Reset and build bare objects instead. Run advances simulated time by whole
 * frames at the engine's Time.deltaTime, and Until keeps stepping frames in real time until a
 * condition holds.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class PlayTests
{
    /// <summary>
    /// Indexed by an object's whichLane, so lane 0 maps to the first tag, lane 1 to the second and
    /// lane 2 to the third.
    /// </summary>
    static readonly string[] layers = { "Bkground", "MidGround", "Foreground2" };

    /// <summary>
    /// Steps whole frames until the summed deltaTime reaches the given seconds; at 1/60 s per
    /// frame, Run(0.1f) is about six frames, possibly one more from float rounding.
    /// </summary>
    static void Run(float seconds) { for (float t = 0; t < seconds; t += Time.deltaTime) Engine.Frame(); }

    [Fact]
    public void ObjectsSpawnInLanesEverFasterAndMoveLeftWithTheirLayer()
    {
        using var play = new Play();
        var spawner = Tagged<ObjectSpawn>("ObjectSpawner");
        // Set after Play's constructor seeds 7, so the lanes and directions spawned in this test
        // come from seed 2.
        UnityEngine.Random.seed = 2;
        Tagged<PlayerController>("Player").playingGame = true;
        Run(3.1f);
        var first = Assert.Single(spawner.spawnedObjects);
        int lane = first.GetComponent<ObjectManager>().whichLane;
        Assert.InRange(first.transform.position.x, 11.5f, 12);
        Assert.Equal(spawner.lanePositions[lane], first.transform.position.y);
        Assert.Equal(spawner.laneScales[lane], first.transform.localScale.x);
        // The expected 2.94 equals 3 × 0.98, the same 0.98 factor expected after the later spawns
        // below.
        Assert.Equal(2.94f, spawner.objectSpawnSpeed, 4);

        Run(20);
        var spawned = spawner.spawnedObjects.Where(o => o != null).ToList();
        Assert.Contains(spawned, o => o.GetComponent<ObjectManager>().whichDirection == -1);
        Assert.Contains(spawned, o => o.GetComponent<ObjectManager>().whichDirection == 1);
        var before = spawned.Select(o => o.transform.position.x).ToList();
        Engine.Frame();
        for (int i = 0; i < spawned.Count; i++)
        {
            var layer = Tagged<BackgroundScroll>(layers[spawned[i].GetComponent<ObjectManager>().whichLane]);
            // Each frame an object should move left by its layer's objectSpeed × 18 × deltaTime;
            // at 0.05 and 1/60 s that is 0.015 units.
            Assert.Equal(before[i] - layer.objectSpeed * 18 * Time.deltaTime, spawned[i].transform.position.x, 3);
        }

        spawned[0].transform.position = new Vector3(-11.99f, 0, 0);
        Run(0.1f);
        // Uses Unity's overloaded ==, which is true for a destroyed object even though the
        // reference itself is not null.
        Assert.True(spawned[0] == null);
        Assert.DoesNotContain(spawned[0], spawner.spawnedObjects);

        spawner.objectSpawnSpeed = 1.01f;
        int count = spawner.spawnedObjects.Count;
        // Until gives up with "timed out" after 10 seconds of real time.
        Until(() => spawner.spawnedObjects.Count == count + 2);
        Assert.Equal(1.01f * 0.98f, spawner.objectSpawnSpeed, 4);
    }

    [Fact]
    public void LaneObjectsDestroyPowerupsTheyTouch()
    {
        using var play = new Play();
        var rock = Object.Instantiate(Tagged<ObjectSpawn>("ObjectSpawner").lane0Prefabs[0], new Vector3(0, -1.7f, 0), Quaternion.identity);
        var arrows = Object.Instantiate(Tagged<ObjectSpawn>("PowerupSpawner").lane0Prefabs[0], new Vector3(3, -1.7f, 0), Quaternion.identity);
        // The shield sits 0.5 from the rock, close enough to touch it, while the arrows at x 3 are
        // out of reach.
        var shield = Object.Instantiate(Tagged<ObjectSpawn>("PowerupSpawner").lane0Prefabs[1], new Vector3(0.5f, -1.7f, 0), Quaternion.identity);
        Run(0.1f);
        Assert.True(shield == null);
        Assert.True(rock != null && arrows != null);
    }

    [Fact]
    public void UpAndDownKeysChangeThePlayersLaneAndResortTheObjects()
    {
        using var play = new Play();
        var spawner = Tagged<ObjectSpawn>("ObjectSpawner");
        var orders = Enumerable.Range(0, 3).Select(lane =>
        {
            var o = (GameObject)Object.Instantiate(spawner.lane0Prefabs[0], new Vector3(5, spawner.lanePositions[lane], 0), Quaternion.identity);
            o.GetComponent<ObjectManager>().whichLane = lane;
            spawner.spawnedObjects.Add(o);
            return o.GetComponent<SpriteRenderer>();
        }).ToList();
        var player = Tagged<PlayerController>("Player");
        string Orders() => string.Join(",", orders.Select(r => r.sortingOrder));

        play.Do("key DownArrow");
        // The lanes clamp: two more DownArrows from lane 1 stop at 2, and three UpArrows from 2
        // stop at 0.
        Assert.Equal((1, "1,7,8"), (player.currentPosition, Orders()));
        play.Do("key DownArrow", "key DownArrow");
        Assert.Equal((2, "6,1,6"), (player.currentPosition, Orders()));
        play.Do("key UpArrow", "key UpArrow", "key UpArrow");
        Assert.Equal((0, "6,7,8"), (player.currentPosition, Orders()));
    }

    [Fact]
    public void BackgroundsScrollWrapAndSpeedUpToTheirCapOnlyWhilePlaying()
    {
        using var play = new Play();
        var back = Tagged<BackgroundScroll>("Bkground");
        back.offset.x = 0.99f;
        Run(0.5f);
        // Starting at 0.99, half a second at 0.05 per second reaches about 1.015, which the test
        // expects to wrap to about 0.015.
        Assert.InRange(back.offset.x, 0.01f, 0.03f);
        Assert.Equal(back.offset, back.GetComponent<Renderer>().material.mainTextureOffset);
        Assert.Equal(0.05f, back.scroll.x);

        Tagged<PlayerController>("Player").playingGame = true;
        Run(5);
        Assert.InRange(back.scroll.x, 0.06f, 0.071f);
        Run(90);
        // After 95 seconds of play the scroll speed is expected to sit at its 0.35 cap.
        Assert.InRange(back.scroll.x, 0.35f, 0.3502f);
        Assert.Equal(back.scroll.x, back.objectSpeed);
    }

    [Fact]
    public void ScoreCountsUpWhilePlaying()
    {
        using var play = new Play();
        var game = Get<GameManager>("GameManager");
        Run(2);
        Assert.Equal((0f, "0"), (game.score, game.scoreText.text));
        Tagged<PlayerController>("Player").playingGame = true;
        Run(2.05f);
        Assert.InRange(game.score, 4, 5);
        // The shown text may lag the score, so only a value between 1 and the score is required.
        Assert.InRange(int.Parse(game.scoreText.text), 1, game.score);
    }

    [Fact]
    public void GuardsAndBulletsCrossTheScreenAndLeaveTheirLists()
    {
        using var play = new Play();
        var guards = Tagged<GuardSpawn>("GuardSpawner");
        var guard = guards.spawnedGuards[0];
        float x = guard.transform.position.x;
        Engine.Frame();
        // Per frame the guard is expected to move deltaTime plus a fixed 0.05, which becomes 0.15
        // once guardSpawnSpeed is 0.5.
        Assert.Equal(Time.deltaTime + 0.05f, guard.transform.position.x - x, 4);
        guards.guardSpawnSpeed = 0.5f;
        x = guard.transform.position.x;
        Engine.Frame();
        Assert.Equal(Time.deltaTime + 0.15f, guard.transform.position.x - x, 4);
        x = guard.transform.position.x;
        Time.deltaTime = 1f / 30;
        Engine.Frame();
        Time.deltaTime = 1f / 60;
        // At 1/30 s the step is expected to double to 2 × (1/60 + 0.15), so the whole step scales
        // with the frame time.
        Assert.Equal(2 * (Time.deltaTime + 0.15f), guard.transform.position.x - x, 4);
        guard.transform.position = new Vector3(11.99f, 0, 0);
        Run(0.1f);
        Assert.True(guard == null);
        Assert.Empty(guards.spawnedGuards);

        var player = Tagged<PlayerController>("Player");
        var bullet = player.bullets[0];
        x = bullet.transform.position.x;
        Engine.Frame();
        // Bullets move left at 6 units per second, 0.1 per frame at 1/60 s, and are expected to be
        // gone within two seconds.
        Assert.Equal(-6 * Time.deltaTime, bullet.transform.position.x - x, 4);
        Run(2);
        Assert.True(bullet == null);
        Assert.Empty(player.bullets);
    }

    /// <summary>
    /// Builds a bare object carrying the SpriteRenderer and TextMesh the effect components read, so
    /// no prefab or scene is needed.
    /// </summary>
    static T Effect<T>(string name, string tag = "Untagged") where T : Component, new()
    {
        var o = new GameObject(name) { tag = tag };
        o.AddComponent<SpriteRenderer>();
        o.AddComponent<TextMesh>();
        return o.AddComponent<T>();
    }

    /// <summary>
    /// Names the sprites F0, F1 and so on, so the checks can tell which frame is shown by its name.
    /// </summary>
    static Sprite[] Frames(int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = "F" + i }).ToArray();

    [Fact]
    public void SpriteAnimationsLoopWithADelayDestroyOrPlayOnce()
    {
        // Clears the scene instead of using Play, so this test gets no error check on disposal.
        Engine.Reset();
        var looping = Effect<Animate>("Loop");
        looping.images = Frames(3);
        looping.playSpeed = 0.1f;
        looping.delay = 1;
        var once = Effect<Animate>("Once");
        once.images = Frames(3);
        once.destroyAfterLoop = true;
        var bow = Effect<Animate>("Bow");
        bow.images = Frames(3);
        var goat = Effect<Animate>("Goat");
        goat.images = Frames(3);
        goat.isGoat = true;
        goat.bobLocations = new[] { 0.1f, 0.2f, 0.3f };
        var body = Effect<SortingOrder>("Body", "BillyBody");
        Effect<SortingOrder>("BowBob", "BillyBow");
        var wall = Effect<Animate>("Wall");
        wall.loop = false;
        wall.isWall = true;
        wall.transform.position = new Vector3(-14, 0, 0);
        bow.isBowStuff = true;
        var spinner = Effect<MoreGamesAnimate>("Spinner");
        spinner.images = Frames(2);
        spinner.playSpeed = 0;

        Engine.Frame();
        Assert.Equal((1, "F1"), (looping.i, looping.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(4, body.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(goat.bobLocations[goat.i], body.transform.localPosition.y);
        Assert.Equal(goat.bobLocations[goat.i], Find("BowBob").transform.localPosition.y);
        // With playSpeed 0 the spinner advances every frame, so its two frames go F1 and then back
        // to F0.
        Assert.Equal("F1", spinner.GetComponent<SpriteRenderer>().sprite.name);
        Engine.Frame();
        Assert.Equal("F0", spinner.GetComponent<SpriteRenderer>().sprite.name);
        Run(0.3f);
        // By 0.3 s the looping animation has wrapped to frame 0, and its 1-second delay keeps it
        // there through the next 0.9 s before it advances again.
        Assert.Equal(0, looping.i);
        Assert.True(once == null);
        Assert.Equal((false, "F2"), (bow.loop, bow.GetComponent<SpriteRenderer>().sprite.name));
        Run(0.9f);
        Assert.Equal(0, looping.i);
        Run(0.15f);
        Assert.Equal(1, looping.i);
        Assert.True(wall == null);
    }

    [Fact]
    public void ScorePopupsFadeAndFollowersKeepTheirTargetsX()
    {
        Engine.Reset();
        var popup = Effect<FadeScore>("Popup");
        var target = new GameObject("Target");
        var follower = Effect<FollowItsEnemy>("Follower");
        follower.whichObject = target;
        follower.transform.position = new Vector3(0, 2, 1);
        target.transform.position = new Vector3(5, -3, 0);
        Run(0.9f);
        // The popup stays fully opaque for about 0.9 s, is expected to be half faded by 1.2 s and
        // destroyed by 1.5 s.
        Assert.Equal(1, popup.GetComponent<TextMesh>().color.a);
        // The follower takes the target's x but keeps its own y and z, and keeps that position
        // after the target is destroyed.
        Assert.Equal(new Vector3(5, 2, 1), follower.transform.position);
        Object.Destroy(target);
        Run(0.3f);
        Assert.InRange(popup.GetComponent<TextMesh>().color.a, 0.5f, 0.9f);
        Run(0.3f);
        Assert.True(popup == null);
        Assert.Equal(new Vector3(5, 2, 1), follower.transform.position);
    }
}
