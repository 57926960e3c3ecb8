// The scene as the scene file would hold it: GameScene with its UI, the pools, the sounds, the
// out-line trigger, a camera and an event system, and the prefabs under one inactive holder. Art
// and sounds are blank placeholders.
using System;
using System.Linq;
using System.Reflection;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene {
    public static void Build(bool test) {
        // The root stays inactive until the end, so in Unity no component's Awake or OnEnable runs
        // before every reference below is wired.
        var scene = new GameObject("Scene", typeof(RectTransform));
        scene.SetActive(false);
        Transform root = scene.transform;
        GameObject camera = Node("Main Camera", root);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject events = Node("EventSystem", root);
        events.AddComponent<EventSystem>();
        // Host's drag command goes through EventSystem.current.currentInputModule, so the event
        // system carries an input module.
        events.AddComponent<BaseInputModule>();
        Node("ConfigManager", root).AddComponent<ConfigManager>();
        Node("Indicator", root).AddComponent<Indicator>();

        SpritePool sprites = Node("SpritePool", root).AddComponent<SpritePool>();
        sprites.spAwesomes.Add(new Sprite { name = "Awesome" });
        sprites.spLevelButtonActive = new Sprite { name = "Level Active" };
        sprites.spLevelButtonInactive = new Sprite { name = "Level Inactive" };
        sprites.spGoogleGame = new Sprite { name = "Google Game" };
        sprites.spAppleGame = new Sprite { name = "Apple Game" };

        SFXManager sfx = Add<SFXManager>("SFXManager", root);
        // Names must match what SFXManager.PlayEffect looks up: Moving Vibes01 to Moving Vibes08
        // for PIANO_SOUND_MAX = 8, with D2 padding to two digits, then four named effects.
        foreach (string clip in Enumerable.Range(1, Define.PIANO_SOUND_MAX).Select(i => string.Format("Moving Vibes{0:D2}", i))
                     .Concat(new[] { "NewBall", "Hint", "Button", "Shop" })) {
            sfx.clips.Add(new AudioClip { name = clip });
        }

        // The holder is inactive, so the prefabs parked under it never run in the scene
        // themselves.
        Transform prefabs = Node("Prefabs", root, false).transform;
        PrefabPool pool = Node("PrefabPool", root).AddComponent<PrefabPool>();
        // Blocks are (x, y, hp, isWarp): level 1 has a plain block and a 3 HP one, level 2 two
        // warps and a plain block, level 3 three plain blocks with 2 HP in the middle.
        pool.PREFAB_LEVELS.Add(Level(prefabs, "Level 1", (-200, 300, 1, false), (200, 300, 3, false)));
        pool.PREFAB_LEVELS.Add(Level(prefabs, "Level 2", (-300, 0, 1, true), (300, 400, 1, true), (0, 500, 1, false)));
        pool.PREFAB_LEVELS.Add(Level(prefabs, "Level 3", (-250, 200, 1, false), (0, 450, 2, false), (250, 200, 1, false)));
        // The ball is tagged Player and given the Collider2D that Host passes to triggers; its
        // arrow starts hidden.
        pool.PREFAB_BALL = Add<Ball>("Ball", prefabs).gameObject;
        pool.PREFAB_BALL.tag = "Player";
        pool.PREFAB_BALL.AddComponent<Collider2D>();
        pool.PREFAB_BALL.GetComponent<Ball>().objArrow.SetActive(false);
        pool.PREFAB_BALL_REFRESH = Add<BallRefresh>("Ball Refresh", prefabs).gameObject;
        pool.PREFAB_LAST_HIT = Node("Last Hit", prefabs);
        pool.PREFAB_LAST_HIT.AddComponent<ParticleSystem>();
        pool.PREFAB_LAST_HIT.AddComponent<CFX_AutoDestructShuriken>();
        pool.PREFAB_WARP = Node("Warp", prefabs);
        pool.PREFAB_WARP_AWESOME = Add<Awesome>("Warp Awesome", prefabs).gameObject;
        Add<Text>("Text - Level To", pool.PREFAB_WARP_AWESOME.transform);
        pool.PREFAB_TUTORIAL_1 = Node("Tutorial 1", prefabs);
        pool.PREFAB_TUTORIAL_3 = Node("Tutorial 3", prefabs);
        pool.PREFAB_TUTORIAL_5 = Node("Tutorial 5", prefabs);

        pool.PREFAB_POPUP_EXIT = Add<ExitPopup>("Exit", prefabs).gameObject;
        pool.PREFAB_POPUP_REVIEW = Add<ReviewPopup>("Review", prefabs).gameObject;
        pool.PREFAB_POPUP_SUPPORTERS = Add<Ixrera.SupporterPanel>("Supporters", prefabs).gameObject;
        AdsPromoPopup adsPromo = Add<AdsPromoPopup>("Ads Promo", prefabs);
        adsPromo.txtPrice.text = "$2.99";
        pool.PREFAB_POPUP_ADS_PROMO = adsPromo.gameObject;
        ShopPopup shop = Add<ShopPopup>("Shop", prefabs);
        shop.txtPriceHint1.text = "$0.99";
        shop.txtPriceHint5.text = "$3.99";
        shop.txtPriceHint10.text = "$6.99";
        shop.txtPriceHint20.text = "$12.99";
        shop.txtPriceHint50.text = "$24.99";
        shop.txtPriceAdsFree.text = "$2.99";
        pool.PREFAB_POPUP_SHOP = shop.gameObject;
        SettingPopup setting = Add<SettingPopup>("Setting", prefabs);
        setting.anim.AddClip("POPUP Setting Close", 0.3f, "Close");
        // The slider listeners are wired here, as inspector wiring would do in a scene file.
        setting.slBGM.onValueChanged.AddListener(setting.OnBgmValueChanged);
        setting.slSFX.onValueChanged.AddListener(setting.OnSfxValueChanged);
        pool.PREFAB_POPUP_SETTING = setting.gameObject;
        PromoPopup promo = Add<PromoPopup>("Promotion", prefabs);
        promo.anim.AddClip("POPUP Banner Close", 0.3f, "Close");
        PromoPopupBanner banner = Add<PromoPopupBanner>("Banner", promo.transform);
        banner.urlApple = "https://apps.apple.com/app/id1000000001";
        banner.urlGoogle = "https://play.google.com/store/apps/details?id=com.example.other";
        pool.PREFAB_POPUP_IXRERA = promo.gameObject;
        CrossAdsPopup cross = Add<CrossAdsPopup>("Cross Promotion", prefabs);
        cross.txtTitle.text = "Another Game";
        cross.urlApple = "https://apps.apple.com/app/id1000000002";
        cross.urlGoogle = "https://play.google.com/store/apps/details?id=com.example.another";
        pool.PREFAB_POPUP_CROSS_ADS = cross.gameObject;
        LevelPopup map = Add<LevelPopup>("Level Map", prefabs);
        LevelScroll scroll = Add<LevelScroll>("Scroll", map.transform);
        LevelButton cell = Add<LevelButton>("Cell", scroll.transform);
        // The cell template stays inactive at 160 by 160; GridParams takes it as the cell prefab
        // and Content as the content rect.
        cell.gameObject.SetActive(false);
        ((RectTransform)cell.transform).sizeDelta = new Vector2(160, 160);
        Node("Views", cell.transform);
        cell.btnLevel.onClick.AddListener(cell.OnClick);
        scroll._params = new GridParams { cellPrefab = (RectTransform)cell.transform, content = (RectTransform)Node("Content", scroll.transform).transform };
        pool.PREFAB_POPUP_LEVEL_MAP = map.gameObject;

        // testLevel is skipped so Fill leaves it empty; below it becomes the third level prefab
        // when test is on and null otherwise.
        GameScene game = Add<GameScene>("GameScene", root, "testLevel");
        // These start hidden, so the report names them only once the game activates them.
        foreach (GameObject hidden in new[] { game.btnPlay, game.btnFreeHint, game.txtAngle.gameObject, game.imgFbLike.gameObject }) {
            hidden.SetActive(false);
        }
        game.testLevel = test ? pool.PREFAB_LEVELS[2] : null;
        GameObject outLine = Node("OutLine", root);
        // This trigger is what Host's out command sends the ball into.
        outLine.AddComponent<Collider2D>().isTrigger = true;
        outLine.AddComponent<OutLine>();
        scene.SetActive(true);
    }

    // A level: a ball pivot and blocks, each with its image, its hit effect and, above 1 HP, its
    // HP number; the first plain block is the hint.
    static GameObject Level(Transform parent, string name, params (float x, float y, int hp, bool isWarp)[] blocks) {
        Level level = Node(name, parent).AddComponent<Level>();
        // The pivot sits 600 units below the level's origin, under every block, whose y values run
        // from 0 to 500.
        Node("Ball Pivot", level.transform).transform.localPosition = new Vector3(0, -600);
        foreach (var b in blocks) {
            GameObject obj = Node(b.isWarp ? "Warp" : "Block", level.transform);
            obj.transform.localPosition = new Vector3(b.x, b.y);
            obj.AddComponent<Collider2D>();
            Block block = obj.AddComponent<Block>();
            block.isWarp = b.isWarp;
            block.img = Add<Image>("Image - Object", obj.transform).gameObject;
            // The effect starts inactive, with a box image and a particle system under it.
            block.effect = Node("Effect", obj.transform, false);
            Add<Image>("Box", Node("Box Effect", block.effect.transform).transform);
            block.effect.AddComponent<ParticleSystem>();
            block.effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
            // An HP text exists only above 1 HP; the report reads a missing one as 1.
            if (b.hp > 1) {
                Add<Text>("Text - Block HP", obj.transform).text = b.hp.ToString();
            }
            // Fill runs after img and effect are set, so it keeps those two and creates only
            // Block's other empty fields.
            Fill(block);
            // The hint is the first non-warp block, so in level 2 it is block 2.
            if (level.hint == null && !b.isWarp) {
                level.hint = block;
            }
        }
        return level.gameObject;
    }

    static GameObject Node(string name, Transform parent, bool active = true) {
        // Every node gets a RectTransform, which the casts in Build rely on.
        var obj = new GameObject(name, typeof(RectTransform));
        obj.transform.SetParent(parent);
        obj.SetActive(active);
        return obj;
    }

    static T Add<T>(string name, Transform parent, params string[] skip) where T : Component {
        return (T)Add(typeof(T), name, parent, skip);
    }

    static Component Add(Type type, string name, Transform parent, params string[] skip) {
        GameObject obj = Node(name, parent);
        // A RectTransform field reuses the transform Node already made instead of adding a second
        // one.
        Component c = type == typeof(RectTransform) ? obj.transform : obj.AddComponent(type);
        Fill(c, skip);
        return c;
    }

    // Fills the component's empty object fields: an Animator or a Rigidbody2D on the object
    // itself, anything else as a child named after the field.
    static void Fill(Component c, params string[] skip) {
        // Only public instance fields are filled, minus the names in skip and any marked
        // HideInInspector.
        foreach (FieldInfo f in c.GetType().GetFields().Where(f => !f.IsStatic && !skip.Contains(f.Name) && !f.IsDefined(typeof(HideInInspector)))) {
            // Unity's null check counts a destroyed object as empty, so only a live object is
            // kept; a non-Object field such as a list also passes here but matches no case below.
            if (f.GetValue(c) as UnityEngine.Object != null) {
                continue;
            }
            // These two component types are added to the object itself instead of to a child.
            if (f.FieldType == typeof(Animator) || f.FieldType == typeof(Rigidbody2D)) {
                f.SetValue(c, c.gameObject.AddComponent(f.FieldType));
            } else if (f.FieldType == typeof(GameObject)) {
                // A GameObject field gets an empty child named after the field, such as objArrow
                // on the ball.
                f.SetValue(c, Node(f.Name, c.transform));
            } else if (typeof(Component).IsAssignableFrom(f.FieldType)) {
                // Any other Component field gets a child named after the field with that
                // component, which Add fills in turn, so nested UI is built recursively, as with
                // txtPriceHint1 on the shop.
                f.SetValue(c, Add(f.FieldType, f.Name, c.transform));
            }
        }
    }
}
