/*
 * Plays the game from start to finish through the GameTest helpers. Each test loads a scene and
 * types the same text commands the example accepts: clicks at screen pixels, waits, keys, buttons,
 * drags and scrolls. It then checks dog states, HUD text, scores, stats, printed sound lines and
 * private fields read through Get. Item clicks use Pixel, so they hit wherever the camera shows
 * the item at that moment. GameTest resets the engine, the events and the random seed to 7 before
 * each test, which is what lets exact counts and scores be asserted. RunUntil steps frames for
 * results whose timing depends on walking distance.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, run as the example runs the game.</summary>
public class JobTests : GameTest
{
    /// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
    static void RunUntil(Func<bool> condition, float seconds = 15f)
    {
        // The condition is checked before each frame, so a condition that already holds runs no
        // frame. Each frame counts as 1/60 s, so the default 15 s allows up to 900 frames before
        // the assertion fails.
        for (float t = 0; !condition(); t += 1f / 60f)
        {
            Assert.True(t < seconds, "condition not reached in " + seconds + " s");
            Engine.Frame();
        }
    }

    static float Stat(PlayerStatType type) => PlayerStats.Instance.GetValue(type);
    static GameAssetHelper Hud => Find<GameAssetHelper>();

    [Fact]
    public void Job01_PlayLoadsTheGameAndTheFirstClickStartsIt()
    {
        Load("MainMenu");
        Assert.Contains("sound: menu-music", Output());
        Type("button Play", "wait 3");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.IsType<IdleSitState>(DogState);
        Assert.True(Dog.focusCamera.Priority > Dog.topDownCamera.Priority);
        Assert.Equal("Sylar wartet auf deine Befehle", Activity);

        // A click flagged as over the UI must not wake the dog or show the points HUD. Only the
        // plain click on the next command does.
        Type("click 600 500 ui");
        Assert.IsType<IdleSitState>(DogState);
        Assert.False(Hud.HUDPointsContainer.activeSelf);

        Type("click 600 500", "wait 2");
        Assert.IsType<IdleState>(DogState);
        Assert.Equal("Sylar ist bereit", Activity);
        Assert.True(Hud.HUDPointsContainer.activeSelf);
        // The HUD clock counts from the waking click, so the 2 s wait shows "00:02".
        Assert.Equal("00:02", Hud.HUDTimeField.text);
    }

    [Fact]
    public void Job02_ClickOnTheGroundWalksTheDogThereAndItSitsAfterIdling()
    {
        var dog = StartGame();
        Type("click 600 600");
        Assert.IsType<WalkingState>(DogState);
        Assert.Equal("Sylar ist unterwegs", Activity);
        Assert.True(dog.agentTarget.activeSelf);
        Type("wait 0.5");
        // Half a second into the walk, the animator's Forward parameter must already be above 0.5.
        Assert.True(dog.animator.GetFloat("Forward") > 0.5f);

        Type("wait 2");
        Assert.IsType<IdleState>(DogState);
        Assert.True(Vector3.Distance(dog.transform.position, new Vector3(2f, 0f, 2f)) < 0.2f);
        Assert.False(dog.agentTarget.activeSelf);
        Assert.Equal(0f, dog.animator.GetFloat("Forward"));

        // InvariantCulture writes the wait with a dot as the decimal separator on any machine. The
        // extra 0.1 s carries the timer just past idleToSitTime.
        Type("wait " + (dog.idleToSitTime + 0.1f).ToString(CultureInfo.InvariantCulture));
        Assert.IsType<IdleSitState>(DogState);
    }

    [Fact]
    public void Job03_SpawnersPlacePooledItemsOnWalkableGroundWithinTheirCaps()
    {
        Load("GameScene");
        var spawnedAt = FindAll<InteractableBaseAction>().Where(i => i.InteractableItem.type != InteractableType.SLEEP)
            .Select(i => i.transform.position).ToList();
        Assert.Equal(3, spawnedAt.Count);
        // Each spawned item must have a playing particle effect at exactly its position. This is
        // three items in total, with the bed left out.
        Assert.All(spawnedAt, p => Assert.Contains(FindAll<ParticleSystem>(), fx => fx.isPlaying && fx.transform.position == p));
        // Only two of the three spawned items produce this log line.
        Assert.Equal(2, Output().Split('\n').Count(l => l.StartsWith("Spawned object at position")));
        Assert.Equal(2, FindAll<MeshRenderer>().Count(r => r.gameObject.name == "Stein(Clone)"));

        var pond = Find<NoNavMeshSpawner>().GetComponent<MeshRenderer>().bounds;
        // Forty one-second steps let the spawners refill and despawn several times. After every
        // step each item must lie within 0.01 of the NavMesh and outside the pond's renderer
        // bounds, and the caps are 2 bones, 2 balls and 3 stars.
        for (int second = 0; second < 40; second++)
        {
            Type("wait 1");
            var items = FindAll<InteractableBaseAction>().Where(i => i.InteractableItem.type != InteractableType.SLEEP).ToList();
            foreach (var item in items)
            {
                Assert.True(NavMesh.SamplePosition(item.transform.position, out _, 0.01f, NavMesh.AllAreas));
                Assert.False(pond.Contains(item.transform.position));
            }
            Assert.True(items.Count(i => i.InteractableItem.name == "Knochen") <= 2);
            Assert.True(items.Count(i => i.InteractableItem.name == "Ball") <= 2);
            Assert.True(items.Count(i => i.InteractableItem.name == "Stern") <= 3);
        }

        var star = Item("Stern");
        float left = Get<float>(star, "_despawnCountdown");
        Engine.Run(left + 0.5f);
        // Waiting 0.5 s past the remaining countdown must either deactivate the star or show a
        // countdown restarted above 19. The second case is the same pooled object spawned again.
        Assert.True(!star.gameObject.activeSelf || Get<float>(star, "_despawnCountdown") > 19f, "the star did not despawn");
    }

    [Fact]
    public void Job04_SelectedItemsAreUsedWhenTheDogReachesThem()
    {
        var dog = StartGame();
        var bone = Item("Knochen");
        Type("click " + Pixel(bone.transform.position));
        Assert.True(bone.IsSelected && bone.IsHighlighted);
        Assert.Equal("Sylar ist unterwegs zu Knochen", Activity);
        Type("click 500 400");
        // Clicking elsewhere clears both the selection and the highlight of the bone.
        Assert.False(bone.IsSelected || bone.IsHighlighted);

        Type("click " + Pixel(bone.transform.position));
        RunUntil(() => DogState is EatState);
        Assert.Contains("sound: eating", Output());
        float hunger = Stat(PlayerStatType.HUNGER);
        Type("wait 1.6");
        // After 1.6 s of eating, exactly one of the bone's first four children is still active;
        // after 0.6 s more the bone is gone.
        Assert.Equal(1, Enumerable.Range(0, 4).Count(i => bone.transform.GetChild(i).gameObject.activeSelf));
        Type("wait 0.6");
        Assert.False(bone.gameObject.activeSelf);
        Assert.IsNotType<EatState>(DogState);
        Assert.Equal(10f, Get<float>(Find<GameProgressManager>(), "_score"));
        // Hunger rises by 30 and is capped at 100. For example, 85 becomes 100, not 115.
        Assert.Equal(Math.Min(100f, hunger + 30f), Stat(PlayerStatType.HUNGER), 0);
        // Three PointsPopup objects are expected at this point.
        Assert.Equal(3, FindAll<PointsPopup>().Length);
        Assert.Contains("sound: crunch", Output());

        var ball = Item("Ball");
        Type("click " + Pixel(ball.transform.position));
        RunUntil(() => DogState is PlayState);
        Assert.Equal("Sylar spielt mit Ball", Activity);
        Type("wait 3.2");
        Assert.IsType<IdleState>(DogState);
        Assert.Contains("sound: paw-", Output());
        Type("wait 1.1");
        Assert.False(ball.gameObject.activeSelf);
        // The score goes from 10 after the bone to 25 after the ball, so the ball is worth 15. The
        // star then adds 5, giving 30.
        Assert.Equal(25f, Get<float>(Find<GameProgressManager>(), "_score"));

        var star = Item("Stern");
        // The star is highlighted before any click on it.
        Assert.True(star.IsHighlighted);
        Type("click " + Pixel(star.transform.position));
        RunUntil(() => !star.IsInteractable);
        Assert.Equal(30f, Get<float>(Find<GameProgressManager>(), "_score"));
        Type("wait 0.4");
        Assert.False(star.gameObject.activeSelf);
        // Once used, the star ends inactive with its scale shrunk to zero.
        Assert.Equal(Vector3.zero, star.transform.localScale);
    }

    [Fact]
    public void Job05_TheBedPutsTheDogToSleepAndAClickOrNoPointsWakeIt()
    {
        var dog = StartGame();
        // Starts with 5 points, so sleeping has something to spend. After 1.6 s asleep the score
        // is 4 and the music has faded to sleepVolume.
        Find<GameProgressManager>().AddScore(5);
        Type("click " + Pixel(Scenes.BedPosition));
        RunUntil(() => DogState is SleepState);
        Assert.Equal("Sylar ruht sich aus. Diese Aktion kostet dich Punkte.", Activity);
        Assert.True(dog.focusCamera.Priority > dog.topDownCamera.Priority);
        Type("wait 1.6");
        var music = Get<AudioSource[]>(Find<AudioManager>(), "musicSources")[0];
        Assert.Equal(Find<AudioManager>().sleepVolume, music.volume, 3);
        Assert.Equal(4f, Get<float>(Find<GameProgressManager>(), "_score"));

        Type("click 500 300");
        Assert.IsType<IdleState>(DogState);
        var bed = Item("Koerbchen");
        bed.SetSelected(true);
        // Calls the bed directly, straight after the waking click, to show that the dog can fall
        // asleep again within the wake-up delay.
        bed.OnInteractionEntered(dog); // asleep again within the wake-up delay
        Type("wait 1.1");
        Assert.Equal("Sylar ruht sich aus. Diese Aktion kostet dich Punkte.", Activity);
        Type("click 500 300");
        Assert.IsType<IdleState>(DogState);
        Type("wait 1.1");
        // After this second wake-up and a further 1.1 s, the activity text is empty and the music
        // is back at defaultVolume.
        Assert.Equal("", Activity);
        Assert.Equal(Find<AudioManager>().defaultVolume, music.volume, 3);
        Type("click 500 300", "wait 4");

        Type("click " + Pixel(Scenes.BedPosition));
        RunUntil(() => DogState is SleepState);
        // With no click, sleep must end by itself within 10 s because the points run out. The
        // score then reads 0 and the dog is idle.
        RunUntil(() => !(DogState is SleepState), 10f);
        Assert.Equal(0f, Get<float>(Find<GameProgressManager>(), "_score"));
        Assert.IsType<IdleState>(DogState);
    }

    [Fact]
    public void Job06_StatsFollowTheStateRatesAndTheOtherStatsCurve()
    {
        StartGame();
        Type("click 900 100", "wait 0.2");
        float before = Stat(PlayerStatType.ENERGY);
        Engine.Run(1f);
        // In the state reached after this click, energy falls by 2 per second; the check allows a
        // tolerance of one decimal place.
        Assert.Equal(before - 2f, Stat(PlayerStatType.ENERGY), 1);

        PlayerStats.Instance.UpdateStatAbsolute(PlayerStatType.HUNGER, -75f);
        before = Stat(PlayerStatType.ENERGY);
        Engine.Run(0.5f);
        // At the earlier rate, 0.5 s would cost 1 energy. More than 2.2 means over 4.4 per second,
        // so low hunger must more than double the loss.
        Assert.True(before - Stat(PlayerStatType.ENERGY) > 2.2f, "hunger does not speed up the energy loss");

        var bar = FindAll<ProgressBar>().First(b => b.gameObject.name == "Energiebalken");
        var fill = Get<UnityEngine.UI.Image>(bar, "fill");
        Assert.Equal(Stat(PlayerStatType.ENERGY), Get<UnityEngine.UI.Slider>(bar, "slider").value);
        Color colourBefore = fill.color;
        // Sets energy to exactly 25 by adding the difference from the current value. This must
        // change the fill colour and start blinking, which shows as alpha below 1 after 0.4 s.
        PlayerStats.Instance.UpdateStatAbsolute(PlayerStatType.ENERGY, 25f - Stat(PlayerStatType.ENERGY));
        Assert.NotEqual(colourBefore, fill.color);
        Assert.True(Get<bool>(bar, "_isBlinking"));
        Engine.Run(0.4f);
        Assert.True(fill.GetComponent<CanvasGroup>().alpha < 1f);
    }

    [Fact]
    public void Job07_NoEnergyEndsTheGameAndTheScoreScreenSumsPointsAndTime()
    {
        StartGame();
        Find<GameProgressManager>().AddScore(20);
        Type("wait 2");
        // A drop of 100 empties the energy and must switch to GameOverState at once, inside this
        // call and before any frame runs.
        PlayerStats.Instance.UpdateStatAbsolute(PlayerStatType.ENERGY, -100f);
        Assert.IsType<GameOverState>(DogState);
        Assert.Equal("Sylar hat keine Energie mehr", Activity);
        Assert.Contains("sound: game-over", Output());
        var stats = new GameStats();
        // The finished game is stored as JSON under "lastGame". It is read back into a GameStats
        // object so its values can be compared with the score screen.
        JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("lastGame"), stats);
        Assert.Equal(20f, stats.points);
        Assert.True(stats.time > 2f);

        Type("wait 5");
        Assert.Equal("ScoreScene", SceneManager.GetActiveScene().name);
        Type("wait 5.5");
        var score = Find<GameScoreManager>();
        // The total is points plus time, formatted with de-DE number format without decimals. For
        // example, 20 points and 2.4 s give "22".
        string expected = string.Format(new CultureInfo("de-DE"), "{0:n0}", stats.points + stats.time);
        Assert.Equal(expected, Get<TMPro.TMP_Text>(score, "totalScoreField").text);
        Assert.Equal("20", Get<TMPro.TMP_Text>(score, "lastGameScoreField").text);
        // Building "00:0" plus whole seconds assumes the stored time is under 10 s. That holds
        // here because the game lasted only about 2 s.
        Assert.Equal("00:0" + (int)stats.time, Get<TMPro.TMP_Text>(score, "lastGameTimeField").text);
    }

    [Fact]
    public void Job08_EscapePausesAndResumesAndForfeitEndsTheGame()
    {
        var dog = StartGame();
        Type("wait 1", "key escape", "wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        var panel = Get<RectTransform>(Find<HUDManager>(), "playerStatsPanel");
        // While paused, the stats panel sits one panel width to the left of its resting place.
        // After resuming it is back at x 0.
        Assert.Equal(-panel.sizeDelta.x, panel.anchoredPosition.x);
        // A ground click while paused must neither start walking nor show the target marker.
        Type("click 600 600", "wait 1");
        Assert.IsType<IdleState>(DogState);
        Assert.False(dog.agentTarget.activeSelf);

        Type("key escape", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, panel.anchoredPosition.x);

        Type("focus off");
        Assert.Equal(0f, Time.timeScale);
        // Losing focus pauses the game. Resume unpauses it, and the suspend command then pauses it
        // again before Forfeit is pressed.
        Type("button Resume", "wait 1", "suspend");
        Assert.Equal(0f, Time.timeScale);
        Type("button Forfeit", "wait 1");
        // Forfeit must restore the time scale to 1 as it ends the game.
        Assert.Equal(1f, Time.timeScale);
        Assert.IsType<GameOverState>(DogState);
        Assert.Equal("Sylar hat aufgegeben.", Activity);
    }

    [Fact]
    public void Job09_RightDragTurnsAndSnapsTheCameraAndTheWheelZooms()
    {
        var dog = StartGame();
        var camera = dog.topDownCamera;
        Type("rightdrag 20 0.5");
        float dragged = camera.transform.eulerAngles.y;
        // The drag leaves the yaw within 22.5 degrees of 90. Three seconds later it must have
        // snapped to exactly 90.
        Assert.InRange(dragged, 67.5f, 112.5f);
        Type("wait 3");
        Assert.Equal(90f, camera.transform.eulerAngles.y);

        Type("scroll 0.05 0.2");
        float zoom = camera.m_Lens.OrthographicSize;
        // A small scroll sets the zoom above 3.3, and the size must not drift during the following
        // second. A full scroll of 1 brings it to 5.
        Assert.True(zoom > 3.3f);
        Type("wait 1");
        Assert.Equal(zoom, camera.m_Lens.OrthographicSize);
        Type("scroll 1 0.5");
        Assert.Equal(5f, camera.m_Lens.OrthographicSize);

        Type("button ResetZoom", "button ZoomIn", "wait 1");
        // ResetZoom followed by ZoomIn must settle at 2.75, checked to three decimal places.
        Assert.Equal(2.75f, camera.m_Lens.OrthographicSize, 3);
    }

    [Fact]
    public void Job10_TheTeleporterMovesTheDogToItsTarget()
    {
        var dog = StartGame();
        Type("click " + Pixel(Scenes.TeleporterPosition));
        // Stops either on entering TeleportState or on arriving at the target. This also covers a
        // teleport that completes within a single frame.
        RunUntil(() => DogState is TeleportState || Vector3.Distance(dog.transform.position, Scenes.TeleporterTargetPosition) < 0.01f);
        Type("wait 0.1");
        Assert.Equal(Scenes.TeleporterTargetPosition, dog.transform.position);
        Assert.IsType<IdleState>(DogState);
        Assert.Equal("Gartenhaus", Get<TMPro.TMP_Text>(Find<HUDManager>(), "messageOverlay").text);
    }

    [Fact]
    public void Job11_TheDogJumpsOntoThePlatformAlongTheJumpCurve()
    {
        var dog = StartGame();
        Type("click 750 875");
        RunUntil(() => DogState is JumpingState);
        Type("wait 0.1");
        // On the way up the animator plays "Jump" and the dog is above 0.2. Coming down, the state
        // is "Drop" and the dog ends at height 0.
        Assert.Equal("Jump", dog.animator.stateName);
        Assert.True(dog.transform.position.y > 0.2f);
        RunUntil(() => DogState is IdleState);
        // The dog must land within 0.15 of the platform point (5, 1, 7.5).
        Assert.True(Vector3.Distance(new Vector3(5f, 1f, 7.5f), dog.transform.position) < 0.15f);

        Type("click 750 400");
        RunUntil(() => DogState is JumpingState);
        Type("wait 0.1");
        Assert.Equal("Drop", dog.animator.stateName);
        RunUntil(() => DogState is IdleState);
        Assert.Equal(0f, dog.transform.position.y, 3);
    }

    [Fact]
    public void Job12_SwitchesAreRememberedButtonsTapAndQuitCloses()
    {
        Load("MainMenu");
        Type("button MusicOn");
        Assert.Contains("sound: tap", Output());
        // With no stored value, GetInt would return the default 1. Reading 0 therefore shows the
        // switch wrote the setting.
        Assert.Equal(0, PlayerPrefs.GetInt("playMusic", 1));
        Assert.False(Get<AudioSource[]>(Find<AudioManager>(), "musicSources")[0].isPlaying);
        Type("button SoundOn", "button MusicOff");
        // With sounds switched off, the following button presses must print no tap.
        Assert.DoesNotContain("sound: tap", Output());

        Load("ScoreScene");
        Type("button Back", "wait 2.5");
        Assert.DoesNotContain("sound: tap", Output());
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // After returning to the menu, the sound switch must show its stored off state rather than
        // the on button.
        Assert.False(FindAll<MusicToggleButton>().Single(t => t.playerPrefName == "playSounds").onButton.activeSelf);
        Type("button SoundOff");
        Assert.Contains("sound: tap", Output());
        Type("button Quit", "wait 2.5");
        Assert.Equal("ExitScene", SceneManager.GetActiveScene().name);
        Type("wait 2.5");
        // Quit first loads ExitScene. Only after a further 2.5 s is the quit request set.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Job13_TheEffectsRotateStopAndRemoveThemselves()
    {
        Load("MainMenu");
        var sparks = FindAll<ParticleSystem>().Single(p => p.gameObject.name == "Funkenregen");
        var confetti = FindAll<ParticleSystem>().Single(p => p.gameObject.name == "Konfetti");
        var orbit = Find<CFX_Demo_RotateCamera>();
        float radius = Vector3.Distance(orbit.transform.position, orbit.rotationCenter.position);
        Type("wait 1");
        // After one second, the auto-rotating object's yaw must lie between 88 and 93 degrees.
        Assert.InRange(Find<CFX_AutoRotate>().transform.eulerAngles.y, 88f, 93f);
        Assert.Equal(radius, Vector3.Distance(orbit.transform.position, orbit.rotationCenter.position), 3);
        // The orbiting object must keep its distance to the centre while having moved away from
        // (0, 3, -6).
        Assert.NotEqual(new Vector3(0f, 3f, -6f), orbit.transform.position);

        Type("wait 1.6");
        Assert.False(sparks.isPlaying);
        Assert.False(sparks.GetComponent<CFX_Demo_Translate>().enabled);
        // The == comparison is used rather than a plain null check because a destroyed object must
        // compare equal to null. This shows the confetti removed itself.
        Assert.True(confetti == null);
        Type("wait 1.5");
        // The sparks stop and disable their mover first; the object itself is deactivated only
        // after a further 1.5 s.
        Assert.False(sparks.gameObject.activeSelf);
    }

    [Fact]
    public void Job14_AnimationEventsPlaySoundsAndStateBehavioursReport()
    {
        var dog = StartGame();
        var behaviour = dog.animator.GetBehaviours<AnimationEventBehaviour>().Single();
        int entered = 0, exited = 0;
        behaviour.onEntered += _ => entered++;
        behaviour.onExited += _ => exited++;
        // Discards everything printed so far, so the later Contains checks see only sounds caused
        // by the animator changes.
        Output();

        dog.animator.SetBool("Playing", true);
        Type("wait 1");
        Assert.Contains("sound: paw-left", Output());
        dog.animator.SetBool("Playing", false);
        dog.animator.SetBool("Sleeping", true);
        Type("wait 1.1");
        Assert.Contains("sound: snore", Output());
        dog.animator.SetBool("Sleeping", false);

        dog.animator.SetBool("Eating", true);
        Type("wait 0.1");
        dog.animator.SetBool("Eating", false);
        Type("wait 0.1");
        // Setting "Eating" on and then off must trigger exactly one enter and one exit of the
        // behaviour.
        Assert.Equal((1, 1), (entered, exited));
    }
}
