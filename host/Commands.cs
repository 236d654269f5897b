/*
 * Parses one typed command, acts it out on the game through buttons, pointer handlers, key state
 * or app-lifecycle messages, then advances the engine one 1/30 s frame and returns a text snapshot
 * of the screen. Run chooses its case from the first word joined with the word count, so a known
 * command with the wrong number of words gets the unknown-command answer. Screen lists active
 * panels, enabled texts, enabled buttons, the clock, and the player and living zombies, whose
 * health it reads from private fields by reflection.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The typed commands of SCENE.md: each runs, then one frame of 1/30 s, and the screen is returned.
public static class Commands
{
    const float Frame = 1f / 30;
    static readonly string[] Panels = { "StartPanel", "TutorialPanel", "GamePanel", "PausePanel", "RevivePopup", "RatingPopup",
        "LosePanel", "DoublePopup", "SaleOffPopup", "ShopPanel", "RankPanel" };

    public static string Run(string line)
    {
        var w = (line ?? "").Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        float f = 0;
        // number is true only when there are at least two words and the last parses as an
        // invariant-culture float, so "wait 1.5" gives f = 1.5 while "wait 1,5" matches no case
        // and falls to the default answer.
        bool number = w.Length > 1 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out f);
        switch (w.FirstOrDefault() + "/" + w.Length)
        {
            case "wait/2" when number:
                // Seconds become frames by rounding, so wait 0.5 runs 15 steps here plus the
                // shared step at the end; a quit request stops the loop early.
                for (int i = Mathf.RoundToInt(f * 30); i > 0 && !Engine.QuitRequested; i--) Engine.Step(Frame);
                break;
            case "press/2":
                // Only an enabled Button on an object active in the hierarchy counts; with
                // duplicate names the first in Engine.Objects order is pressed.
                var button = Active().Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled && b.name == w[1]);
                if (button == null) return "no active Button named " + w[1];
                button.onClick.Invoke();
                break;
            case "drag/3" when number:
                var target = Active().FirstOrDefault(o => o.name == w[1]);
                if (target == null) return "no active object named " + w[1];
                var handlers = target.GetComponents<MonoBehaviour>();
                var data = new PointerEventData(null) { position = Vector2.zero };
                foreach (var h in handlers.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
                // Five equal OnDrag moves, each followed by a frame: "drag Knob 100" reports x =
                // 20, 40, 60, 80 and 100 from a start at zero, and OnPointerUp gets the last
                // position.
                for (int step = 1; step <= 5; step++)
                {
                    data.position = new Vector2(f * step / 5, 0);
                    foreach (var h in handlers.OfType<IDragHandler>()) h.OnDrag(data);
                    Engine.Step(Frame);
                }
                foreach (var h in handlers.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
                break;
            case "key/2" when w[1] == "escape":
                Input.SetKeyDown(KeyCode.Escape);
                break;
            case "pause/1":
            case "resume/1":
                Engine.SendToAll("OnApplicationPause", w[0] == "pause");
                break;
            case "quit/1":
                Engine.SendToAll("OnApplicationQuit");
                // Returns before the shared frame step, so no screen follows quit.
                return "quit";
            default:
                return "unknown command: " + line;
        }
        Engine.Step(Frame);
        return Screen();
    }

    static IEnumerable<GameObject> Active() => Engine.Objects.Where(o => o.activeInHierarchy);

    public static string Screen()
    {
        var active = Active().ToList();
        var s = new StringBuilder("[" + string.Join(" ", active.Where(o => Panels.Contains(o.name)).Select(o => o.name)) + "]\n");
        foreach (var o in active)
            if (o.GetComponent<Text>() is Text t && t.enabled) s.Append(o.name + ": " + t.text + "\n");
        s.Append("buttons: " + string.Join(" ", active.Where(o => o.GetComponent<Button>() is Button b && b.enabled).Select(o => o.name)) + "\n");
        s.Append("world: t=" + F(Time.time));
        var player = Object.FindObjectOfType<Player>();
        if (player != null) s.Append(" player x=" + F(player.transform.position.x) + " hp=" + Get(player, "currentHealth"));
        // Dead zombies (isAlive false) are left out and the rest are listed left to right by x.
        foreach (var z in Object.FindObjectsOfType<Zombie>().Where(z => (bool)Get(z, "isAlive")).OrderBy(z => z.transform.position.x))
            s.Append(" | zombie x=" + F(z.transform.position.x) + " hp=" + Get(z, "currentHealth"));
        return s.ToString();
    }

    static string F(float v) => v.ToString("0.00", CultureInfo.InvariantCulture);

    static object Get(object o, string field) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
}
