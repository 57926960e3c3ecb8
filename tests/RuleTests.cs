/*
 * Checks single game rules, mostly by calling scene methods or setting saved values and reading
 * the result, with Play used where the rule needs time to pass. The purchase answer is a
 * non-public ShopPopup method, so it is reached by reflection and fed hand-built receipts.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest {
    [Fact]
    public void AngleReadoutIsMirroredAndFoldsThreeSixtyToZero() {
        // The readout mirrors the angle as 360 minus it, so 90 shows 270. An angle of 0 shows 0,
        // not 360.
        game.SetAngle(90);
        Assert.Equal("270", game.txtAngle.text);
        game.SetAngle(0);
        Assert.Equal("0", game.txtAngle.text);
    }

    [Fact]
    public void ColoursBlendAcrossEachRunOfLevelsAndWrap() {
        Restart("Level", 23);
        Assert.Equal(0.865f, game.imgPlay.color.r, 3);
        Assert.Equal(0.6f, game.imgPlay.color.g, 3);
        Restart("Level", 49);
        // Level 49 is 0.9 of the way through its run of colours, so red is 0.75 + 0.9 × 0.25 =
        // 0.975. After 0.5 s the background has likewise blended to 0.22 − 0.9 × 0.06 = 0.166.
        Assert.Equal(0.75f + 0.9f * (1f - 0.75f), game.imgPlay.color.r, 3);
        Play("wait 0.5");
        Assert.Equal(0.22f + 0.9f * (0.16f - 0.22f), game.imgBackground.color.r, 3);
    }

    [Fact]
    public void LevelMapClampsTheSavedLevelAndItsScroll() {
        Restart("Level", 150);
        // Saved level 150 is capped: the map scrolls to 2560 and level 100 can start. Level 10 is
        // near the top and scrolls 0.
        Assert.Contains("scrolled 2560", Play("click OnClickLevelMap", "level 100"));
        Restart("Level", 10);
        Assert.Contains("scrolled 0", Play("click OnClickLevelMap"));
    }

    [Fact]
    public void HpNumberPunchesAndSettlesWhenHitAgain() {
        // A second hit 0.05 s after the first leaves hp at 1 while it is still punched out of
        // scale; 0.2 s later it is back at scale 1.
        Play("click OnClickPlay", "wait 1.6", "hit 1", "wait 0.05", "hit 1");
        Text hp = game.currentLevel.blocks[1].transform.Find("Text - Block HP").GetComponent<Text>();
        Assert.Equal("1", hp.text);
        Assert.NotEqual(1f, hp.rectTransform.localScale.x);
        Play("wait 0.2");
        Assert.Equal(1f, hp.rectTransform.localScale.x, 3);
    }

    [Fact]
    public void HitSoundsClimbToThePianoMax() {
        Play("click OnClickPlay", "wait 1.6");
        // With the link count forced to the piano maximum, the next hit plays Moving Vibes08 and
        // goes no higher.
        GameData.Instance.linkSound = Define.PIANO_SOUND_MAX;
        Assert.Contains("sound Moving Vibes08", Play("hit 1"));
    }

    [Fact]
    public void HintButtonOpensTheShopUnlessAHintCanShow() {
        Play("click OnClickHint");
        Assert.Equal(new[] { "ShopPopup" }, OpenPopups());
        // Outside a level the hint button opens the shop. Once aimed, it neither opens the shop
        // nor costs a hint; with no hints left, it opens the shop.
        Play("back", "click OnClickPlay", "wait 1.6", "drag 0 -120", "click OnClickHint");
        Assert.Empty(OpenPopups());
        Assert.Equal(3, GameData.Instance.HintCount);
        Restart("HintCount", 0);
        Play("click OnClickPlay", "wait 1.6", "click OnClickHint");
        Assert.Equal(new[] { "ShopPopup" }, OpenPopups());
    }

    [Fact]
    public void PurchaseAnswerGrantsOnlyAValidReceipt() {
        Play("click OnClickShop");
        ShopPopup shop = DGPopup.FindPopup<ShopPopup>();
        MethodInfo answer = typeof(ShopPopup).GetMethod("OnPurchasePerformed", BindingFlags.Instance | BindingFlags.NonPublic);
        // A status of 1, or a numeric product id, grants nothing, so the count stays 3.
        answer.Invoke(shop, new object[] { true, new WWW("{\"result_packet\":{\"status\":1},\"product_id\":\"hint_1\"}") });
        answer.Invoke(shop, new object[] { true, new WWW("{\"result_packet\":{\"status\":0},\"product_id\":7}") });
        Assert.Equal(3, GameData.Instance.HintCount);
        int hints = 3;
        foreach (var (id, size) in new[] { (Define.IAP_Hint_1, 4), (Define.IAP_Hint_5, 22), (Define.IAP_Hint_10, 48), (Define.IAP_Hint_50, 260) }) {
            answer.Invoke(shop, new object[] { true, new WWW("{\"result_packet\":{\"status\":0},\"product_id\":\"" + id + "\"}") });
            // Each valid receipt adds its pack size: 3 + 4 = 7, then 29, 77 and 337.
            Assert.Equal(hints += size, GameData.Instance.HintCount);
        }
        // The ads-free receipt sets the flag and hides the offer but leaves the hint count as it
        // was.
        answer.Invoke(shop, new object[] { true, new WWW("{\"result_packet\":{\"status\":0},\"product_id\":\"ads_free\"}") });
        Assert.True(GameData.Instance.IsAdsFree);
        Assert.False(shop.objAdsFree.activeSelf);
        Assert.Equal(hints, GameData.Instance.HintCount);
    }

    [Fact]
    public void ShopHidesRestoreForAdsFreeAndOnAndroid() {
        // On Android the restore button is hidden while the ads-free offer stays; owning ads-free
        // hides the offer on any platform.
        Application.platform = RuntimePlatform.Android;
        Play("click OnClickShop");
        Assert.False(DGPopup.FindPopup<ShopPopup>().btnRestore.activeSelf);
        Assert.True(DGPopup.FindPopup<ShopPopup>().objAdsFree.activeSelf);
        Application.platform = RuntimePlatform.LinuxEditor;
        GameData.Instance.IsAdsFree = true;
        Play("back", "click OnClickShop");
        Assert.False(DGPopup.FindPopup<ShopPopup>().objAdsFree.activeSelf);
    }

    [Fact]
    public void ReviewIsAskedOncePerReviewId() {
        // With the review set for level 2, clearing level 1 shows the review popup instead of the
        // interstitial. Once the reviewed id is saved, the ad plays and no review popup opens.
        DGSingleton<ConfigManager>.Instance.REVIEW_POPUP_LEVEL = 2;
        Play(ClearFirstLevel);
        Assert.DoesNotContain("ad interstitial", Play("wait 0.5"));
        Assert.Equal(new[] { "ReviewPopup" }, OpenPopups());

        Restart(Define.KEY_REVIEWED_ID, 1);
        DGSingleton<ConfigManager>.Instance.REVIEW_POPUP_LEVEL = 2;
        Assert.Contains("ad interstitial", Play(ClearFirstLevel));
        Assert.DoesNotContain("ReviewPopup", OpenPopups());
    }
}
