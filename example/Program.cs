// The host's part, as a Unity scene and the engine would play it: builds the scene's objects, runs
// about a minute of frames, feeds the player's input and prints what the game's scripts do.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.CrossPlatformInput;

static class Program
{
    /// <summary>
    /// Simulated seconds since the first Run. Run adds 0.05 after each frame, Say prints it, and
    /// the last Run reads it to stop near the one-minute mark.
    /// </summary>
    static float time;

    /// <summary>
    /// Plays round(seconds / 0.05) frames of 0.05 s each, so Run(3) gives 60 frames, Run(0.5f)
    /// gives 10 and Run(0.05f) gives 1. Rounding absorbs float error in the division, and a zero or
    /// negative span plays no frame.
    /// </summary>
    static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.05f); i++, time += 0.05f) Scene.Frame(0.05f);
    }

    /// <summary>
    /// Stamps each line with the simulated time, padded to four characters with one decimal, as in
    /// "[ 3.0 s]".
    /// </summary>
    static void Say(string line) { Console.WriteLine($"[{time,4:F1} s] {line}"); }

    /// <summary>
    /// Builds an inactive prefab that carries the bot, its sounds and an HP bar child, and wraps it
    /// in a spawn point that keeps one bot. It then plays one zero-length frame so the point clones
    /// the prefab, and returns the clone's controller, not the prefab's.
    /// </summary>
    static AnimalBotController SpawnPoint(string animal, Vector3 at, BotAggressiveness kind, bool fish)
    {
        var prefab = new GameObject(animal);
        // Set inactive before any component is added, so the prefab's own scripts never wake or
        // get frames. Only the clones that Instantiate activates run.
        prefab.SetActive(false);
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<Animator>();
        var bot = prefab.AddComponent<AnimalBotController>();
        // Instantiate maps references into the prefab onto the copy's own parts. Each clone's
        // animationObject is therefore the clone itself, and its attackingPlace is the clone's own
        // child.
        bot.animationObject = prefab;
        bot.attackingPlace = new GameObject("attackingPlace");
        bot.attackingPlace.transform.parent = prefab.transform;
        bot.isAggressive = kind;
        bot.isAggresiveFish = fish;
        bot.waterHeight = -1;
        bot.damage = 4;
        bot.soundAttack = new AudioClip { name = animal + "Attack" };
        bot.soundGetHit = new AudioClip { name = animal + "GetHit" };
        bot.soundDeath = new AudioClip { name = animal + "Death" };
        var bar = new GameObject("HPBar").AddComponent<BotHPBar>();
        bar.gameObject.AddComponent<Renderer>();
        bar.transform.parent = prefab.transform;
        // The bar sits two units above the animal's origin and, as a child, moves with it.
        bar.transform.localPosition = new Vector3(0, 2, 0);
        bar.redBar = new GameObject("red").transform;
        bar.whiteBar = new GameObject("white").transform;
        bar.redBar.parent = bar.whiteBar.parent = bar.transform;
        var point = new GameObject(animal + "SpawnPoint").AddComponent<SpawnAnimalBot>();
        point.transform.position = at;
        point.animal = prefab;
        point.count = 1;
        // In this zero-length frame nothing moves, and the point's Update instantiates one bot,
        // whose Awake and OnEnable run as it is activated. The bot's Start waits for the next
        // frame, because the frame's behaviour list is taken before Update. Bots from earlier
        // spawn points also get this frame.
        Scene.Frame(0);
        return point.bots[0].GetComponent<AnimalBotController>();
    }

    static float Distance(Component a, Component b) { return Vector3.Distance(a.transform.position, b.transform.position); }

    static void Main()
    {
        // Added before any bot exists. AddComponent on an active object wakes it at once, so
        // Instance is set from this line on.
        var game = new GameObject("GameController").AddComponent<GameController>();
        var player = new GameObject("FPSController") { tag = "Player" };
        player.AddComponent<Rigidbody>();
        var steps = player.AddComponent<AudioSource>();
        player.AddComponent<FirstPersonController>();
        // Kept so it can later be passed to the boat as the collider that touched it.
        var feet = player.AddComponent<Collider>();
        // The MainCamera tag makes this camera Camera.main. As the player's child at eye height,
        // it moves with the player.
        var cam = new GameObject("FirstPersonCharacter") { tag = "MainCamera" }.AddComponent<Camera>();
        cam.transform.parent = player.transform;
        cam.transform.localPosition = new Vector3(0, 1.6f, 0);
        // pltr is the point that Distance measures the animals' ranges against.
        game.pltr = player.transform;

        var skip = new GameObject("btnBoatSkip");
        skip.AddComponent<Image>();
        var skipButton = skip.AddComponent<BoatBtn>();
        var hull = new GameObject("Boat");
        hull.transform.position = new Vector3(20, 0, 0);
        hull.AddComponent<Rigidbody>();
        hull.AddComponent<Collider>();
        var boat = hull.AddComponent<Boat>();
        boat.speed = 5;
        boat.speedRot = 2;

        var sunObject = new GameObject("Sun");
        sunObject.transform.rotation = Quaternion.Euler(50, -30, 0);
        var light = sunObject.AddComponent<Light>();
        var day = sunObject.AddComponent<DayNightSurvival>();
        day.sun = light;
        // GetFloat gives 0 for a value that was never set, so the printed exposure is 0 until a
        // script writes it.
        day.skybox = new Material { name = "Skybox" };

        var drop = new GameObject("RainDrop");
        // An inactive template for raindrops. rain.prnt collects the falling drops, and their
        // count is printed later.
        drop.SetActive(false);
        drop.AddComponent<RainP>();
        var weather = new GameObject("Rain");
        var rain = weather.AddComponent<Rain>();
        rain.trCamera = cam.transform;
        rain.prnt = new GameObject("RainDrops").transform;
        rain.prain = drop;
        rain.aus = weather.AddComponent<AudioSource>();
        var randomRain = weather.AddComponent<RandomRain>();
        randomRain.ps = weather.AddComponent<ParticleSystem>();
        // Printed later as the seconds left before the next weather.
        randomRain.timer = 30;

        Sprite on = new Sprite { name = "on" }, off = new Sprite { name = "off" };
        var areas = new Image[2];
        var crafts = new AreaCraftButton[2];
        // Both craft buttons share one Image array, so pressing either one can set the sprite of
        // every area button.
        for (int i = 0; i < 2; i++)
        {
            areas[i] = new GameObject("btnAreaCraft" + i).AddComponent<Image>();
            crafts[i] = areas[i].gameObject.AddComponent<AreaCraftButton>();
            crafts[i].spOn = on;
            crafts[i].spOff = off;
            crafts[i].buttons = areas;
        }
        var inventory = new GameObject("Inventory");
        inventory.SetActive(false);
        var menu = new GameObject("Menu").AddComponent<ShowHide>();
        menu.menu = new[] { inventory };
        menu.btn1 = new GameObject("btnClose");
        menu.btn2 = new GameObject("btnBack");
        var youTube = new GameObject("btnYouTube").AddComponent<ButtonYouTube>();

        var wolf = SpawnPoint("Wolf", new Vector3(0, 0, 9), BotAggressiveness.Aggressive, false);
        var deer = SpawnPoint("Deer", new Vector3(-6, 0, 6), BotAggressiveness.Defends, false);
        var pike = SpawnPoint("Pike", new Vector3(10, -8, -10), BotAggressiveness.Aggressive, true);
        // Bots is static and shared by every spawn point, so it counts the animals of all three
        // points.
        Say($"scene ready: {SpawnAnimalBot.Bots.Count} animals spawned, skip button scale {skip.transform.localScale.x}");
        Run(3);
        Say($"wolf {wolf.state} {Distance(wolf, game.pltr):F1} m away, player health {game.playerData.health}; "
            + $"deer fled to {Distance(deer, game.pltr):F1} m; pike rose to y {pike.transform.position.y:F1}");
        // Each pass deals 3 damage and then plays 10 frames. The number of passes depends on the
        // wolf's healthMax.
        while (wolf.isAlive)
        {
            wolf.GetHit(3);
            Run(0.5f);
            Say($"hit the wolf: health {wolf.healthCurrent}/{wolf.healthMax}, HP bar red {wolf.GetComponentInChildren<BotHPBar>().redBar.localScale.x:F1}, {wolf.state}");
        }
        Say($"wolf killed: scores {game.scores}, XP {game.playerData.xp}, bots killed {game.botCounter}, "
            + $"loot {string.Join(", ", game.playerData.inventory)}, player health {game.playerData.health}");
        // Plays 210 more frames. A destroyed object converts to false, so !wolf.gameObject prints
        // True once the body is gone. The second check compares the spawn point's current bot with
        // the old body.
        Run(10.5f);
        Say($"wolf body removed: {!wolf.gameObject}; its spawn point holds a new one: {wolf.parentSpawnPoint.bots[0] != wolf.gameObject}");

        // Moves the player onto the hull and hands the boat the player's collider, as a trigger
        // contact would. SendMessage calls each OnTriggerEnter on the hull that takes one
        // argument.
        player.transform.position = hull.transform.position;
        hull.SendMessage("OnTriggerEnter", feet);
        Say($"walked into the boat: in boat {boat.inBoat}, steps volume {steps.volume}, skip button scale {skip.transform.localScale.x}");
        // The input manager keeps the last value set, so each axis is put back to 0 afterwards.
        // This gives 40 frames of forward input, then 20 frames of turning.
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Run(2);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        Run(1);
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        Say($"steered: boat at {hull.transform.position} yaw {hull.transform.rotation.eulerAngles.y:F0}, player at {player.transform.position}");
        skipButton.SkipBoat();
        Say($"pressed skip: in boat {boat.inBoat}, steps volume {steps.volume}, skip button scale {skip.transform.localScale.x}");

        crafts[1].SetOn();
        Say($"pressed craft area 1: sprites {areas[0].sprite.name}, {areas[1].sprite.name}");
        // One frame after each toggle gives the scene's scripts a chance to react before the menu
        // buttons are read.
        inventory.SetActive(true);
        Run(0.05f);
        Say($"opened the inventory: menu buttons shown {menu.btn1.activeSelf}");
        inventory.SetActive(false);
        Run(0.05f);
        Say($"closed it: menu buttons shown {menu.btn1.activeSelf}");
        Say("pressed the YouTube button:");
        youTube.OpenUrlYouTube();
        Say($"sun intensity {light.intensity:F2}, exposure {day.skybox.GetFloat("_Exposure"):F2}; skipping half a day");
        // Half a day ahead, then one frame so the sun and skybox can follow before they are read
        // again.
        day.AddTime(0.5f);
        Run(0.05f);
        Say($"sun intensity {light.intensity:F2}, exposure {day.skybox.GetFloat("_Exposure"):F2}");
        Say($"rain volume {rain.aus.volume}, {rain.prnt.childCount} drops falling, particles playing {randomRain.ps.isPlaying}");
        // Plays the rest of the first minute as round((60 - time) / 0.05) frames, or none if the
        // clock is already past 60.
        Run(60 - time);
        // The deer's GameObject converts to false once destroyed, and that picks which of the two
        // texts is printed.
        Say($"after a minute: particles playing {randomRain.ps.isPlaying}, next weather in {randomRain.timer:F0} s; "
            + $"deer {(deer.gameObject ? "still near" : "ran too far and was removed")}, {SpawnAnimalBot.Bots.Count} animals, player health {game.playerData.health}");
    }
}
