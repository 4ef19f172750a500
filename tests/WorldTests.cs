/*
 * Tests the world scripts around the animals: the bot health bar, the boat ride and its skip
 * button, the day-night cycle, rain and snow drops, random weather, the menu and craft buttons,
 * and the channel button. Each test inherits SceneTest's reset, so the controller and player
 * already exist. It builds only the objects its script reads, then drives the script with Run,
 * Scene.Frame, SendMessage or input axes.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class WorldTests : SceneTest
{
    [Fact]
    public void HPBarShowsTheHealthOfItsBotAndTurnsAsTheCamera()
    {
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.rotation = Quaternion.Euler(10, 30, 0);
        // The bar is attached to the template inside set, so the spawned bot owns a cloned bar,
        // and the clone's red and white references must point at its own children.
        var bot = Spawn(new Vector3(0, 0, 10), b =>
        {
            var hp = new GameObject("HPBar").AddComponent<BotHPBar>();
            hp.gameObject.AddComponent<Renderer>();
            hp.transform.parent = b.transform;
            hp.redBar = new GameObject("Red").transform;
            hp.whiteBar = new GameObject("White").transform;
            hp.redBar.parent = hp.whiteBar.parent = hp.transform;
        });
        var clone = bot.GetComponentInChildren<BotHPBar>();
        // 3 off 10 leaves 7, so the red bar scales to 0.7 and the white one to the missing 0.3.
        bot.GetHit(3);
        Run(0.125f);
        Assert.Same(bot, clone.bot);
        Assert.Same(clone.transform, clone.redBar.parent);
        Assert.Equal(0.7f, clone.redBar.localScale.x, 5);
        Assert.Equal(0.3f, clone.whiteBar.localScale.x, 5);
        // The bar must copy the camera's rotation exactly.
        Assert.Equal(cam.transform.rotation.eulerAngles, clone.transform.rotation.eulerAngles);
    }

    (Boat boat, BoatBtn btn, Collider feet) BoatScene()
    {
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioSource>();
        player.AddComponent<FirstPersonController>();
        var feet = player.AddComponent<Collider>();
        var skip = new GameObject("btnBoatSkip");
        skip.AddComponent<Image>();
        var btn = skip.AddComponent<BoatBtn>();
        var hull = new GameObject("Boat");
        hull.transform.rotation = Quaternion.Euler(0, 90, 0);
        hull.AddComponent<Rigidbody>();
        var boat = hull.AddComponent<Boat>();
        boat.speed = 10;
        boat.speedRot = 1;
        return (boat, btn, feet);
    }

    [Fact]
    public void BoatRideBoardsSteersAndSkips()
    {
        var (boat, btn, feet) = BoatScene();
        // Until boarding, the skip button is hidden by a zero x scale.
        Assert.Equal(0, btn.transform.localScale.x);
        // The player's collider entering the boat boards it. Boarding mutes the player, turns off
        // gravity and head bob, shows the button linked to the boat, and turns the player to the
        // boat's 90 degree yaw.
        boat.gameObject.SendMessage("OnTriggerEnter", feet);
        Assert.True(boat.inBoat);
        Assert.Equal(0, player.GetComponent<AudioSource>().volume);
        Assert.False(player.GetComponent<Rigidbody>().useGravity);
        Assert.False(player.GetComponent<FirstPersonController>().m_UseHeadBob);
        Assert.Equal(1, btn.transform.localScale.x);
        Assert.Same(boat.gameObject, btn.boat);
        Assert.True(Apart(90, Yaw(player.transform)) < 0.1f);
        // Full forward input for 1 s must carry the boat along +x, its forward at yaw 90, with the
        // player held 0.3 above it.
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Run(1);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        Assert.True(boat.transform.position.x > 1);
        Assert.Equal(boat.transform.position + new Vector3(0, 0.3f, 0), player.transform.position);
        // Full left input for 1 s must turn the boat more than 5 degrees off its start.
        CrossPlatformInputManager.SetAxis("Horizontal", -1);
        Run(1);
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        Assert.True(Apart(90, Yaw(boat)) > 5);
        // Skipping restores everything boarding changed.
        btn.SkipBoat();
        Assert.False(boat.inBoat);
        Assert.Equal(1, player.GetComponent<AudioSource>().volume);
        Assert.True(player.GetComponent<Rigidbody>().useGravity);
        Assert.True(player.GetComponent<FirstPersonController>().m_UseHeadBob);
        Assert.Equal(0, btn.transform.localScale.x);
    }

    [Fact]
    public void BoatIgnoresSmallInputAndWaits5SecondsBeforeBoardingAgain()
    {
        var (boat, btn, feet) = BoatScene();
        btn.SkipBoat();
        boat.gameObject.SendMessage("OnTriggerEnter", feet);
        // Inputs of 0.3 on both axes must leave the boat's velocity and spin at zero.
        CrossPlatformInputManager.SetAxis("Vertical", 0.3f);
        CrossPlatformInputManager.SetAxis("Horizontal", 0.3f);
        Run(1);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        Assert.Equal(Vector3.zero, boat.GetComponent<Rigidbody>().velocity);
        Assert.Equal(Vector3.zero, boat.GetComponent<Rigidbody>().angularVelocity);
        // After a skip, the boat refuses the player at 4.5 s (36 frames) and accepts it at 5.125 s
        // (41 frames).
        btn.SkipBoat();
        Run(4.5f);
        boat.gameObject.SendMessage("OnTriggerEnter", feet);
        Assert.False(boat.inBoat);
        Run(0.625f);
        boat.gameObject.SendMessage("OnTriggerEnter", feet);
        Assert.True(boat.inBoat);
    }

    [Fact]
    public void DayNightTurnsTheSunAndSetsLightFromItsAngle()
    {
        var sun = new GameObject("Sun");
        sun.transform.rotation = Quaternion.Euler(50, 30, 0);
        var light = sun.AddComponent<Light>();
        var cycle = sun.AddComponent<DayNightSurvival>();
        cycle.sun = light;
        cycle.skybox = new Material();
        // After 9 s the sun keeps its x and y angles and reaches 90 on z. The intensity, green
        // channel, ambient blue and skybox exposure are all checked against that state.
        Run(9);
        Assert.Equal(50, sun.transform.rotation.eulerAngles.x, 3);
        Assert.Equal(30, sun.transform.rotation.eulerAngles.y, 3);
        Assert.Equal(90, sun.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(0.5f, light.intensity, 4);
        Assert.Equal(0.5f, light.color.g, 4);
        Assert.Equal(0.5f, RenderSettings.ambientLight.b, 4);
        Assert.Equal(0.45f, cycle.skybox.GetFloat("_Exposure"), 4);
        // AddTime(0.25f) followed by a zero-length frame must bring the intensity to 0.
        cycle.AddTime(0.25f);
        Scene.Frame(0);
        Assert.Equal(0, light.intensity, 4);
    }

    [Fact]
    public void RainDropsTwoFacingTheCameraEveryTimerOnlyWhileOn()
    {
        var cam = new GameObject("Camera").transform;
        cam.position = new Vector3(3, 1.6f, 4);
        var drops = new GameObject("Drops").transform;
        var drop = new GameObject("Drop");
        drop.SetActive(false);
        drop.AddComponent<RainP>();
        var rain = new GameObject("Rain").AddComponent<Rain>();
        rain.aus = rain.gameObject.AddComponent<AudioSource>();
        rain.aus.volume = 0;
        rain.trCamera = cam;
        rain.prnt = drops;
        rain.prain = drop;
        // One 0.3 s frame turns the volume up to 1 and adds two drops under drops.
        Scene.Frame(0.3f);
        Assert.Equal(1, rain.aus.volume);
        Assert.Equal(2, drops.childCount);
        for (int i = 0; i < 2; i++)
        {
            Vector3 at = drops.GetChild(i).position, to = cam.position - at;
            // Each drop sits 2 units above the camera's 1.6 and within 5 units of it on x and z.
            Assert.Equal(3.6f, at.y, 4);
            Assert.InRange(at.x, -2, 8);
            Assert.InRange(at.z, -1, 9);
            // Atan2(x, z) gives the yaw, measured from +z toward +x, that points from the drop to
            // the camera; each drop must face that way and stay level.
            Assert.True(Apart((float)(Math.Atan2(to.x, to.z) * 180 / Math.PI), Yaw(drops.GetChild(i))) < 0.1f);
            Assert.True(Apart(0, drops.GetChild(i).rotation.eulerAngles.x) < 0.1f);
        }
        // With rain off, 1 s brings the volume down to 0 and adds no drops.
        rain.on = false;
        Run(1);
        Assert.Equal(0, rain.aus.volume);
        Assert.Equal(2, drops.childCount);
    }

    [Fact]
    public void RainFallsAndSnowFallsHalfAsFastDriftingAndBothGoBelowMinus5()
    {
        var drop = new GameObject("Drop").AddComponent<RainP>();
        var snow = new GameObject("Snow").AddComponent<RainP>();
        snow.isSnow = true;
        // In 1 s rain falls 4 units, while snow falls 2 and drifts 1.2 along -x.
        Run(1);
        Assert.Equal(new Vector3(0, -4, 0), drop.transform.position);
        Assert.Equal(-1.2f, snow.transform.position.x, 4);
        Assert.Equal(-2, snow.transform.position.y, 4);
        // 0.375 s later the rain drop is at -5.5, past -5, and destroyed; the snow is only at
        // -2.75 and stays.
        Run(0.375f);
        Assert.False(drop.gameObject);
        Assert.True(snow.gameObject);
    }

    [Fact]
    public void RandomRainTogglesTheParticlesAndDrawsTheNextTimerFromTheRain()
    {
        var rain = new GameObject("Weather").AddComponent<Rain>();
        // Rain is disabled so only RandomRain acts; the test flips Rain's on flag directly.
        rain.enabled = false;
        var weather = rain.gameObject.AddComponent<RandomRain>();
        weather.ps = rain.gameObject.AddComponent<ParticleSystem>();
        // The particles stay off through 60 s (480 frames) and start on the next frame, with the
        // following timer expected between 20 and 60 s.
        Run(60);
        Assert.False(weather.ps.isPlaying);
        Run(0.125f);
        Assert.True(weather.ps.isPlaying);
        Assert.InRange(weather.timer, 20, 60);
        // With rain off, the particles stop within 60.125 s and the next timer is expected between
        // 60 and 240 s.
        rain.on = false;
        Run(60.125f);
        Assert.True(weather.ps.isStopped);
        Assert.InRange(weather.timer, 60, 240);
    }

    [Fact]
    public void MenuButtonsShowWhileAnyMenuIsOpen()
    {
        var menu = new GameObject("Menu").AddComponent<ShowHide>();
        menu.menu = new[] { new GameObject("Inventory"), new GameObject("Craft") };
        menu.btn1 = new GameObject("Close");
        menu.btn2 = new GameObject("Back");
        menu.btn1.SetActive(false);
        menu.btn2.SetActive(false);
        menu.menu[0].SetActive(false);
        // One menu still open keeps both buttons shown; closing the last one hides both.
        Scene.Frame(0);
        Assert.True(menu.btn1.activeSelf && menu.btn2.activeSelf);
        menu.menu[1].SetActive(false);
        Scene.Frame(0);
        Assert.False(menu.btn1.activeSelf || menu.btn2.activeSelf);
        menu.btn1.SetActive(true);
        // With no menus at all, the buttons are hidden too.
        menu.menu = new GameObject[0];
        Scene.Frame(0);
        Assert.False(menu.btn1.activeSelf);
    }

    [Fact]
    public void CraftAreaButtonTurnsTheOthersOff()
    {
        var on = new Sprite();
        var off = new Sprite();
        var images = new Image[3];
        for (int i = 0; i < 3; i++) images[i] = new GameObject("Area" + i).AddComponent<Image>();
        var button = images[1].gameObject.AddComponent<AreaCraftButton>();
        button.spOn = on;
        button.spOff = off;
        button.buttons = images;
        // SetOn gives the button's own image the on sprite and every other image the off sprite.
        button.SetOn();
        Assert.Equal(new[] { off, on, off }, Array.ConvertAll(images, i => i.sprite));
    }

    [Fact]
    public void YouTubeButtonOpensTheChannel()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // The URL is expected on the console output. It is captured here and restored before
        // asserting, so later tests write to the real console.
        Console.SetOut(output);
        new GameObject("YouTube").AddComponent<ButtonYouTube>().OpenUrlYouTube();
        Console.SetOut(console);
        Assert.StartsWith("https://www.youtube.com/channel/", output.ToString());
    }
}
