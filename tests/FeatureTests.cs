/*
 * End-to-end tests drive the game through the host's text commands (click, wait, drag, hit, out,
 * warp, level, back, slider) and check both the scene's objects and the report lines the commands
 * print. GameTest builds a fresh scene for each test and caches GameScene.Instance in game, which
 * Restart and Host.Start calls must refresh. Play runs commands in order, fails the test on any
 * report that starts with a rejection, and joins the reports so a test can search them with
 * Contains. PaidStore and ConfigManager fields are set on shared singletons before the commands
 * that read them.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine's state is shared, so the tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTest {
    /// <summary>
    /// Starts the level, waits out the 1.5 s start delay, shoots, then hits block 0 once and block
    /// 1 three times, which is enough for it to die (hp 3, 2, 1, then dead in HitsCountDown). The
    /// ball then leaves, and the 3.6 s wait reaches the next level. Take(8) stops just before
    /// "out".
    /// </summary>
    protected static readonly string[] ClearFirstLevel = { "click OnClickPlay", "wait 1.6", "drag 0 -120", "wait 0.5", "hit 0", "hit 1", "hit 1", "hit 1", "out", "wait 3.6" };

    protected GameScene game;

    public GameTest() {
        Host.Start(false);
        game = GameScene.Instance;
    }

    // A fresh scene after the saved data is set.
    protected string Restart(string key, int value) {
        // The key is written after the reset and before the build, so the new scene starts from
        // it; Restart("Level", 4) then shows "Lv. 4".
        Engine.Reset();
        PlayerPrefs.SetInt(key, value);
        string report = Host.Build(false);
        game = GameScene.Instance;
        return report;
    }

    // Plays the commands, each of which the game must take, and gives what they printed.
    protected static string Play(params string[] commands) {
        // A command that the game answers with a rejection, such as "the ball cannot warp", fails
        // the test here. Tests that expect a rejection therefore call Host.Run directly.
        return string.Join("\n", commands.Select(c => {
            string report = Host.Run(c);
            Assert.DoesNotMatch(new Regex("^(no |not a number|missing|unknown|the ball cannot|level \\d+ is locked)"), report);
            return report;
        }));
    }

    protected static string[] OpenPopups() {
        // Gives the concrete popup type names in the order GetComponentsInChildren returns them,
        // and tests compare that order exactly, e.g. { "SettingPopup", "SupporterPanel" }.
        return GameScene.Instance.uiPopup.GetComponentsInChildren<DGPopup>().Select(p => p.GetType().Name).ToArray();
    }

    protected static StoreManager PaidStore() {
        StoreManager store = DGSingleton<StoreManager>.Instance;
        // With isPaid left false, purchase answers grant nothing: the shop test keeps HintCount at
        // 3 after buying.
        store.isPaid = true;
        return store;
    }
}

public class FeatureTests : GameTest {
    [Fact]
    public void StartShowsTheSavedLevelBehindPlay() {
        Assert.Contains("ad banner", Restart("Level", 4));
        Assert.Equal("Lv. 4", game.txtLevel.text);
        Assert.Equal("3", game.txtHintCount.text);
        // The level is built but hidden until Play is pressed, and the play button sits on the
        // ball pivot.
        Assert.Equal(6.7f, Camera.main.orthographicSize, 3);
        Assert.Equal(2, game.currentLevel.blocks.Count);
        Assert.True(game.btnPlay.activeSelf);
        Assert.False(game.currentLevel.gameObject.activeSelf);
        Assert.Equal(game.currentLevel.ballPivot.position, game.btnPlay.transform.position);
        // The 150 bottom offset is banner space; the ads-free test expects it to drop to 0.
        Assert.Equal(150f, game.uiParent.offsetMin.y);
        Play("wait 1");
        Assert.True(game.imgFbLike.gameObject.activeSelf);
    }

    [Fact]
    public void PlayStartsTheLevelAfterOneAndAHalfSeconds() {
        // A second click 0.25 s in does not add a second ball, and the ball appears only after the
        // final 0.1 s wait. Blocks then grow from below full size to scale 1 within 0.7 s.
        Assert.Contains("sound NewBall", Play("click OnClickPlay", "wait 0.25", "click OnClickPlay", "wait 1.1"));
        Assert.Null(game.ball);
        Assert.Contains("Tutorial 1(Clone)", Play("wait 0.1"));
        Assert.Equal(game.currentLevel.ballPivot.localPosition, game.ball.transform.localPosition);
        Assert.True(game.currentLevel.blocks[0].transform.localScale.x < 1f);
        Play("wait 0.7");
        Assert.Equal(1f, game.currentLevel.blocks[0].transform.localScale.x, 3);
        Assert.Single(game.currentLevel.GetComponentsInChildren<Ball>());
    }

    [Fact]
    public void DragAimsAndShootsOppositeOnceTheEdgeRetracts() {
        // A 30-unit drag is too short to aim: the ball stays put and no angle shows. The 100-unit
        // drag to the left shows 90 and removes the hint blink.
        Play("click OnClickPlay", "wait 1.6", "click OnClickHint", "drag 0 -30");
        Assert.False(game.ball.isFlying);
        Assert.False(game.txtAngle.gameObject.activeSelf);
        Play("drag -100 0");
        Assert.Equal("90", game.txtAngle.text);
        Assert.Null(game.currentLevel.hint.transform.Find("Image - Object(Clone)"));
        Play("wait 0.3");
        // The shot waits for the edge to retract: velocity x is still 0 after 0.3 s and is +26
        // after 0.5 s, opposite to the leftward drag.
        Assert.Equal(0f, game.ball.rigidBody.velocity.x);
        Play("wait 0.2");
        Assert.Equal(26f, game.ball.rigidBody.velocity.x, 3);
        Assert.False(game.txtAngle.gameObject.activeSelf);
    }

    [Fact]
    public void HitsCountDownAndWarpsMoveTheBallOnce() {
        string report = Play("click OnClickPlay", "wait 1.6", "hit 1");
        // "1 hp 2" reports block 1 going from 3 hp to 2, and each hit's sound climbs by one, from
        // Moving Vibes01 to Moving Vibes02.
        Assert.Contains("1 hp 2", report);
        Assert.Contains("sound Moving Vibes01", report);
        Assert.Contains("sound Moving Vibes02", Play("hit 1"));
        Assert.True(game.currentLevel.blocks[1].isLive);
        Play("hit 1");
        Assert.False(game.currentLevel.blocks[1].isLive);

        Restart("Level", 2);
        // On level 2, block 1 is the warp target. A second warp is refused, so it goes through
        // Host.Run to read the rejection.
        Play("click OnClickPlay", "wait 1.6", "warp 0");
        Assert.Equal(game.currentLevel.blocks[1].transform.localPosition, game.ball.transform.localPosition);
        Assert.StartsWith("the ball cannot warp", Host.Run("warp 1"));
    }

    [Fact]
    public void ClearingALevelSavesItAndStartsTheNext() {
        // The level is saved as 2 and the leaderboard updated as soon as the last block dies,
        // before the ball leaves.
        string report = Play(ClearFirstLevel.Take(8).ToArray());
        Assert.Equal(2, GameData.Instance.Level);
        Assert.Contains("leaderboard leaderboard_level 2", report);
        Assert.Contains("Warp(Clone)", report);
        Assert.Contains("Warp Awesome(Clone) Lv. 2", Play("out"));
        report = Play("wait 3.6");
        Assert.Equal("Lv. 2", game.txtLevel.text);
        Assert.True(game.currentLevel.blocks[0].isWarp);
        Assert.True(game.currentLevel.gameObject.activeSelf);
        // After the 3.6 s wait the next level is active, and an interstitial is shown between
        // levels.
        Assert.Contains("ad interstitial Game", report);
    }

    [Fact]
    public void FailingRebuildsTheLevelAndOffersAFreeHint() {
        // With no hints saved, failing offers the free-hint button. A second later the level is
        // rebuilt with block 0 alive and the saved level unchanged.
        Restart("HintCount", 0);
        Play("click OnClickPlay", "wait 1.6", "hit 0");
        Assert.Contains("Ball Refresh(Clone)", Play("out"));
        Assert.True(game.btnFreeHint.activeSelf);
        Assert.Contains("ad interstitial Game", Play("wait 1"));
        Assert.True(game.currentLevel.blocks[0].isLive);
        Assert.Equal(1, GameData.Instance.Level);
    }

    [Fact]
    public void HintBlinksTheHintBlockAndCostsOne() {
        // A hint costs one (3 to 2). Half a second in, the blink's alpha sits between its ends, so
        // it is fading rather than fixed.
        Play("click OnClickPlay", "wait 1.6", "click OnClickHint");
        Assert.Equal("2", game.txtHintCount.text);
        var blink = game.currentLevel.hint.transform.Find("Image - Object(Clone)").GetComponent<UnityEngine.UI.Image>();
        Play("wait 0.5");
        Assert.InRange(blink.color.a, 0.05f, 0.95f);
    }

    [Fact]
    public void FreeHintIsSpentInTheGameAndKeptInTheShop() {
        Restart("HintCount", 0);
        // In the game the free hint shows a hint without adding to the count, which stays 0; in
        // the shop it adds one, so the label shows 1.
        Play("click OnClickPlay", "wait 1.6", "click OnClickFreeHint");
        Assert.Equal(0, GameData.Instance.HintCount);
        Assert.NotNull(game.currentLevel.hint.transform.Find("Image - Object(Clone)"));
        Play("click OnClickShop", "click OnClickFreeHint");
        Assert.Equal("1", game.txtHintCount.text);
    }

    [Fact]
    public void LevelMapOpensUpToTheSavedLevelAndStartsOne() {
        Restart("Level", 37);
        // Saved level 37 scrolls the map to 480, and level 38 is still locked. Starting level 12
        // closes every popup, and a second later level 12 has a ball.
        Assert.Contains("scrolled 480", Play("click OnClickLevelMap"));
        Assert.StartsWith("level 38 is locked", Host.Run("level 38"));
        Play("level 12");
        Assert.Empty(OpenPopups());
        Play("wait 1");
        Assert.Equal("Lv. 12", game.txtLevel.text);
        Assert.NotNull(game.ball);
    }

    [Fact]
    public void ShopGrantsOnlyPaidPurchasesAndStaysOpenWhileBusy() {
        Play("click OnClickShop");
        Assert.Equal("$0.99", DGPopup.FindPopup<ShopPopup>().txtPriceHint1.text);
        // An unpaid purchase reports busy, "back" does not close the shop meanwhile, and a second
        // later the count is still 3 with the shop open.
        Assert.Contains("busy", Play("click OnClickHint5", "back"));
        Assert.Equal(new[] { "ShopPopup" }, OpenPopups());
        Play("wait 1");
        Assert.Equal(3, GameData.Instance.HintCount);
        Assert.Equal(new[] { "ShopPopup" }, OpenPopups());

        // The shop shows the store's price string exactly as given. A paid 20-hint pack takes 3 to
        // 107, closes the shop and records the product key as 1.
        PaidStore().prices[Define.IAP_Hint_1] = "1,10 €";
        Play("back", "click OnClickShop");
        Assert.Equal("1,10 €", DGPopup.FindPopup<ShopPopup>().txtPriceHint1.text);
        Play("click OnClickHint20", "wait 1");
        Assert.Equal("107", game.txtHintCount.text);
        Assert.Empty(OpenPopups());
        Assert.Equal(1, PlayerPrefs.GetInt(Define.IAP_Hint_20));
    }

    [Fact]
    public void AdsFreeOfferGrantsOnlyOnAPaidAnswer() {
        // A show rate of 100 makes the offer appear after the ball leaves. The first buy, unpaid,
        // leaves ads on; the second, paid, turns them off.
        DGSingleton<ConfigManager>.Instance.ADS_FREE_PROMO_SHOW_RATE = 100;
        Play("click OnClickPlay", "wait 1.6", "out", "wait 1");
        Assert.Equal(new[] { "AdsPromoPopup" }, OpenPopups());
        Play("click OnClickBuy", "wait 1");
        Assert.False(GameData.Instance.IsAdsFree);
        PaidStore();
        Play("click OnClickBuy", "wait 1");
        Assert.True(GameData.Instance.IsAdsFree);
    }

    [Fact]
    public void SettingsSaveVolumesAndCloseByAnimation() {
        // A volume of 57.8 is saved as 57. The sound-effects mute toggles between 0 and 100.
        Play("click OnClickSetting", "slider bgm 57.8");
        Assert.Equal(57, GameData.Instance.BgmVolumn);
        Play("click OnClickSfxMute");
        Assert.Equal(0, GameData.Instance.SoundFxVolumn);
        Play("click OnClickSfxMute");
        Assert.Equal(100, GameData.Instance.SoundFxVolumn);
        Assert.Contains("leaderboard shown", Play("click OnClickGameCenter"));
        Play("click OnClickSupporters");
        Assert.Equal(new[] { "SettingPopup", "SupporterPanel" }, OpenPopups());
        // The setting popup stays open under the supporter panel until its 0.3 s close animation
        // ends.
        Play("wait 0.3");
        Assert.Equal(new[] { "SupporterPanel" }, OpenPopups());
    }

    [Fact]
    public void PromotionOpensItsLinksAndClosesByAnimation() {
        Play("click OnClickSetting", "click OnClickPromotion", "wait 0.3");
        string report = Play("click OnClick");
        Assert.Contains("open https://apps.apple.com/app/id1000000001", report);
        // The opened link is also sent to analytics with the popup's name.
        Assert.Contains("analytics PromoPopup / https://apps.apple.com/app/id1000000001", report);
        Play("click OnClickClose", "wait 0.3");
        Assert.Empty(OpenPopups());
    }

    [Fact]
    public void CrossPromotionInstallOpensThePlatformsLink() {
        Assert.Contains("open https://apps.apple.com/app/id1000000002", Play("click OnClickCrossPromotion", "click OnClickInstall"));
        // The same install button opens the App Store link in the editor and the Play Store link
        // once the platform is Android.
        Application.platform = RuntimePlatform.Android;
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.another", Play("click OnClickInstall"));
    }

    [Fact]
    public void ReviewOpensTheStorePageAndCloses() {
        // Showing the review popup already stores the reviewed id as 1, before any button is
        // pressed.
        Play("click ShowReviewPopup false");
        Assert.Equal(1, PlayerPrefs.GetInt(Define.KEY_REVIEWED_ID));
        Assert.Contains("open " + Define.ReviewUrl, Play("click OnClickReview"));
        Assert.Empty(OpenPopups());
    }

    [Fact]
    public void BackClosesTheTopPopupElseAsksToQuit() {
        // "back" closes only the top popup, settings, after its 0.3 s animation. With the shop
        // also closed, the next "back" opens the exit prompt.
        Play("click OnClickShop", "click OnClickSetting", "back", "wait 0.3");
        Assert.Equal(new[] { "ShopPopup" }, OpenPopups());
        Play("back", "back");
        Assert.Equal(new[] { "ExitPopup" }, OpenPopups());
        Play("click OnClickQuit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LikeOpensThePageAndLeavesOnTheFirstAim() {
        Assert.Contains("open https://www.facebook.com/examplegamepage", Play("click OnClickFbLike"));
        // The like image stays until the first aim, then is gone a second later.
        Play("click OnClickPlay", "wait 1.6", "drag 0 -120", "wait 1");
        Assert.False(game.imgFbLike.gameObject.activeSelf);
    }

    [Fact]
    public void TestLevelStartsAtOnceAndIsBuiltAgain() {
        // A test level starts at once with blocks at full size. When it fails it is built again as
        // a new object with every block alive, and the saved level stays 1.
        Host.Start(true);
        game = GameScene.Instance;
        Assert.Equal(1f, game.currentLevel.blocks[1].transform.localScale.x);
        Level first = game.currentLevel;
        Play("hit 0", "hit 1", "hit 1", "hit 2", "out", "wait 1");
        Assert.NotEqual(first, game.currentLevel);
        Assert.True(game.currentLevel.blocks.All(b => b.isLive));
        Assert.Equal(1, GameData.Instance.Level);
        Play("click OnClickTest", "click OnClickTest");
        Assert.NotNull(game.ball);
        Assert.Equal(3, game.currentLevel.blocks.Count);
    }

    [Fact]
    public void AdsFreeRemovesTheBannerSpaceAndInterstitials() {
        PaidStore();
        Play("click OnClickShop", "click OnClickAdsFree", "wait 1");
        Assert.Equal(0f, game.uiParent.offsetMin.y);
        Assert.Equal(0f, game.uiPopup.offsetMin.y);
        // Once ads are off, both panels lose the banner offset and a failed level shows no
        // interstitial.
        Assert.DoesNotContain("ad interstitial", Play("click OnClickPlay", "wait 1.6", "out", "wait 1"));
    }

    [Fact]
    public void EffectsGoWhenTheirParticlesEnd() {
        Play(ClearFirstLevel.Take(8).ToArray());
        // The Last Hit effect is still active and reported 0.5 s after block 1 dies. Another 0.6 s
        // later it is deactivated but not destroyed, so the reference is still not null.
        GameObject effect = game.currentLevel.blocks[1].effect;
        Assert.Contains("Last Hit(Clone)", Play("wait 0.5"));
        Assert.True(effect.activeSelf);
        Assert.DoesNotContain("Last Hit(Clone)", Play("wait 0.6"));
        Assert.False(effect.activeSelf);
        Assert.True(effect != null);
    }
}
