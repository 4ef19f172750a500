/*
 * Tests animal bot behaviour in a cleared scene: wandering and animator values, the in-game gate,
 * biting, defending, fish depth, death and loot, and removal by distance, border or deactivation.
 * Before each test, SceneTest resets the shared scene and the static bot list, seeds the random
 * generator and places the controller and player. Spawn builds an inactive animal template, lets a
 * spawn point clone it in one zero-length frame, and returns that clone. Run advances time in
 * fixed 0.125 s frames, so every timing checked below is a whole number of frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene holding the GameController, then the player.</summary>
public class SceneTest
{
    protected readonly GameController game;
    protected readonly GameObject player;

    public SceneTest()
    {
        Scene.Clear();
        SpawnAnimalBot.Bots.Clear();
        // A fixed seed makes the random wander choices and turn angles repeat from run to run, so
        // long samples like the 400-frame loop below give stable results.
        Random.InitState(3);
        game = new GameObject("GameController").AddComponent<GameController>();
        player = new GameObject("FPSController") { tag = "Player" };
        // The controller holds the player's transform itself, so moving player.transform later is
        // enough to move the player the bots see.
        game.pltr = player.transform;
    }

    protected static void Run(float seconds)
    {
        // Rounds to whole 0.125 s frames: Run(1) steps 8 frames, Run(0.125f) one and Run(2.875f)
        // 23. The bound is recomputed on each pass but never changes.
        for (int i = 0; i < Math.Round(seconds / 0.125f); i++) Scene.Frame(0.125f);
    }

    /// <summary>A spawn point at 'at' and the bot it spawns from an animal prefab.</summary>
    protected static AnimalBotController Spawn(Vector3 at, Action<AnimalBotController> set = null)
    {
        var animal = new GameObject("Animal");
        // The template stays inactive; the bot under test is the spawn point's clone, not this
        // object, so any settings must be applied through set before the frame below.
        animal.SetActive(false);
        animal.AddComponent<Rigidbody>();
        animal.AddComponent<AudioSource>();
        animal.AddComponent<Animator>();
        var bot = animal.AddComponent<AnimalBotController>();
        bot.animationObject = bot.attackingPlace = animal;
        // Runs before the spawn point exists, so whatever the callback sets or attaches is already
        // on the template when it is cloned.
        set?.Invoke(bot);
        var point = new GameObject("SpawnPoint").AddComponent<SpawnAnimalBot>();
        point.transform.position = at;
        point.animal = animal;
        point.count = 1;
        // One zero-length frame lets the point create its single bot without moving anything.
        Scene.Frame(0);
        return point.bots[0].GetComponent<AnimalBotController>();
    }

    /// <summary>The bot's object is gone and off its spawn point's list and the shared list.</summary>
    protected static void AssertRemoved(AnimalBotController bot)
    {
        // Relies on Unity's bool conversion of a destroyed object being false.
        Assert.False(bot.gameObject);
        Assert.DoesNotContain(bot.gameObject, bot.parentSpawnPoint.bots);
        Assert.DoesNotContain(bot.gameObject, SpawnAnimalBot.Bots);
    }

    protected static float Yaw(Component c) { return c.transform.rotation.eulerAngles.y; }
    /// <summary>
    /// Smallest angle between two headings, from 0 to 180. C#'s % keeps the dividend's sign, so
    /// adding 540 lifts the value above zero before the second %. Example: from 350 to 10 gives
    /// -340, then 200, then 200, then 20.
    /// </summary>
    protected static float Apart(float from, float to) { return Math.Abs(((to - from) % 360 + 540) % 360 - 180); }
}

public class AnimalTests : SceneTest
{
    [Fact]
    public void WanderWalksThenDrawsIdleRunOrWalkAndFishNeverIdle()
    {
        var bot = Spawn(new Vector3(0, 0, 10), b => b.farDistance = 1e6f);
        var fish = Spawn(new Vector3(0, 0, -10), b => b.isFish = true);
        var animator = bot.GetComponent<Animator>();
        Assert.Equal(BotState.Walk, bot.state);
        Assert.Equal(1, animator.GetInteger("State"));
        Vector3 start = bot.transform.position;
        Run(1);
        // The fish's spawning frame set the speed: 1 s at 2.5 x moveSpeed.
        Assert.Equal(2.5f, Vector3.Distance(start, bot.transform.position), 3);
        var seen = new HashSet<BotState>();
        // With the fixed seed, 400 frames (50 s) are expected to visit all three states, and the
        // animator's Speed float must equal the state's enum value halved on every frame.
        for (int i = 0; i < 400; i++)
        {
            Scene.Frame(0.125f);
            seen.Add(bot.state);
            Assert.Equal((int)bot.state / 2f, animator.GetFloat("Speed"));
            Assert.NotEqual(BotState.Idle, fish.state);
        }
        Assert.Equal(new HashSet<BotState> { BotState.Idle, BotState.Walk, BotState.Run }, seen);
        Assert.Equal(0, fish.GetComponent<Animator>().GetInteger("State"));
    }

    [Fact]
    public void NothingActsUnlessInGame()
    {
        var bot = Spawn(new Vector3(0, 0, 10));
        game.playerData.gameState = GameState.Paused;
        // The hit lands while paused; the bot must stay alive and unmoved for 2 s, then die on the
        // first in-game frame.
        bot.GetHit(100);
        Vector3 start = bot.transform.position;
        Run(2);
        Assert.True(bot.isAlive);
        Assert.Equal(start, bot.transform.position);
        game.playerData.gameState = GameState.InGame;
        Run(0.125f);
        Assert.False(bot.isAlive);
    }

    [Fact]
    public void AggressiveAnimalClosesInBitesOncePerAttackTimeAndWalksWhenOutOfReach()
    {
        var bite = new AudioClip { name = "bite" };
        var bot = Spawn(new Vector3(0, 0, 6), b =>
        {
            b.isAggressive = BotAggressiveness.Aggressive;
            b.soundAttack = bite;
            b.soundDeath = new AudioClip { name = "death" };
        });
        // The player sits at the origin, so yaw 180 faces it; after 1 s the bot has stopped at z =
        // 4.75 and bitten exactly once, taking 0.5 health.
        Run(1);
        Assert.True(Apart(180, Yaw(bot)) < 0.1f);
        Assert.Equal(BotState.Attack, bot.state);
        Assert.Same(bite, bot.GetComponent<AudioSource>().clip);
        Assert.Equal(99.5f, game.playerData.health);
        Assert.Equal(4.75f, bot.transform.position.z, 3);
        bot.GetHit(1);
        Assert.Equal(9, bot.healthCurrent);
        // Moving the player to z = -5 puts it 9.75 units away, out of reach: the bot walks and no
        // further bite lands.
        player.transform.position = new Vector3(0, 0, -5);
        Run(1);
        Assert.Equal(BotState.Walk, bot.state);
        Assert.Equal(99.5f, game.playerData.health);
        // Dropping the bot to y = -3 is expected to remove it within one frame.
        bot.transform.position = new Vector3(0, -3, 4.75f);
        Run(0.125f);
        AssertRemoved(bot);
    }

    [Fact]
    public void BiterNeverPushesInsideHalfItsReach()
    {
        var bot = Spawn(new Vector3(0, 0, 6), b => b.isAggressive = BotAggressiveness.Aggressive);
        for (int i = 0; i < 400; i++)
        {
            Scene.Frame(0.125f);
            // The bound is 2.5 - 4.5 / 8 = 1.9375 units, checked on each of 400 frames.
            Assert.True(bot.currentDistance > 2.5f - 4.5f / 8);
        }
    }

    [Fact]
    public void DefenderTurnsItsBackAndMovesAway()
    {
        var bot = Spawn(new Vector3(0, 0, 10), b => b.isAggressive = BotAggressiveness.Defends);
        // Moving away from the player at the origin means yaw 0. The expected z, 10 + 7 × 2.5 / 8
        // = 12.1875, equals seven of the eight 0.125 s frames at 2.5 units per second.
        Run(1);
        Assert.True(Apart(0, Yaw(bot)) < 0.1f);
        Assert.Equal(10 + 7 * 2.5f / 8, bot.transform.position.z, 3);
    }

    [Fact]
    public void AggressiveFishIsPushedTowardThePlayersHeightAndStaysUnderWater()
    {
        // With the player at y = -10, the fish at -20 must rise, while the one at -2 must sink and
        // end at or below its waterHeight of -5.
        player.transform.position = new Vector3(0, -10, 0);
        Action<AnimalBotController> fish = b =>
        {
            b.isAggresiveFish = true;
            b.isAggressive = BotAggressiveness.Aggressive;
            b.waterHeight = -5;
        };
        var deep = Spawn(new Vector3(0, -20, 10), fish);
        var high = Spawn(new Vector3(5, -2, 10), fish);
        Run(0.5f);
        Assert.True(deep.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.True(high.GetComponent<Rigidbody>().velocity.y < 0);
        Assert.True(high.transform.position.y <= -5);
    }

    [Fact]
    public void DeathCountsScoresLootsOnceAndRemovesTheBody10SecondsLater()
    {
        var death = new AudioClip { name = "death" };
        var hit = new AudioClip { name = "hit" };
        var bot = Spawn(new Vector3(0, 0, 10), b =>
        {
            b.soundAttack = new AudioClip { name = "bite" };
            b.soundDeath = death;
            b.soundGetHit = hit;
        });
        var fish = Spawn(new Vector3(0, 0, -10), b => b.isFish = true);
        // 4 off 10 leaves 6; a negative hit then heals, but only back up to 10.
        bot.GetHit(4);
        Assert.Equal(6, bot.healthCurrent);
        Assert.Same(hit, bot.GetComponent<AudioSource>().clip);
        bot.GetHit(-20);
        Assert.Equal(10, bot.healthCurrent);
        // Both bots die, and the fish's death counts too, giving botCounter 2 and adding Fish
        // after the land bot's two items. After 10 s the body is still present and each loot item
        // appears once; 0.25 s later the body is gone.
        bot.GetHit(50);
        fish.GetHit(50);
        Run(10);
        Assert.False(bot.isAlive);
        Assert.Equal(BotState.Death, bot.state);
        Assert.Equal(4, bot.GetComponent<Animator>().GetInteger("State"));
        Assert.Same(death, bot.GetComponent<AudioSource>().clip);
        Assert.True(bot.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(2, game.botCounter);
        Assert.Equal(100, game.scores);
        Assert.Equal(100, game.playerData.xp);
        Assert.Equal(new[] { ItemType.FriedMeat, ItemType.AnimalSkin, ItemType.Fish }, game.playerData.inventory);
        Assert.True(bot.gameObject);
        Run(0.25f);
        AssertRemoved(bot);
    }

    [Fact]
    public void SetActiveFalseRemovesTheBotWithoutLoot()
    {
        var bot = Spawn(new Vector3(0, 0, 10));
        // Deactivating removes the bot within the same 10.25 s a dead body takes, but with no loot
        // and no kill counted.
        bot.SetActive(false);
        Run(10.25f);
        AssertRemoved(bot);
        Assert.Empty(game.playerData.inventory);
        Assert.Equal(0, game.botCounter);
    }

    [Fact]
    public void AnimalFarFromThePlayerIsRemovedAndTakenOffTheLists()
    {
        var bot = Spawn(new Vector3(0, 0, 10));
        // A player 130 units away is far enough to remove a land bot in one frame.
        player.transform.position = new Vector3(0, 0, 140);
        Run(0.125f);
        AssertRemoved(bot);
    }

    [Fact]
    public void FishIsRemovedOnlyPast180()
    {
        var fish = Spawn(new Vector3(0, 0, 10), b => b.isFish = true);
        // At 140 units the fish stays; at 190 units it is removed.
        player.transform.position = new Vector3(0, 0, 150);
        Run(0.125f);
        Assert.True(fish.gameObject);
        player.transform.position = new Vector3(0, 0, 200);
        Run(0.125f);
        AssertRemoved(fish);
    }

    [Fact]
    public void BorderTurnsTheAnimalPausesTrackingAndRemovesItAfter3SecondsInside()
    {
        var bot = Spawn(new Vector3(0, 0, 10), b => b.isAggressive = BotAggressiveness.Aggressive);
        // The border is a tagged collider handed to the trigger handlers through SendMessage, with
        // no physics involved.
        var border = new GameObject("Border") { tag = "botBorder" }.AddComponent<Collider>();
        Run(0.5f);
        // After 0.5 s the aggressive bot heads for the player (yaw 180). Entering the border turns
        // it to yaw 0, and it keeps that heading for a full second instead of tracking the player.
        bot.gameObject.SendMessage("OnTriggerEnter", border);
        Assert.True(Apart(0, Yaw(bot)) < 0.1f);
        Run(1);
        Assert.True(Apart(0, Yaw(bot)) < 0.1f);
        bot.gameObject.SendMessage("OnTriggerExit", border);
        // After leaving, it faces the player again within 2.5 s.
        Run(2.5f);
        Assert.True(bot.gameObject);
        Assert.True(Apart(180, Yaw(bot)) < 0.1f);
        bot.gameObject.SendMessage("OnTriggerEnter", border);
        // Back inside, it survives 23 frames (2.875 s) and is removed on the 24th, at 3 s.
        Run(2.875f);
        Assert.True(bot.gameObject);
        Run(0.125f);
        AssertRemoved(bot);
    }

    [Fact]
    public void FishTurnsBackOnAnyTriggerButThePlayerAndOnCollisionsOutsideItsPause()
    {
        var fish = Spawn(new Vector3(0, 0, 10), b => b.isFish = true);
        var rock = new GameObject("Rock").AddComponent<Collider>();
        float yaw = Yaw(fish);
        // A trigger from the player's own collider leaves the heading unchanged.
        fish.gameObject.SendMessage("OnTriggerEnter", player.AddComponent<Collider>());
        Assert.Equal(yaw, Yaw(fish));
        fish.gameObject.SendMessage("OnTriggerEnter", rock);
        // The old yaw is read before the assignment inside the call runs, so this compares the old
        // heading with the new one and stores the new one; the turn must be about 130 to 180
        // degrees.
        Assert.InRange(Apart(yaw, yaw = Yaw(fish)), 129.9f, 180);
        // A collision straight after the turn is ignored; after 3.125 s, another collision turns
        // the fish again.
        fish.gameObject.SendMessage("OnCollisionEnter", new Collision());
        Assert.Equal(yaw, Yaw(fish));
        Run(3.125f);
        fish.gameObject.SendMessage("OnCollisionEnter", new Collision());
        Assert.InRange(Apart(yaw, Yaw(fish)), 129.9f, 180);
    }

    [Fact]
    public void SpawnPointFillsUpToItsCountAtItsPosition()
    {
        var point = Spawn(new Vector3(5, 0, 5)).parentSpawnPoint;
        // Raising count on a live point makes it add a second bot at the same position. Both
        // appear on the point's list and, being the only bots, on the shared list in the same
        // order.
        point.count = 2;
        Scene.Frame(0);
        Scene.Frame(0);
        Assert.Equal(2, point.bots.Count);
        Assert.Equal(point.bots, SpawnAnimalBot.Bots);
        foreach (GameObject g in point.bots)
        {
            Assert.Same(point, g.GetComponent<AnimalBotController>().parentSpawnPoint);
            Assert.Equal(new Vector3(5, 0, 5), g.transform.position);
        }
    }
}
