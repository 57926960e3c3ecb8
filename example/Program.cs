// The host's part: builds the scene, then turns typed commands into the player's touches, key
// presses and the ball's collisions, steps the frames and prints what the screen shows beside what
// the stand-ins logged. `dotnet run --project example -- test` starts with GameScene.testLevel set.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host {
    /// <summary>
    /// One frame is 1/32 = 0.03125 seconds, and every accepted command steps at least one.
    /// </summary>
    public const float Frame = 1 / 32f;

    public static void Main(string[] args) {
        Console.WriteLine(Start(args.Contains("test")));
        string line;
        // The loop ends on the quit command or when ReadLine gives null at the end of input; with
        // redirected input each command is echoed so the transcript pairs it with its report.
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            if (Console.IsInputRedirected) {
                Console.WriteLine("> " + line);
            }
            Console.WriteLine(Run(line));
        }
    }

    // A fresh scene after its first frame; the seed keeps a session repeatable.
    public static string Start(bool test) {
        // Start resets the engine first, while Build alone builds over whatever the engine already
        // holds.
        Engine.Reset();
        return Build(test);
    }

    public static string Build(bool test) {
        // Seeded before building, so random draws during setup and later frames repeat each
        // session.
        UnityEngine.Random.InitState(1);
        Scene.Build(test);
        Engine.Step(Frame);
        return Report();
    }

    public static string Run(string line) {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameScene game = GameScene.Instance;
        try {
            // Do gives null for an accepted command and a message for a refused one; a blank line
            // gives an empty message, so nothing is printed and no frame is stepped.
            string refused = w.Length == 0 ? "" : Do(w, game);
            if (refused != null) {
                return refused;
            }
            // wait steps ceil(seconds / Frame) frames, so wait 0.1 gives ceil(3.2) = 4 and wait 1
            // gives 32, while wait 0 steps none; other commands step one, and the loop stops once
            // a frame sets Engine.quit.
            for (int i = w[0] == "wait" ? (int)Math.Ceiling(Number(w[1]) / Frame) : 1; i > 0 && !Engine.quit; i--) {
                Engine.Step(Frame);
            }
        } catch (FormatException) {
            return "not a number in: " + line;
        } catch (IndexOutOfRangeException) {
            return "missing argument in: " + line;
        }
        return Report();
    }

    // Gives the input to the game, or says why it cannot.
    static string Do(string[] w, GameScene game) {
        // Checked first so ball commands never touch game.ball while it is null.
        if (new[] { "drag", "hit", "warp", "out" }.Contains(w[0]) && game.ball == null) {
            return "no ball in play";
        }
        switch (w[0]) {
            case "wait":
                return null;
            case "drag":
                // The drag ends the given offset away from the ball, so drag 0 -100 pulls 100
                // units straight down.
                Vector2 from = game.ball.transform.position;
                EventSystem.current.currentInputModule.Drag(game.ball.gameObject, from, from + new Vector2(Number(w[1]), Number(w[2])));
                return null;
            case "hit":
            case "warp":
                int n = int.Parse(w[1]);
                // Block numbers count from 0 over currentLevel.blocks, as the report prints them.
                if (game.currentLevel == null || n < 0 || n >= game.currentLevel.blocks.Count) {
                    return "no block " + n;
                }
                Block block = game.currentLevel.blocks[n];
                Collider2D col = block.GetComponent<Collider2D>();
                // hit needs an enabled solid collider and warp an enabled trigger, so hitting a
                // warp block or warping through a plain one is refused.
                if (!col.enabled || col.isTrigger != (w[0] == "warp")) {
                    return string.Format("the ball cannot {0} block {1}", w[0], n);
                }
                // A trigger receives the ball's Collider2D; a solid block gets a Collision2D with
                // one contact at the block's position.
                block.gameObject.SendMessage(col.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", col.isTrigger
                    ? game.ball.GetComponent<Collider2D>()
                    : (object)new Collision2D { contacts = new[] { new ContactPoint2D { point = block.transform.position } } });
                return null;
            case "out":
                UnityEngine.Object.FindObjectOfType<OutLine>().gameObject.SendMessage("OnTriggerEnter2D", game.ball.GetComponent<Collider2D>());
                return null;
            case "back":
                Engine.KeyUp(KeyCode.Escape);
                return null;
            case "click":
                // Words after the method name are joined into one argument; with none, the method
                // must take no parameters.
                return Click(game, w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null);
            case "level":
                LevelPopup map = DGPopup.FindPopup<LevelPopup>();
                // Without an open level map there are no cells, so every level is refused.
                LevelButton[] cells = map == null ? new LevelButton[0] : map.GetComponentsInChildren<LevelButton>();
                int level = int.Parse(w[1]);
                if (level < 1 || level > cells.Length) {
                    return "no level " + level + " on an open level map";
                }
                // A cell whose button is not interactable counts as locked.
                if (!cells[level - 1].btnLevel.interactable) {
                    return "level " + level + " is locked";
                }
                cells[level - 1].btnLevel.onClick.Invoke();
                return null;
            case "slider":
                SettingPopup setting = DGPopup.FindPopup<SettingPopup>();
                Slider slider = setting == null ? null : w[1] == "bgm" ? setting.slBGM : w[1] == "sfx" ? setting.slSFX : null;
                if (slider == null) {
                    return "no slider " + w[1] + " on an open settings popup";
                }
                slider.value = Number(w[2]);
                return null;
            case "quit":
                // The empty message makes Run return before stepping, and Main's loop then ends.
                Engine.quit = true;
                return "";
            default:
                return "unknown command: " + w[0] + " (wait, drag, hit, warp, out, back, click, level, slider, quit)";
        }
    }

    // A button press: the public method of the first component in the top popup's tree that has
    // it, else of GameScene.
    static string Click(GameScene game, string method, string arg) {
        // The top popup is the last DGPopup under uiPopup; with none open only GameScene is
        // searched.
        DGPopup top = Popups(game).LastOrDefault();
        // GameScene comes after the popup's components, so a popup method with the same name wins.
        foreach (MonoBehaviour c in (top == null ? new MonoBehaviour[0] : top.GetComponentsInChildren<MonoBehaviour>()).Append(game)) {
            // Matching is by name and parameter count only, taking the first in reflection order.
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m != null) {
                try {
                    // The argument converts with invariant culture to the parameter's type, so an
                    // int parameter gets 5 from the word 5; a word that cannot convert throws
                    // FormatException, which Run reports.
                    m.Invoke(c, arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
                } catch (TargetInvocationException e) {
                    // A failure inside the method is logged, so the click still counts, its frame
                    // is stepped and the error shows in the report.
                    Debug.LogError(e.InnerException);
                }
                return null;
            }
        }
        return "no button " + method + " to click";
    }

    static DGPopup[] Popups(GameScene game) {
        return game.uiPopup.GetComponentsInChildren<DGPopup>();
    }

    static float Number(string s) {
        // Invariant culture keeps the decimal point a dot on any system language.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // What the screen shows, then what the stand-ins logged since the last report.
    public static string Report() {
        GameScene game = GameScene.Instance;
        var s = new StringBuilder();
        // uiParent's bottom offset is printed as the space kept for the banner.
        s.AppendFormat("{0} | hints {1} | banner space {2}", game.txtLevel.text, game.txtHintCount.text, game.uiParent.offsetMin.y);
        if (game.txtAngle.gameObject.activeSelf) {
            s.Append(" | angle ").Append(game.txtAngle.text);
        }
        foreach (GameObject button in new[] { game.btnPlay, game.btnFreeHint, game.imgFbLike.gameObject }.Where(b => b.activeSelf)) {
            s.Append(" | ").Append(button.name);
        }
        if (DGSingleton<Indicator>.Instance.IsActive()) {
            s.Append(" | busy");
        }
        foreach (DGPopup popup in Popups(game)) {
            // Each open popup lists the text of every Text inside it, and level scrolls add their
            // content's vertical position.
            s.AppendFormat("\npopup {0}: {1}", popup.GetType().Name, string.Join(", ", popup.GetComponentsInChildren<Text>().Select(t => t.text)));
            foreach (LevelScroll scroll in popup.GetComponentsInChildren<LevelScroll>()) {
                s.Append(" | scrolled ").Append(scroll._params.content.anchoredPosition.y);
            }
        }
        if (game.currentLevel != null) {
            // Each block shows its index, warp if it is one, then broken or its HP text, read as 1
            // when absent, plus (hint) when a cloned object image sits under it, e.g. 0 hp 1
            // (hint), 1 hp 3.
            s.Append("\nblocks: ").Append(string.Join(", ", game.currentLevel.blocks.Select((b, i) => string.Format("{0} {1}{2}{3}", i, b.isWarp ? "warp " : "",
                !b.isLive ? "broken" : "hp " + (b.transform.Find("Text - Block HP")?.GetComponent<Text>().text ?? "1"),
                b.transform.Find("Image - Object(Clone)") != null ? " (hint)" : ""))));
            for (int i = 0; i < game.currentLevel.transform.childCount; i++) {
                if (game.currentLevel.transform.GetChild(i).name.StartsWith("Tutorial")) {
                    s.Append(" | ").Append(game.currentLevel.transform.GetChild(i).name);
                }
            }
        }
        if (game.ball != null) {
            s.Append("\nball velocity ").Append(game.ball.rigidBody.velocity);
        }
        if (game.gameParent.childCount > 0) {
            // Each child of gameParent is listed with the texts of any Text under it.
            s.Append("\neffects: ").Append(string.Join(", ", Enumerable.Range(0, game.gameParent.childCount).Select(i => game.gameParent.GetChild(i))
                .Select(t => t.name + string.Concat(t.GetComponentsInChildren<Text>().Select(x => " " + x.text)))));
        }
        foreach (string entry in Engine.log) {
            s.Append("\n  ").Append(entry);
        }
        Engine.log.Clear();
        return s.ToString();
    }
}
