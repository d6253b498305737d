/*
 * Drives the game's rules through its loaded scenes and checks the results: stat arithmetic, score
 * and clock, item selection and use, pools and spawners, camera snapping and zoom, touch and pause
 * input, navmesh jumps, HUD text, menu switches and random spawn points. Each test class derives
 * from GameTest and steers play through its helpers: Load or StartGame to set up, Type for
 * scripted clicks, waits and buttons, and Engine for frame stepping. Private fields are read
 * through Get, and inspector fields are set through Scenes.Set. Each check looks at what the game
 * exposes afterwards, such as the dog's current state, a field value or the logged output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

// The rules the jobs rest on, each driven through the example's scenes where the game joins them.

public class PlayerStatsTests : GameTest
{
    /// <summary>
    /// Reads the live stat object from the singleton, so a write through it changes the value that
    /// UpdateStat works on.
    /// </summary>
    static PlayerStatSO Stat(PlayerStatType type) => PlayerStats.Instance.Get(type);

    // Energy's modifier comes from hunger: 3 at 0 %, falling to 1 at 30 %. Its base rate is set to
    // 1 so the formula reads plainly: change * base, + base * modifier on a gain above 2,
    // * modifier on a loss, clamped.
    [Theory]
    [InlineData(20f, 1f, 51f)]     // gain, modifier 1.67: no bonus
    [InlineData(0f, 0.1f, 53.1f)]  // gain, modifier 3: bonus of 3
    [InlineData(0f, -1f, 47f)]     // loss times 3
    [InlineData(50f, 80f, 100f)]   // clamped at the top
    [InlineData(50f, -80f, 0f)]    // clamped at the bottom
    [InlineData(50f, -50f, 0f)]    // a change that lands on exactly 0
    public void UpdateStatAppliesBonusMultiplierAndClamp(float hunger, float change, float energy)
    {
        // Hunger at 20 gives a modifier of 3 - 2 * 20 / 30, about 1.67, so a +1 gain gets no bonus
        // and energy goes 50 to 51. Hunger at 0 gives modifier 3, so +0.1 earns +3 and ends at
        // 53.1, while -1 becomes -3 and ends at 47.
        Load("GameScene");
        Stat(PlayerStatType.HUNGER).value = hunger;
        Stat(PlayerStatType.ENERGY).value = 50f;
        Stat(PlayerStatType.ENERGY).changePerSecondBase = 1f;
        PlayerStats.Instance.UpdateStat(PlayerStatType.ENERGY, change);
        Assert.Equal(energy, Stat(PlayerStatType.ENERGY).value, 3);
    }

    [Fact]
    public void UpdateStatAbsoluteAppliesTheChangeFlat()
    {
        // 50 - 10 gives 40, then 40 + 80 gives 120 clamped to 100, then 100 - 100 lands exactly on
        // the lower bound.
        Load("GameScene");
        Stat(PlayerStatType.HUNGER).value = 0f; // modifier 3, base rate -2: both must be ignored
        Stat(PlayerStatType.ENERGY).value = 50f;
        PlayerStats.Instance.UpdateStatAbsolute(PlayerStatType.ENERGY, -10f);
        Assert.Equal(40f, Stat(PlayerStatType.ENERGY).value, 3);
        PlayerStats.Instance.UpdateStatAbsolute(PlayerStatType.ENERGY, 80f);
        Assert.Equal(100f, Stat(PlayerStatType.ENERGY).value, 3);
        PlayerStats.Instance.UpdateStatAbsolute(PlayerStatType.ENERGY, -100f);
        Assert.Equal(0f, Stat(PlayerStatType.ENERGY).value, 3);
    }
}

public class GameProgressTests : GameTest
{
    static GameProgressManager Progress => GameProgressManager.Instance;
    /// <summary>
    /// _score is private, so it is read back through reflection.
    /// </summary>
    static float Score => Get<float>(Progress, "_score");
    static string Clock => GameAssetHelper.Instance.HUDTimeField.text;

    [Fact]
    public void OnlyTheFirstInitResetsScoreAndTime()
    {
        // Loads the scene without StartGame, so the score added before the click is wiped by the
        // first Init, which runs during the click and wait. Only then can the second Init be shown
        // to keep the score of 10 and the 00:02 clock.
        Load("GameScene");
        Progress.AddScore(5);
        Type("click 500 500", "wait 2");
        Assert.Equal(0f, Score);
        Progress.AddScore(10);
        Progress.Init();
        Engine.Frame();
        Assert.Equal(10f, Score);
        Assert.Equal("00:02", Clock);
    }

    [Fact]
    public void TheScoreNeverGoesBelowZero()
    {
        // 5 - 8 would be -3 but floors at 0, and the next +3 gives 3, so no deficit is carried
        // over.
        StartGame();
        Progress.AddScore(5);
        Assert.Equal(0f, Progress.AddScore(-8));
        Assert.Equal(3f, Progress.AddScore(3));
    }

    [Fact]
    public void TheClockShowsMinutesAndSeconds()
    {
        // 125.5 s is 2 min 5.5 s, and the clock shows 02:05, so the half second is dropped and
        // both fields are padded to two digits.
        StartGame();
        Engine.Run(125.5f, 0.5f);
        Assert.Equal("02:05", Clock);
    }

    [Theory]
    [InlineData(PlayerStatType.ENERGY, -70f, true)]  // clamped to 0
    [InlineData(PlayerStatType.ENERGY, -59f, false)] // 1 left
    [InlineData(PlayerStatType.HUNGER, -90f, false)] // hunger at 0
    public void OnlyEnergyAtZeroEndsTheGame(PlayerStatType type, float change, bool ends)
    {
        // Both stats start at known values so each change lands at an exact result: 60 - 70 clamps
        // to 0, 60 - 59 leaves 1, and hunger 80 - 90 clamps to 0 without ending the game.
        StartGame();
        PlayerStats.Instance.Get(PlayerStatType.ENERGY).value = 60f;
        PlayerStats.Instance.Get(PlayerStatType.HUNGER).value = 80f;
        PlayerStats.Instance.UpdateStatAbsolute(type, change);
        Assert.Equal(ends, DogState is GameOverState);
    }
}

public class InteractableTests : GameTest
{
    /// <summary>
    /// Steps up to seconds * 60 frames, which is 600 by default, and stops early once done is true.
    /// It does not fail on timeout, so each caller asserts afterwards.
    /// </summary>
    static void Until(Func<bool> done, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Frame();
    }

    [Fact]
    public void ANonInteractableItemCannotBeSelected()
    {
        // A click on the item both selects and highlights it. After IsInteractable is cleared,
        // neither a click nor a direct IsSelected write brings either flag back.
        StartGame();
        var bed = Item("Koerbchen");
        Type("click " + Pixel(bed.transform.position));
        Assert.True(bed.IsSelected && bed.IsHighlighted);
        bed.IsInteractable = false;
        Assert.False(bed.IsSelected || bed.IsHighlighted);
        Type("click " + Pixel(bed.transform.position));
        bed.IsSelected = true;
        Assert.False(bed.IsSelected || bed.IsHighlighted);
    }

    [Theory]
    [InlineData("Stern", true)] // marked always selected by its spawner
    [InlineData("Ball", false)]
    public void OnlyAnAlwaysSelectedItemStaysHighlightedWhenDeselected(string name, bool highlighted)
    {
        // The dog is clicked to deselect the item, because that click hits neither an item nor a
        // waypoint.
        StartGame();
        var item = Item(name);
        Type("click " + Pixel(item.transform.position));
        Assert.True(item.IsSelected && item.IsHighlighted);
        Type("click 500 500"); // the dog itself: no item, no waypoint
        Assert.False(item.IsSelected);
        Assert.Equal(highlighted, item.IsHighlighted);
    }

    [Theory]
    [InlineData("Knochen", false)]
    [InlineData("Koerbchen", true)]
    public void UsingAnItemRetiresItOnlyWhenOneTime(string name, bool repeatable)
    {
        // Clicking the item sends the dog to use it, and the wait ends once the eat or sleep state
        // begins. By then the item must be deselected, and only the repeatable one stays
        // interactable.
        StartGame();
        var item = Item(name);
        Type("click " + Pixel(item.transform.position));
        Until(() => DogState is EatState || DogState is SleepState);
        Assert.False(item.IsSelected);
        Assert.Equal(repeatable, item.IsInteractable);
        // A one-time item goes inactive within 3 s and is back in its parent pool's
        // AvailableObjectsPool list. The repeatable one stays active.
        Until(() => !item.gameObject.activeSelf, 3f);
        Assert.Equal(repeatable, item.gameObject.activeSelf);
        var model = item.GetComponent<PoolableObject>();
        if (!repeatable) Assert.Contains(model, Get<List<PoolableObject>>(model.Parent, "AvailableObjectsPool"));
    }

    [Theory]
    [InlineData("Knochen")]
    [InlineData("Ball")]
    public void AnItemWithoutDefinitionIsStillUsedUp(string name)
    {
        // With InteractableItem cleared, using the item must still deactivate it, clear
        // ActiveInteractable and log no exception.
        StartGame();
        var item = Item(name);
        item.InteractableItem = null;
        Type("click " + Pixel(item.transform.position));
        Until(() => !item.gameObject.activeSelf);
        Assert.False(item.gameObject.activeSelf);
        Assert.Null(GameProgressManager.Instance.ActiveInteractable);
        Assert.DoesNotContain("Exception", Output());
    }

    [Fact]
    public void TheDespawnCountdownPausesWhileSelected()
    {
        // Selecting the item freezes _despawnCountdown over a full second. After deselection, one
        // second takes 1 off it, checked to two decimals.
        StartGame();
        var star = Item("Stern");
        float Left() => Get<float>(star, "_despawnCountdown");
        star.SetSelected(true);
        float start = Left();
        Type("wait 1");
        Assert.Equal(start, Left());
        star.SetSelected(false);
        Type("wait 1");
        Assert.Equal(start - 1f, Left(), 2);
    }
}

public class PoolTests : GameTest
{
    /// <summary>
    /// Builds a prefab that carries only a PoolableObject, wrapped in an InteractableSO under the
    /// given name, so pools can be built without a scene.
    /// </summary>
    static InteractableSO Definition(string name)
    {
        var model = new GameObject(name);
        model.AddComponent<PoolableObject>();
        var item = ScriptableObject.CreateInstance<InteractableSO>();
        item.name = name;
        item.model = Engine.MakePrefab(model).GetComponent<PoolableObject>();
        return item;
    }

    [Fact]
    public void APoolHandsOutItsFixedNumberThenNullAndTakesReturnsInOrder()
    {
        // Both objects come out of a pool of 2, and the third request gets null. The active count
        // follows the objects' active flags, so deactivating them returns both. Since second was
        // deactivated first, it is handed out next and reactivated.
        var pool = InteractablePool.CreateInstance(Definition("Knochen"), 2);
        Assert.Equal(0, pool.getActiveItemCount());
        var first = pool.GetObject();
        var second = pool.GetObject();
        Assert.Null(pool.GetObject());
        Assert.False(pool.hasFreeItem());
        Assert.Equal(2, pool.getActiveItemCount());
        second.gameObject.SetActive(false);
        first.gameObject.SetActive(false);
        Assert.Equal(0, pool.getActiveItemCount());
        Assert.Same(second, pool.GetObject());
        Assert.True(second.gameObject.activeSelf);
    }

    [Fact]
    public void AParticlePoolHandsOutItsSystemsInTurn()
    {
        var effect = new GameObject("Funken");
        effect.AddComponent<ParticleSystem>();
        // Three systems are built as children of one parent and handed out in child order. The
        // fourth call wraps back to the first, and a pool made from a null prefab returns null.
        var pool = new ParticlePool(Engine.MakePrefab(effect).GetComponent<ParticleSystem>(), 3);
        var handed = Enumerable.Range(0, 4).Select(_ => pool.getParticle()).ToArray();
        var made = handed[0].transform.parent;
        Assert.Equal(Enumerable.Range(0, 3).Select(i => made.GetChild(i).GetComponent<ParticleSystem>()), handed.Take(3));
        Assert.Same(handed[0], handed[3]);
        Assert.Null(new ParticlePool(null).getParticle());
    }

    [Fact]
    public void ASpawnerStopsAtItsSceneCap()
    {
        Load("GameScene");
        // The holder stays inactive while fields are set, because Unity does not run Awake on an
        // inactive object's components. The spawner therefore starts with these values once the
        // holder is activated.
        var holder = new GameObject("Extra-Spawner");
        holder.SetActive(false);
        var spawner = holder.AddComponent<PointPickupItemSpawner>();
        Scenes.Set(spawner, "itemDefinitions", new[] { Definition("A"), Definition("B") });
        Scenes.Set(spawner, "minimimSpawnTime", 0.1f);
        Scenes.Set(spawner, "maximumSpawnTime", 0.2f);
        // Two types at 2 each would allow 4 items, but the scene cap of 3 stops it first. With 0.1
        // to 0.2 s between spawns, 4 s is enough to reach the cap.
        Scenes.Set(spawner, "maxItemsPerType", 2);
        Scenes.Set(spawner, "maxItemsInScene", 3);
        holder.SetActive(true);
        Type("wait 4");
        Assert.Equal(3, spawner.getActiveItemCount());
        Assert.Equal(3, FindAll<InteractablePickupAction>().Count(i => i.InteractableItem.name is "A" or "B"));
    }
}

public class CameraTests : GameTest
{
    static CameraController Controller => Find<CameraController>();

    [Theory]
    [InlineData(112.5f, 90f)]  // 2.5 steps round to even
    [InlineData(157.5f, 180f)] // 3.5 steps round to even
    [InlineData(50f, 45f)]     // back to the step it is already aimed at
    public void ReleasingTheRightButtonSnapsTo45Degrees(float yaw, float snapped)
    {
        // Only the yaw varies, and the 3 s run lets the rotation settle before the angle is read.
        Load("GameScene");
        Controller.transform.eulerAngles = new Vector3(60f, yaw, 0f);
        InputHost.Press("<Mouse>/rightButton");
        Engine.Frame();
        InputHost.Release("<Mouse>/rightButton");
        Engine.Run(3f);
        Assert.Equal(snapped, Controller.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void ANegativeTargetWrapsInto360()
    {
        // 20 - 45 is -25, which snaps to step -1 or -45, and adding 360 stores 315.
        Load("GameScene");
        Controller.transform.eulerAngles = new Vector3(60f, 20f, 0f);
        Controller.RotateRight(); // 20 - 45 snaps to -45
        Assert.Equal(315f, Get<float>(Controller, "cameraTargetAngle"));
    }

    [Theory]
    [InlineData("scroll 1 1", 5f)]
    [InlineData("scroll -1 1", 1f)]
    public void TheWheelZoomStaysBetweenOneAndFive(string command, float size)
    {
        // One wheel step in either direction ends at the matching bound of the orthographic size,
        // so the zoom is clamped to 1..5.
        Load("GameScene");
        Type(command);
        Assert.Equal(size, Controller.GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize);
    }
}

public class InputRuleTests : GameTest
{
    /// <summary>
    /// Holds a touch at the screen point and runs the optional commands while it is held. It then
    /// releases and adds one more frame so the release is processed.
    /// </summary>
    static void Touch(float seconds, string during = null)
    {
        InputHost.SetValue("<Touchscreen>/primaryTouch/position", new Vector2(500f, 500f));
        InputHost.Press("<Touchscreen>/primaryTouch/press");
        if (during != null) Type(during);
        Engine.Frame(seconds);
        InputHost.Release("<Touchscreen>/primaryTouch/press");
        Engine.Frame();
    }

    [Theory]
    [InlineData(0.3f, true)]
    [InlineData(0.32f, false)]
    public void ATouchOfAtMostPointThreeSecondsIsATap(float seconds, bool tap)
    {
        // The dog starts in IdleSitState, so a tap shows up as a change to IdleState. 0.3 s still
        // counts as a tap and 0.32 s does not.
        Load("GameScene");
        Touch(seconds);
        Assert.Equal(tap, DogState is IdleState);
    }

    [Fact]
    public void ATouchEndedDuringThePauseIsNoTap()
    {
        // Escape pauses the game while the touch is held, so the release lands in the pause and
        // the dog stays sitting.
        Load("GameScene");
        Type("wait 1");
        Touch(0.05f, "key escape");
        Assert.IsType<IdleSitState>(DogState);
    }

    [Theory]
    [InlineData("tap 500 500")]
    [InlineData("click 500 500")]
    public void InputIsMutedWhilePaused(string command)
    {
        Load("GameScene");
        // While paused the input leaves the dog sitting, and after unpausing and a second's wait
        // the same input wakes it.
        Type("wait 1", "key escape", command);
        Assert.IsType<IdleSitState>(DogState);
        Type("key escape", "wait 1", command);
        Assert.IsType<IdleState>(DogState);
    }

    [Theory]
    [InlineData("Pause", true, false)] // BlockingUI under the pointer swallows the click
    [InlineData("Resume", true, true)] // other UI does not
    [InlineData("Pause", false, true)] // nor a BlockingUI selection with the pointer elsewhere
    public void OnlyBlockingUiUnderThePointerSwallowsAClick(string selected, bool overUi, bool wakes)
    {
        // Both the pointer flag and the selected button are set before the click. Only Pause
        // selected together with the pointer over UI keeps the dog from waking.
        Load("GameScene");
        EventSystem.current.pointerOverUI = overUi;
        EventSystem.current.SetSelectedGameObject(FindAll<Button>().First(b => b.gameObject.name == selected).gameObject);
        Type("click 500 500");
        Assert.Equal(wakes, DogState is IdleState);
    }
}

public class JumpTests : GameTest
{
    /// <summary>
    /// Both curve keys are 0, so the curve adds no height of its own and the dog's y comes only
    /// from the link.
    /// </summary>
    static JumpSO Definition(JumpType type, float min, float max)
    {
        var jump = ScriptableObject.CreateInstance<JumpSO>();
        jump.jumpType = type;
        jump.heightMin = min;
        jump.heightMax = max;
        jump.jumpDuration = 0.75f;
        jump.jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
        return jump;
    }

    // The link climbs exactly 1 m; the definitions are [jump, drop].
    [Theory]
    [InlineData(0f, 1f, -9f, -8f, "Jump")] // heightMax included
    [InlineData(1f, 2f, -9f, -8f, null)]   // heightMin excluded: crossed with no animation
    [InlineData(0f, 2f, 0f, 2f, "Drop")]   // both match: the last wins
    public void TheLinkHeightPicksTheLastMatchingDefinition(float jumpMin, float jumpMax, float dropMin, float dropMax, string animation)
    {
        // Jump ranges [0,1] and [1,2] show that a 1 m climb matches the upper bound but not the
        // lower one. The drop range -9..-8 never matches a climb, and in the last case both ranges
        // cover 1, so the later drop entry is used.
        StartGame();
        Dog.jumpDefinitions = new[] { Definition(JumpType.JUMP, jumpMin, jumpMax), Definition(JumpType.DROP, dropMin, dropMax) };
        Type("click " + Pixel(new Vector3(5f, 1f, 7.5f)));
        var seen = new HashSet<string>();
        // Records every animator state over 600 frames, so a brief Jump or Drop is not missed. The
        // dog must still end on the upper level near z 7.5.
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame();
            seen.Add(Dog.animator.stateName);
        }
        Assert.Equal(animation == "Jump", seen.Contains("Jump"));
        Assert.Equal(animation == "Drop", seen.Contains("Drop"));
        Assert.Equal(1f, Dog.transform.position.y, 2);
        Assert.InRange(Dog.transform.position.z, 7f, 8f);
    }

    [Fact]
    public void TheJumpKeepsTheAgentsBaseOffset()
    {
        // With a base offset of 0.5, the lowest point while jumping must stay at 0.5. The dog must
        // also end at 1.5, which is the 1 m link plus the offset.
        StartGame();
        Dog.agent.baseOffset = 0.5f;
        Type("click " + Pixel(new Vector3(5f, 1f, 7.5f)));
        float lowest = float.MaxValue;
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame();
            if (DogState is JumpingState) lowest = Mathf.Min(lowest, Dog.transform.position.y);
        }
        Assert.Equal(0.5f, lowest, 2);
        Assert.Equal(1.5f, Dog.transform.position.y, 2);
    }
}

public class HudMenuAudioTests : GameTest
{
    [Theory]
    [InlineData(true, true, "Sylar ist unterwegs zu Koerbchen")]
    [InlineData(true, false, "Sylar ist unterwegs zu Koerbchen")]
    [InlineData(false, true, "Sylar ist unterwegs")]
    [InlineData(false, false, "")]
    public void TheSelectedItemComesBeforeAPendingWaypoint(bool item, bool waypoint, string text)
    {
        // The waypoint event is sent before the item event, so the item text wins whatever the
        // order of arrival. With neither item nor waypoint, the activity text is empty.
        Load("GameScene");
        if (waypoint) EventManager.Broadcast(new WayPointAddedEvent());
        EventManager.Broadcast(new InteractableSelectedEvent { interactable = item ? Item("Koerbchen") : null });
        Assert.Equal(text, Activity);
    }

    [Fact]
    public void RepeatedPauseRequestsAreIgnored()
    {
        // The listener is added after the first second, so it sees only the presses below. A
        // Resume while running and every repeated Pause or Resume send nothing, which leaves
        // exactly one true and one false.
        Load("GameScene");
        Type("wait 1");
        var seen = new List<bool>();
        EventManager.AddListener<GamePausedEvent>(e => seen.Add(e.IsPaused));
        Type("button Resume", "button Pause", "button Pause", "wait 2", "button Pause");
        Assert.Equal(new[] { true }, seen);
        Type("button Resume", "wait 2", "button Resume", "wait 2");
        Assert.Equal(new[] { true, false }, seen);
    }

    [Fact]
    public void TheMusicSwitchWritesItsPreferenceOnlyOnAChange()
    {
        // Loading the menu writes no playMusic preference, since the -1 default comes back, and
        // logs the menu music once. The first press of the switch that shows on then writes 0.
        Load("MainMenu");
        Assert.Equal(-1, PlayerPrefs.GetInt("playMusic", -1));
        Assert.Single(Regex.Matches(Output(), "sound: menu-music"));
        Type("button MusicOn");
        Assert.Equal(0, PlayerPrefs.GetInt("playMusic", -1));
    }

    [Fact]
    public void NoClipPlaysWhileSoundsAreOff()
    {
        Load("MainMenu");
        Type("button SoundOn"); // the switch, showing on, turns sounds off
        // Reads off the log so far, so the check below covers only the MusicOn press.
        Output();
        Type("button MusicOn");
        Assert.DoesNotContain("sound: tap", Output());
        // Pressing the switches showing off turns sounds back on, and the next press plays the tap
        // clip.
        Type("button SoundOff", "button MusicOff");
        Assert.Contains("sound: tap", Output());
    }

    [Fact]
    public void RandomPointsAvoidTheNoSpawnArea()
    {
        Load("GameScene");
        // Samples 300 points and requires that none falls inside the renderer bounds of the
        // no-spawn object.
        var pond = Find<NoNavMeshSpawner>().GetComponent<MeshRenderer>().bounds;
        var points = Enumerable.Range(0, 300).Select(_ => NavMeshUtils.Instance.GetRandomPointOnNavMesh()).ToList();
        Assert.DoesNotContain(points, p => pond.Contains(p));
    }

    [Fact]
    public void ARandomPointIsZeroWhenEveryTryIsBlocked()
    {
        // Builds a scene whose whole navmesh area, -2..2 on both axes, lies under a pond scaled 10
        // by 10. Every try is therefore blocked, the method returns Vector3.zero, and it logs that
        // no point was found in less than 10 tries.
        Engine.RegisterScene("Teich", () =>
        {
            NavMesh.AddArea(-2f, -2f, 2f, 2f, 0f);
            var pond = new GameObject("Teich");
            pond.transform.localScale = new Vector3(10f, 1f, 10f);
            pond.AddComponent<MeshRenderer>();
            pond.AddComponent<NoNavMeshSpawner>();
            new GameObject("NavMesh").AddComponent<NavMeshUtils>();
        });
        Load("Teich");
        Assert.Equal(Vector3.zero, NavMeshUtils.Instance.GetRandomPointOnNavMesh());
        Assert.Contains("in less than 10 tries", Output());
    }
}
