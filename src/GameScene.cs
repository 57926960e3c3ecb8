/*
 * Runs the single game screen: it builds a level from a prefab, spawns the ball, and reacts to the
 * ball's events to decide clear or fail and move on. Block hits arrive through OnBlockHit, and the
 * ball leaving the field arrives through OnBallExit, which picks LevelClear or LevelFail; both
 * call StartGame again after a delay. Levels and the ball are destroyed with a delay so exit
 * animations and warp effects can play, and StartGame resets the per-attempt flags that gate the
 * hint, exit and clear handlers. When testLevel is set, the same flow replays that one prefab
 * instead of advancing, and saved progress is not raised. Popups, ads, analytics and saved data go
 * through DGSingleton instances.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameScene : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other components, such as OutLine, can reach the scene's handlers; the last
    /// GameScene to wake wins.
    /// </summary>
    private static GameScene _instance;
    public static GameScene Instance { get { return _instance; } }

    public GameObject testLevel;

    [Header("UI")]
    public RectTransform uiParent;
    public RectTransform uiBottomPivot;
    public RectTransform uiPopup;
    public RectTransform adsBackground;
    public Text txtLevel;
    public Text txtAngle;
    public Text txtHintCount;
    public Animator animHint;
    public Animator animPlay;
    public GameObject btnFreeHint;
    public GameObject btnPlay;
    public Image imgPlay;
    public Image imgPlayOutLine;
    public Image imgBackground;
    public GameObject btnCrossPromo;
    public DGPicture imgCrossPromo;
    private bool isFbLikeVisible = true;
    public Image imgFbLike;

    [Header("Game")]
    public RectTransform gameParent;
    public RectTransform levelParent;
    /// <summary>
    /// The level being played; LevelClear swaps nextLevel into it, while LevelFail and LoadLevel
    /// replace it with a fresh instance.
    /// </summary>
    [HideInInspector] public Level currentLevel;
    /// <summary>
    /// Built inactive by OnBlockHit when the last block breaks, so the next level exists before the
    /// ball leaves the field.
    /// </summary>
    [HideInInspector] public Level nextLevel;
    [HideInInspector] public Ball ball;
    public GameObject particleBack;
    private bool isPlaying = false;
    /// <summary>
    /// Set by the first OnBallExit of an attempt so repeated trigger entries do not run clear or
    /// fail twice.
    /// </summary>
    private bool isGameEnd = false;
    /// <summary>
    /// True only when no block is live at exit; DestroyGame reads it to skip the shrink animation
    /// after a clear.
    /// </summary>
    private bool isClear = false;
    /// <summary>
    /// Stays true until the next StartGame even after OnBallFired hides the hint, so only one hint
    /// can be used per attempt.
    /// </summary>
    private bool isHintShowing = false;
    private bool isTutorial = false;
    private bool isPlayClicked = false;
    private GameObject objTutorial;

	void Awake()
	{
		_instance = this;

        // Each session opens on the highest level stored in GameData.Level; LoadLevel and level
        // clears change currentLevel afterwards.
        DGSingleton<GameData>.Instance.currentLevel = DGSingleton<GameData>.Instance.Level;
        txtLevel.text = string.Format("Lv. {0}", DGSingleton<GameData>.Instance.currentLevel);
        txtHintCount.text = DGSingleton<GameData>.Instance.HintCount.ToString("N0", Define.numFormat);
        
        // Screen.height / 100 / 2 is integer division before the float multiply: a 1920-pixel
        // screen gives 19 / 2 = 9, times 0.5556 = 5.0, and 2560 pixels gives 12 × 0.5556 = 6.67,
        // rounded to 6.7. The result never drops below 5.
        float targetSize = Mathf.Max((float)Math.Round(Screen.height / 100 / 2 * 0.5555555555555556, 1), 5f);
        Camera.main.orthographicSize = targetSize;
    }

	// Use this for initialization
	void Start ()
    {
        // Without a test level the game waits for the play button; the new level stays inactive
        // (Level.Awake hides it) until OnClickPlay calls StartGame.
        if (testLevel == null) {
            GameObject objLevel = Instantiate(DGSingleton<PrefabPool>.Instance.GetLevelPrefab(DGSingleton<GameData>.Instance.currentLevel), levelParent);
            currentLevel = objLevel.GetComponent<Level>();
            btnPlay.SetActive(true);
            btnPlay.transform.position = currentLevel.ballPivot.position;
        }
        else {
            // Test mode skips the play button and starts at once; SetTestLevel makes Level.Show
            // skip the pop-in animation.
            GameObject objTestLevel = Instantiate(testLevel, levelParent);
            currentLevel = objTestLevel.GetComponent<Level>();
            currentLevel.SetTestLevel();
            StartGame();
        }

        // The colour blends from one palette entry to the next across each band of COLOR_PER_LEVEL
        // levels: with COLOR_PER_LEVEL 10, level 23 and four colours, it lerps from index 2 to
        // index 3 at t = 0.3. The modulo wraps the palette, so after the last colour it blends
        // back into the first.
        Color ballColor = Color.Lerp(
                DGSingleton<SpritePool>.Instance.ballColors[
                    DGSingleton<GameData>.Instance.currentLevel / DGSingleton<SpritePool>.Instance.COLOR_PER_LEVEL %
                    DGSingleton<SpritePool>.Instance.ballColors.Count],
                DGSingleton<SpritePool>.Instance.ballColors[
                    (DGSingleton<GameData>.Instance.currentLevel / DGSingleton<SpritePool>.Instance.COLOR_PER_LEVEL + 1) %
                    DGSingleton<SpritePool>.Instance.ballColors.Count],
                (float) (DGSingleton<GameData>.Instance.currentLevel %
                         DGSingleton<SpritePool>.Instance.COLOR_PER_LEVEL) /
                DGSingleton<SpritePool>.Instance.COLOR_PER_LEVEL);
        imgPlay.color = ballColor;
        imgPlayOutLine.color = ballColor;

        SetBackgroundColor();

        // The Fb like image waits one second, then slides up from y -400 to -50 while fading in;
        // the final true makes the delay ignore Time.timeScale.
        DOVirtual.DelayedCall(1f, () => {
                imgFbLike.rectTransform.anchoredPosition = new Vector2(imgFbLike.rectTransform.anchoredPosition.x, -400);
                imgFbLike.gameObject.SetActive(true);
                imgFbLike.DOFade(1f, 0.8f);
                imgFbLike.rectTransform.DOAnchorPosY(-50f, 1.5f).SetEase(Ease.OutBack);
            }, true);

        // Only ad-supported sessions with banners enabled reserve space at the bottom of the
        // screen.
        if (DGSingleton<GameData>.Instance.IsAdsFree == false && DGSingleton<ConfigManager>.Instance.ADS_BANNER_ENABLED) {
            float offset = DGSingleton<AdsManager>.Instance.GetBannerHeight();
            // On Android the banner height is multiplied by screenRate before use; other platforms
            // use it as returned.
            if (Application.platform == RuntimePlatform.Android) {
                offset *= DGSingleton<GameData>.Instance.screenRate;
            }

            Vector2 pos;
            // The screen point at banner height is converted into uiBottomPivot's local space;
            // uiParent and uiPopup then start above it and adsBackground fills the strip beneath.
            // RemoveBannerAds sets these offsets back to zero.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(uiBottomPivot, new Vector2(0, offset), Camera.main, out pos);
            uiParent.offsetMin = new Vector2(0, pos.y);
            uiParent.offsetMax = new Vector2(0, 0f);
            uiPopup.offsetMin = new Vector2(0, pos.y);
            uiPopup.offsetMax = new Vector2(0, 0f);
            adsBackground.offsetMin = new Vector2(0, 0f);
            adsBackground.offsetMax = new Vector2(0, pos.y);

            DGSingleton<AdsManager>.Instance.InitInterstitial();
            DGSingleton<AdsManager>.Instance.ShowBanner();
        }
    }

	void Update()
	{
		// Escape is the Android back key: it closes the top popup, or opens the exit popup when
		// none is open.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (DGPopup.GetPopupCount() > 0) {
				DGPopup.BackButtonPressed();
			}
			else {
				DGPopup.Create<ExitPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_EXIT, uiPopup);
			}
		}
	}

	/// <summary>
	/// Jumps to any level from the level map: the current level and ball go at once, and the chosen
	/// level is built and started one second later.
	/// </summary>
	public void LoadLevel(int level)
	{
		DestroyGame(0f);

		LevelPopup popup = DGPopup.FindPopup<LevelPopup>();
		if (popup != null) {
			popup.Close();
		}	
		
		btnPlay.SetActive(false);

        DOVirtual.DelayedCall(1f, () => {
                // GameData.currentLevel changes inside the delayed call, so the label and colours
                // switch only when StartGame shows the new level.
                DGSingleton<GameData>.Instance.currentLevel = level;
				
                GameObject objLevel = Instantiate(
                    DGSingleton<PrefabPool>.Instance.GetLevelPrefab(
                        DGSingleton<GameData>.Instance.currentLevel), levelParent);
                currentLevel = objLevel.GetComponent<Level>();

                StartGame();
            }, true);
    }

    /// <summary>
    /// Starts an attempt on currentLevel, which must already be set: resets the per-attempt flags
    /// and the hit-sound counter, puts a new ball at the level's Ball Pivot, activates and pops in
    /// the level, and counts one play toward ads. Levels 1, 3 and 5 also get a tutorial object,
    /// removed by LevelClear or LevelFail.
    /// </summary>
    void StartGame()
    {
        isPlaying = true;
        isGameEnd = false;
        isClear = false;
        isHintShowing = false;
        DGSingleton<GameData>.Instance.linkSound = 0;
        txtLevel.text = string.Format("Lv. {0}", DGSingleton<GameData>.Instance.currentLevel);

        // The ball is parented to the level, so destroying the level also removes a ball still
        // attached to it.
        GameObject objBall = Instantiate(DGSingleton<PrefabPool>.Instance.PREFAB_BALL, currentLevel.transform);
        objBall.transform.localPosition = currentLevel.ballPivot.localPosition;
        ball = objBall.GetComponent<Ball>();

        currentLevel.gameObject.SetActive(true);
        currentLevel.Show();
        DGSingleton<GameData>.Instance.adPlayCount++;
        SetBackgroundColor();

		if (DGSingleton<GameData>.Instance.currentLevel == 1) {
			objTutorial = Instantiate(DGSingleton<PrefabPool>.Instance.PREFAB_TUTORIAL_1, currentLevel.transform);
			isTutorial = true;
		} 
		else if (DGSingleton<GameData>.Instance.currentLevel == 3) {
			objTutorial = Instantiate(DGSingleton<PrefabPool>.Instance.PREFAB_TUTORIAL_3, currentLevel.transform);
			isTutorial = true;
		}
		else if (DGSingleton<GameData>.Instance.currentLevel == 5) {
			objTutorial = Instantiate(DGSingleton<PrefabPool>.Instance.PREFAB_TUTORIAL_5, currentLevel.transform);
			isTutorial = true;
		}
	}

	/// <summary>
	/// Same palette blend as the play button colour in Start, applied as a 0.5-second colour tween
	/// so level changes fade rather than snap.
	/// </summary>
	private void SetBackgroundColor()
	{
		imgBackground.DOColor(
			Color.Lerp(
				DGSingleton<SpritePool>.Instance.backgroundColors[
					DGSingleton<GameData>.Instance.currentLevel / DGSingleton<SpritePool>.Instance
						.COLOR_PER_LEVEL %
					DGSingleton<SpritePool>.Instance.backgroundColors.Count],
				DGSingleton<SpritePool>.Instance.backgroundColors[
					(DGSingleton<GameData>.Instance.currentLevel / DGSingleton<SpritePool>.Instance
						 .COLOR_PER_LEVEL + 1) %
					DGSingleton<SpritePool>.Instance.backgroundColors.Count],
				(float) (DGSingleton<GameData>.Instance.currentLevel % DGSingleton<SpritePool>.Instance
					         .COLOR_PER_LEVEL) /
				DGSingleton<SpritePool>.Instance.COLOR_PER_LEVEL), 0.5f);
	}

	/// <summary>
	/// Removes the current level and ball after delay seconds. After a clear the shrink animation
	/// is skipped; otherwise Level.Hide shrinks the blocks over 0.3–0.6 s, which the 0.7 s delay in
	/// LevelFail lets finish. Clearing isPlaying makes the hint button open the shop until the next
	/// StartGame.
	/// </summary>
	void DestroyGame(float delay)
    {
        if (currentLevel != null) {
            if (isClear == false) {
                currentLevel.Hide();
            }
            Destroy(currentLevel.gameObject, delay);
        }

        if (ball != null) {
            Destroy(ball.gameObject, delay);
        }

        isPlaying = false;
    }

    /// <summary>
    /// The first call, whatever its argument, sends the Fb like image off-screen and hides it for
    /// the rest of the scene; DOKill stops the entry slide from Start if it is still running.
    /// </summary>
    public void SetAngleVisible(bool isVisible)
    {
        txtAngle.gameObject.SetActive(isVisible);
        if (isFbLikeVisible == true) {
            isFbLikeVisible = false;
            imgFbLike.rectTransform.DOKill();
            imgFbLike.rectTransform.DOAnchorPos(new Vector2(-1000, -1000), 1f).OnComplete(() => {
                imgFbLike.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Shows the angle counted the other way round: 90 becomes 270, and 0 becomes 360, which is
    /// mapped back to 0. The value is truncated to an integer and shown as its absolute value, so
    /// an input of 400 gives 40.
    /// </summary>
    public void SetAngle(float angle)
    {
        angle =  360 - angle;
        if (angle == 360) {
            angle = 0;
        }
        txtAngle.text = string.Format("{0}", Mathf.Abs((int) angle));
    }

    /// <summary>
    /// The hint hides as soon as the ball launches; isHintShowing stays true so another hint cannot
    /// be used in this attempt.
    /// </summary>
    public void OnBallFired()
    {
        if (isHintShowing) {
            currentLevel.hint.HideHint();
        }
    }

    public void OnBlockHit(Block block, Collision2D coll, bool isDestroy)
    {
        // linkSound counts hits since StartGame and picks a rising note, capped at
        // PIANO_SOUND_MAX; the third hit plays "Moving Vibes03".
        DGSingleton<GameData>.Instance.linkSound++;
        DGSingleton<SFXManager>.Instance.PlayEffect(string.Format("Moving Vibes{0:D2}", Mathf.Min(DGSingleton<GameData>.Instance.linkSound, Define.PIANO_SOUND_MAX)), 0f);

        if (isDestroy) {
            // Live blocks are recounted on each destroying hit; a count of zero means this hit
            // broke the last one.
            int blockLeft = 0;
            for (int i = 0; i < currentLevel.blocks.Count; i++) {
                if (currentLevel.blocks[i].isLive) {
                    blockLeft++;
                }
            }

			if (blockLeft == 0 && testLevel == null) {
				block.ShowFinishEffect();

				// The ball is slowed to 10% for 0.3 s, then eased back to full speed over 0.7 s;
				// the tween checks for null because the ball can be destroyed while it runs.
				Vector2 vel = ball.rigidBody.velocity;
				ball.rigidBody.velocity = vel * 0.1f;

				DOVirtual.Float(0.1f, 1f, 0.7f, (value) => {
					if (ball != null && ball.rigidBody != null) {
						ball.rigidBody.velocity = vel * value;
					}
				}).SetDelay(0.3f);

				ball.ShowFinish();
				GameObject objLastHit = Instantiate(DGSingleton<PrefabPool>.Instance.PREFAB_LAST_HIT, gameParent);
				objLastHit.transform.position = coll.contacts[0].point;

				// Saved progress rises only when the cleared level is the highest unlocked one;
				// replaying an earlier level leaves Level and the leaderboard unchanged.
				if (DGSingleton<GameData>.Instance.currentLevel >= DGSingleton<GameData>.Instance.Level) {
					DGSingleton<GameData>.Instance.Level += 1;
					DGSingleton<GameCenterManager>.Instance.ReportLeaderboard(Define.LEADER_BOARD_LEVEL,
						DGSingleton<GameData>.Instance.Level);
					DGSingleton<GameCenterManager>.Instance.ReportLevelAchievement(DGSingleton<GameData>.Instance.Level);
				}
				// From here currentLevel names the next level, which LevelClear's label and its
				// analytics call (currentLevel - 1) rely on.
				DGSingleton<GameData>.Instance.currentLevel++;

				GameObject objNextLevel = Instantiate(DGSingleton<PrefabPool>.Instance.GetLevelPrefab(DGSingleton<GameData>.Instance.currentLevel), levelParent);
				nextLevel = objNextLevel.GetComponent<Level>();
				// Kept inactive until LevelClear makes it current and StartGame activates it.
				objNextLevel.SetActive(false);

				GameObject objWarp = Instantiate(DGSingleton<PrefabPool>.Instance.PREFAB_WARP, gameParent);
				// The warp points along the ball's travel direction; scaling velocity by 0.1 kept
				// that direction, so the angle is unaffected. It sits at the next level's ball
				// pivot and is removed after 4.7 s.
				float angle = Mathf.Atan2(ball.rigidBody.velocity.y, ball.rigidBody.velocity.x) * Mathf.Rad2Deg;
				objWarp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle - 90));
				objWarp.transform.localPosition = nextLevel.ballPivot.localPosition;
				Destroy(objWarp, 4.7f);
			} else if (blockLeft == 0 && testLevel != null) {
				GameObject objTestLevel = Instantiate(testLevel, levelParent);
				nextLevel = objTestLevel.GetComponent<Level>();
			}
		}
    }

    /// <summary>
    /// Called by OutLine's trigger. A clear requires every block to be dead at the moment of exit;
    /// in test mode even a clear goes through LevelFail, which rebuilds the test level.
    /// </summary>
    public void OnBallExit()
    {
        if (isGameEnd == false) {
            isGameEnd = true;
            isClear = true;
            for (int i = 0; i < currentLevel.blocks.Count; i++) {
                Block block = currentLevel.blocks[i];
                if (block.isLive) {
                    isClear = false;
                    break;
                }
            }

            if (isClear && testLevel == null) {
                LevelClear();
            } else {
                LevelFail();
            }
        }
    }

    /// <summary>
    /// Runs with nextLevel already built by OnBlockHit: the old level and ball are destroyed after
    /// 3 s without the shrink animation, and at 3.5 s the next level starts.
    /// </summary>
    void LevelClear()
    {
        particleBack.SetActive(false);
        DestroyGame(3f);
        // Relies on OnBlockHit having set nextLevel when the last block broke, which holds because
        // isClear is only true with no live blocks.
        currentLevel = nextLevel;

        GameObject objWarpAwesome = Instantiate(DGSingleton<PrefabPool>.Instance.PREFAB_WARP_AWESOME, gameParent);
        // The label already shows the next level because OnBlockHit incremented currentLevel.
        objWarpAwesome.transform.Find("Text - Level To").GetComponent<Text>().text = string.Format("Lv. {0}", DGSingleton<GameData>.Instance.currentLevel);
        DOVirtual.DelayedCall(3.5f, () => {
				Destroy(objWarpAwesome, 2f);
                particleBack.SetActive(true);
                StartGame();
                
                // Review Popup
                bool isReviewShowing = false;
				// The review prompt appears once per REVIEW_POPUP_ID: the id is stored only when
				// the native prompt reports success, and when it does not, the in-game ReviewPopup
				// follows after 0.5 s. Either way the interstitial is skipped for that clear.
				if (DGSingleton<GameData>.Instance.Level >= DGSingleton<ConfigManager>.Instance.REVIEW_POPUP_LEVEL &&
					PlayerPrefs.GetInt(Define.KEY_REVIEWED_ID, 0) != DGSingleton<ConfigManager>.Instance.REVIEW_POPUP_ID) {
					if (DGSingleton<DGNative>.Instance.ShowNativeReview() == true) {
						isReviewShowing = true;
						PlayerPrefs.SetInt(Define.KEY_REVIEWED_ID, DGSingleton<ConfigManager>.Instance.REVIEW_POPUP_ID);
					}
					else {
						DOVirtual.DelayedCall(0.5f, () => {
								ShowReviewPopup(false);
							}, true);
						isReviewShowing = true;
					}
				}

				if (isReviewShowing == false) {
					// After a successful interstitial, the promo popup appears with probability
					// ADS_FREE_PROMO_SHOW_RATE percent: Range(0, 100) returns 0–99, so a rate of
					// 30 passes for 30 of the 100 values.
					DGSingleton<AdsManager>.Instance.ShowInterstitialAds(AdsManager.Placement.Game, isOk => {
							if (isOk && UnityEngine.Random.Range(0, 100) < DGSingleton<ConfigManager>.Instance.ADS_FREE_PROMO_SHOW_RATE) {
								DGPopup.Create<AdsPromoPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_ADS_PROMO, uiPopup);
							}
						});
				}
            }, true);

        if (isTutorial == true) {
            isTutorial = false;
            if (objTutorial != null) {
                Destroy(objTutorial);
            }
        }
        
        // currentLevel was advanced in OnBlockHit, so the cleared level is currentLevel - 1.
        DGSingleton<DGAnalytics>.Instance.LogLevel(DGSingleton<GameData>.Instance.currentLevel - 1, true);
    }

    /// <summary>
    /// Rebuilds the same level from its prefab (or the test level) right away, shows a ball-refresh
    /// effect at its pivot, and starts the new attempt after 1 s, while the old level shrinks and
    /// is destroyed at 0.7 s.
    /// </summary>
    void LevelFail()
    {
        DestroyGame(0.7f);

        if (testLevel != null) {
            // The copy OnBlockHit built when the test level was cleared is not used; it goes too.
            if (nextLevel != null) {
                Destroy(nextLevel.gameObject);
            }
            GameObject objTestLevel = Instantiate(testLevel, levelParent);
            currentLevel = objTestLevel.GetComponent<Level>();
            currentLevel.SetTestLevel();
        } else {
            GameObject objLevel =
                Instantiate(
                    DGSingleton<PrefabPool>.Instance.GetLevelPrefab(DGSingleton<GameData>.Instance.currentLevel),
                    levelParent);
            currentLevel = objLevel.GetComponent<Level>();
        }

        GameObject objBallRefresh = Instantiate(DGSingleton<PrefabPool>.Instance.PREFAB_BALL_REFRESH, gameParent);
        objBallRefresh.transform.localPosition = currentLevel.ballPivot.localPosition;
        Destroy(objBallRefresh, 1.5f);
		DGSingleton<SFXManager>.Instance.PlayEffect("NewBall", 0.9f);

		DOVirtual.DelayedCall(1f, () => {
				StartGame();
				
                DGSingleton<AdsManager>.Instance.ShowInterstitialAds(AdsManager.Placement.Game, isOk => {
						if (isOk && UnityEngine.Random.Range(0, 100) < DGSingleton<ConfigManager>.Instance.ADS_FREE_PROMO_SHOW_RATE) {
							DGPopup.Create<AdsPromoPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_ADS_PROMO, uiPopup);
						}
                    });
            }, true);

        animHint.Play("BBong");

        // The free-hint offer appears only when the player has no hints and a reward video is
        // ready to pay for one.
        if (DGSingleton<GameData>.Instance.HintCount == 0 && DGSingleton<AdsManager>.Instance.IsRewardVideoLoaded()) {
            btnFreeHint.SetActive(true);
        }

        if (isTutorial == true) {
            isTutorial = false;
            if (objTutorial != null) {
                Destroy(objTutorial);
            }
        }
        
        DGSingleton<DGAnalytics>.Instance.LogLevel(DGSingleton<GameData>.Instance.currentLevel, false);
    }

    public void OnClickPlay()
    {
        // The button stays up for 3.5 s; only its first tap starts the level.
        if (isPlayClicked) {
            return;
        }
        isPlayClicked = true;
        animPlay.Play("BtnPlay");
        
        if(testLevel != null)
            testLevel.SetActive(false);
        
        // StartGame waits 1.5 s for the play animation; the button itself is hidden at 3.5 s.
        DOVirtual.DelayedCall(1.5f, () => {
                StartGame();
            });

        DOVirtual.DelayedCall(3.5f, () => {
                btnPlay.SetActive(false);
            });
        
        DGSingleton<SFXManager>.Instance.PlayEffect("NewBall", 1.4f);
    }

    public void OnClickLevelMap()
    {
        DGPopup.Create<LevelPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_LEVEL_MAP, uiPopup);
    }

    /// <summary>
    /// A hint needs an attempt in progress, no hint used yet and the ball at rest; with none left
    /// it opens the shop. When not playing it also opens the shop, but during play a tap with the
    /// ball flying or a hint already used does nothing.
    /// </summary>
    public void OnClickHint()
    {
        if (isPlaying && !isHintShowing && !ball.isFlying) {
            if (DGSingleton<GameData>.Instance.HintCount > 0) {
                isHintShowing = true;
                currentLevel.hint.ShowHint();
                DGSingleton<GameData>.Instance.HintCount -= 1;
                txtHintCount.text = DGSingleton<GameData>.Instance.HintCount.ToString("N0", Define.numFormat);
                if(GoogleAnalyticsV4.getInstance() != null) {
                    GoogleAnalyticsV4.getInstance().LogEvent("Hint", DGSingleton<GameData>.Instance.currentLevel.ToString(), DGSingleton<GameData>.Instance.currentLevel.ToString(), DGSingleton<GameData>.Instance.currentLevel);
                }
                DGSingleton<DGAnalytics>.Instance.LogSpentCredits(DGSingleton<GameData>.Instance.currentLevel, "Hint", 1);
                DGSingleton<SFXManager>.Instance.PlayEffect("Hint", 0f);
            }
            else {
                DGPopup.Create<ShopPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_SHOP, uiPopup);
                DGSingleton<SFXManager>.Instance.PlayEffect("Button", 0f);
            }
        }
        else if (isPlaying == false) {
            DGPopup.Create<ShopPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_SHOP, uiPopup);
            DGSingleton<SFXManager>.Instance.PlayEffect("Button", 0f);
        }
    }

    public void OnClickSetting()
    {
        DGPopup.Create<SettingPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_SETTING, uiPopup);
    }

    public void OnClickShop()
    {
        DGPopup.Create<ShopPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_SHOP, uiPopup);
    }

    /// <summary>
    /// A watched reward video adds one hint and, if a hint could be shown right now, spends it at
    /// once; otherwise the hint stays in the count for later.
    /// </summary>
    public void OnClickFreeHint()
    {
        DGSingleton<AdsManager>.Instance.ShowRewardVideo(isOk => {
                if (isOk) {
                    DGSingleton<GameData>.Instance.HintCount += 1;
                    btnFreeHint.SetActive(false);

                    if (isPlaying && !isHintShowing && !ball.isFlying) {
                        isHintShowing = true;
                        currentLevel.hint.ShowHint();
                        DGSingleton<GameData>.Instance.HintCount -= 1;
                        if (GoogleAnalyticsV4.getInstance() != null) {
                            GoogleAnalyticsV4.getInstance().LogEvent("Hint", DGSingleton<GameData>.Instance.currentLevel.ToString(), DGSingleton<GameData>.Instance.currentLevel.ToString(), DGSingleton<GameData>.Instance.currentLevel);
                        }
                        DGSingleton<DGAnalytics>.Instance.LogSpentCredits(DGSingleton<GameData>.Instance.currentLevel, "Hint", 1);
                        DGSingleton<SFXManager>.Instance.PlayEffect("Hint", 0f);
                    }

                    txtHintCount.text = DGSingleton<GameData>.Instance.HintCount.ToString("N0", Define.numFormat);
                }
            });
    }

    public void OnClickCrossPromotion()
    {
        DGPopup.Create<CrossAdsPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_CROSS_ADS, uiPopup);
    }

    /// <summary>
    /// Opens the page in the installed app when present, otherwise in the browser.
    /// </summary>
    public void OnClickFbLike()
    {
        if (DGNative.IsFacebookAppInstalled()) {
            Application.OpenURL("fb://page/YOUR_FACEBOOK_PAGE_ID");
        }
        else {
            Application.OpenURL("https://www.facebook.com/examplegamepage");
        }
    }

    /// <summary>
    /// isNative is set on the popup only when true; otherwise the popup keeps its own default.
    /// </summary>
    public void ShowReviewPopup(bool isNative)
    {
        ReviewPopup popup = DGPopup.Create<ReviewPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_REVIEW, uiPopup);
        if (isNative) {
            popup.isNative = true;
        }
    }
    
    /// <summary>
    /// Toggles test mode: with a level loaded it destroys it and re-enables the testLevel object;
    /// with none, it instantiates testLevel, starts it at once and hides the play button. Unity's
    /// null check treats the destroyed level as null, so successive calls alternate.
    /// </summary>
    public void OnClickTest()
    {
        if (currentLevel != null) {
            testLevel.SetActive(true);
			Destroy(currentLevel.gameObject);
		} else if (currentLevel == null) {
            GameObject objTestLevel = Instantiate(testLevel, levelParent);
            currentLevel = objTestLevel.GetComponent<Level>();
            currentLevel.SetTestLevel();
            
            if(testLevel != null)
                testLevel.SetActive(false);
            
            StartGame();

            btnPlay.SetActive(false);
        }
    }

	/// <summary>
	/// Undoes the banner layout from Start by returning all three panels to zero offsets.
	/// </summary>
	public void RemoveBannerAds()
	{
        uiParent.offsetMin = new Vector2(0, 0);
        uiParent.offsetMax = new Vector2(0, 0);
        uiPopup.offsetMin = new Vector2(0, 0);
        uiPopup.offsetMax = new Vector2(0, 0);
        adsBackground.offsetMin = new Vector2(0, 0);
        adsBackground.offsetMax = new Vector2(0, 0);
	}
}
