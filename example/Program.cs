using System;
using System.Globalization;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the game: registers the scenes, loads MainMenu, turns typed commands into
/// device input and frames, and prints what the player would see. Ends at end of input or when the
/// game quits.
/// </summary>
public static class Program
{
    const float Frame = 1f / 60f;

    public static void Main()
    {
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        Console.WriteLine("Commands: wait S | click X Y [ui] | tap X Y | rightdrag DX S | scroll DY S | key escape|enter | button NAME | focus off|on | suspend | look");
        SceneManager.LoadScene("MainMenu");
        Engine.Frame(Frame);
        Status();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (!Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))) Console.WriteLine("unknown command: " + line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR: " + e.Message);
            }
        }
        if (Engine.QuitRequested) Console.WriteLine("The game has quit.");
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command; false when it is not known.</summary>
    public static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "wait": Engine.Run(F(words[1])); break;
            case "click":
                InputHost.SetValue("<Mouse>/position", new Vector2(F(words[1]), F(words[2])));
                var eventSystem = EventSystem.current;
                bool overUi = words.Length > 3 && words[3] == "ui" && eventSystem != null;
                if (overUi)
                {
                    eventSystem.pointerOverUI = true;
                    eventSystem.SetSelectedGameObject(Engine.Live<Component>().Select(c => c.gameObject).FirstOrDefault(g => g.CompareTag("BlockingUI")));
                }
                InputHost.Press("<Mouse>/leftButton");
                Engine.Frame(Frame);
                InputHost.Release("<Mouse>/leftButton");
                if (overUi)
                {
                    eventSystem.pointerOverUI = false;
                    eventSystem.SetSelectedGameObject(null);
                }
                Engine.Frame(Frame);
                break;
            case "tap":
                InputHost.SetValue("<Touchscreen>/primaryTouch/position", new Vector2(F(words[1]), F(words[2])));
                InputHost.Press("<Touchscreen>/primaryTouch/press");
                Engine.Run(0.1f);
                InputHost.Release("<Touchscreen>/primaryTouch/press");
                Engine.Frame(Frame);
                break;
            case "rightdrag":
                InputHost.Press("<Mouse>/rightButton");
                InputHost.SetValue("<Mouse>/delta", new Vector2(F(words[1]), 0f));
                Engine.Run(F(words[2]));
                InputHost.SetValue("<Mouse>/delta", Vector2.zero);
                InputHost.Release("<Mouse>/rightButton");
                Engine.Frame(Frame);
                break;
            case "scroll":
                InputHost.SetValue("<Mouse>/scroll", new Vector2(0f, F(words[1])));
                Engine.Run(F(words[2]));
                InputHost.SetValue("<Mouse>/scroll", Vector2.zero);
                Engine.Frame(Frame);
                break;
            case "key":
                string key = words[1] == "escape" ? "<Keyboard>/escape" : "<Keyboard>/enter";
                InputHost.Press(key);
                Engine.Frame(Frame);
                InputHost.Release(key);
                Engine.Frame(Frame);
                break;
            case "button":
                var button = Engine.Live<Button>().FirstOrDefault(b => b.gameObject.name == words[1] && b.enabled);
                if (button == null)
                {
                    Console.WriteLine("no button " + words[1] + " here");
                    return true;
                }
                button.onClick.Invoke();
                Engine.Frame(Frame);
                break;
            case "focus": Engine.SendFocus(words[1] == "on"); Engine.Frame(Frame); break;
            case "suspend": Engine.SendPause(true); Engine.Frame(Frame); break;
            case "look": Look(); return true;
            default: return false;
        }
        Status();
        return true;
    }

    static string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z);

    static string Screen(Vector3 world)
    {
        var camera = Camera.main;
        if (camera == null) return "";
        var p = camera.WorldToScreenPoint(world);
        return string.Format(CultureInfo.InvariantCulture, " screen ({0:0}, {1:0})", p.x, p.y);
    }

    static string N(float value) => value.ToString("0.0", CultureInfo.InvariantCulture);

    static string Text(TMP_Text field) => field == null ? "" : "\"" + field.text + "\"";

    /// <summary>One line after each command: the scene and, in the game, the dog and the HUD.</summary>
    static void Status()
    {
        string scene = SceneManager.GetActiveScene().name;
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        if (player == null || player.PlayerStateMachine == null)
        {
            Console.WriteLine("[" + scene + "]");
            return;
        }
        var assets = UnityEngine.Object.FindObjectOfType<GameAssetHelper>();
        var activity = Scenes.Get<TMP_Text>(UnityEngine.Object.FindObjectOfType<HUDActivityManager>(), "_currentActivityField");
        Console.WriteLine("[" + scene + "] " + player.PlayerStateMachine.CurrentState.GetType().Name + " at " + V(player.transform.position)
            + " | " + Text(activity) + " | score " + assets.HUDScoreField.text + " | time " + assets.HUDTimeField.text
            + (Time.timeScale == 0f ? " | paused" : ""));
    }

    /// <summary>The whole screen.</summary>
    static void Look()
    {
        string scene = SceneManager.GetActiveScene().name;
        Console.WriteLine("scene " + scene + ", time scale " + N(Time.timeScale));
        foreach (var toggle in Engine.Live<MusicToggleButton>())
            Console.WriteLine("switch " + toggle.playerPrefName + ": " + (toggle.onButton.activeSelf ? "on" : "off"));
        foreach (var button in Engine.Live<Button>())
            Console.WriteLine("button " + button.gameObject.name);
        foreach (var particles in Engine.Live<ParticleSystem>().Where(p => p.IsAlive()))
            Console.WriteLine("effect " + particles.gameObject.name + " at " + V(particles.transform.position) + ": playing " + particles.isPlaying
                + (particles.GetComponent<CFX_Demo_Translate>() != null ? ", translate enabled " + particles.GetComponent<CFX_Demo_Translate>().enabled : ""));
        foreach (var rotating in Engine.Live<CFX_AutoRotate>())
            Console.WriteLine("rotating " + rotating.gameObject.name + ": yaw " + N(rotating.transform.eulerAngles.y));
        foreach (var orbit in Engine.Live<CFX_Demo_RotateCamera>())
            Console.WriteLine("demo camera " + orbit.gameObject.name + " at " + V(orbit.transform.position));
        var score = UnityEngine.Object.FindObjectOfType<GameScoreManager>();
        if (score != null)
            Console.WriteLine("score screen: points " + Text(Scenes.Get<TMP_Text>(score, "lastGameScoreField")) + ", time " + Text(Scenes.Get<TMP_Text>(score, "lastGameTimeField"))
                + ", total " + Text(Scenes.Get<TMP_Text>(score, "totalScoreField")));
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        if (player == null || player.PlayerStateMachine == null) return;

        var assets = UnityEngine.Object.FindObjectOfType<GameAssetHelper>();
        var hud = UnityEngine.Object.FindObjectOfType<HUDManager>();
        var activity = Scenes.Get<TMP_Text>(UnityEngine.Object.FindObjectOfType<HUDActivityManager>(), "_currentActivityField");
        Console.WriteLine("HUD: activity " + Text(activity) + ", score " + Text(assets.HUDScoreField) + " (shown " + assets.HUDPointsContainer.activeSelf
            + "), time " + Text(assets.HUDTimeField) + ", overlay " + Text(Scenes.Get<TMP_Text>(hud, "messageOverlay")));
        foreach (var name in new[] { "playerStatsPanel", "activityWindow", "onScreenControls" })
        {
            var panel = Scenes.Get<RectTransform>(hud, name);
            Console.WriteLine("panel " + panel.gameObject.name + ": offset (" + N(panel.anchoredPosition.x) + ", " + N(panel.anchoredPosition.y) + "), scale " + N(panel.localScale.x));
        }
        foreach (var bar in Engine.Live<ProgressBar>())
        {
            var fill = Scenes.Get<Image>(bar, "fill");
            Console.WriteLine("bar " + bar.gameObject.name + ": " + N(Scenes.Get<Slider>(bar, "slider").value) + ", colour " + fill.color
                + ", blinking " + Scenes.Get<bool>(bar, "_isBlinking") + ", alpha " + N(fill.GetComponent<CanvasGroup>().alpha));
        }
        var animator = player.animator;
        Console.WriteLine("dog: " + player.PlayerStateMachine.CurrentState.GetType().Name + " at " + V(player.transform.position) + Screen(player.transform.position)
            + ", destination " + V(player.agent.destination) + ", marker " + (player.agentTarget.activeSelf ? V(player.agentTarget.transform.position) : "hidden"));
        Console.WriteLine("animation: state " + animator.stateName + ", Forward " + animator.GetFloat("Forward").ToString("0.00", CultureInfo.InvariantCulture)
            + ", Turn " + animator.GetFloat("Turn").ToString("0.00", CultureInfo.InvariantCulture));
        var topDown = player.topDownCamera;
        Console.WriteLine("camera: yaw " + N(topDown.transform.eulerAngles.y) + ", zoom " + topDown.m_Lens.OrthographicSize.ToString("0.00", CultureInfo.InvariantCulture)
            + ", live " + (player.focusCamera.Priority > topDown.Priority ? player.focusCamera.gameObject.name : topDown.gameObject.name));
        foreach (var item in Engine.Live<InteractableBaseAction>())
            Console.WriteLine("item " + (item.InteractableItem != null ? item.InteractableItem.name : item.gameObject.name) + " at " + V(item.transform.position)
                + Screen(item.transform.position) + ", selected " + item.IsSelected + ", highlighted " + item.IsHighlighted
                + (item.OutlineWidth > 0 ? " (outline " + N(item.OutlineWidth) + ")" : "")
                + (item.GetComponent<Consumer>() != null ? ", parts left " + Enumerable.Range(0, item.transform.childCount).Count(i => item.transform.GetChild(i).gameObject.activeSelf) : ""));
        foreach (var popup in Engine.Live<PointsPopup>())
            Console.WriteLine("popup " + Text(popup.GetComponent<TextMeshPro>()) + " at " + V(popup.transform.position) + ", colour " + popup.GetComponent<TextMeshPro>().color);
        Console.WriteLine("places: teleporter " + V(Scenes.TeleporterPosition) + Screen(Scenes.TeleporterPosition) + " to \"Gartenhaus\" " + V(Scenes.TeleporterTargetPosition)
            + "; platform x 2..8, z 6..9 at height 1" + Screen(new Vector3(5f, 1f, 7.5f)) + "; jump link " + V(new Vector3(5f, 0f, 4.5f)) + " - " + V(new Vector3(5f, 1f, 6.5f))
            + "; no-spawn pond " + V(Scenes.PondPosition) + " 4x4");
        foreach (var stone in Engine.Live<MeshRenderer>().Where(r => r.gameObject.name.StartsWith("Stein")))
            Console.WriteLine("test object " + stone.gameObject.name + " at " + V(stone.transform.position));
    }
}
