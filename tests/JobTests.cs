using System.Collections.Generic;

// One test for each job of shared/JOBS.md, run from where the job starts.
public class JobTests : GameTest {
    /// <summary>
    /// LINQ Single throws unless exactly one object has the name, so it also checks that the name
    /// is unique.
    /// </summary>
    private static GameObject Single(string name) { return Engine.Objects.Single(obj => obj.name == name); }

    [Fact]
    public void J01_AppStart() {
        PlayerPrefs.SetInt("currentTheme", 4);
        PlayerPrefs.SetInt("sounds", 0);
        Start(tutorial: true);
        // The default of -1 tells a missing key apart from 0, so each key must have been written
        // by the start; themes 1 is bit 0, theme 1 only.
        Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { "rated", "themes", "noads", "tutorialPassed" }.Select(key => PlayerPrefs.GetInt(key, -1)));
        Assert.Equal(-15f, PlayerPrefs.GetFloat("f_gravity"));
        Assert.Equal(4, GameManager.CurrentTheme);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Shown("soundsOffButton") && !Shown("soundsOnButton"));
        Assert.True(Find("mainTheme").GetComponent<AudioSource>().isPlaying);
        Assert.Contains("Play Games activated", Output);
        Assert.Contains("user authenticated", Output);
        // Private static fields are read by reflection. WithID gives null for an id the store does
        // not know, so this counts the listed products that the store registered.
        var store = (IStoreController)typeof(IAPurchases).GetField("storeController", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var products = (List<string>)typeof(IAPurchases).GetField("products", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Equal(21, products.Count(id => store.products.WithID(id) != null));
    }

    [Fact]
    public void J02_LocalizedTexts() {
        Start();
        Assert.Equal(new[] { "Play", "Sound", "Unlock all", "No", "ads", "Score", "A free theme for you", "to put a bumper under the ball", "Later" },
            new[] { "playButtonText", "soundsOffButtonText", "unlockAllButtonText", "noAdsTextPrimary", "noAdsTextSecondary", "scoreHeader",
                "unlockTextFirst", "message1b", "rateLaterButtonText" }.Select(Text));
    }

    [Fact]
    public void J03_StartAGame() {
        Start();
        // The camera is moved off its start so the next check proves StartGame puts it back.
        Camera.main.transform.position = new Vector3(0, 30, -10);
        Run("click GameManager StartGame", "wait 0.1");
        Assert.Equal(-15f, Physics2D.gravity.y);
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        // The left wall sits at 2% of the viewport width, compared to three decimals.
        Assert.Equal(Camera.main.ViewportToWorldPoint(new Vector3(0.02f, 0)).x, Find("LeftWall").transform.position.x, 3);
        Assert.Equal("0", Text("headerScoreText"));
        Assert.Equal("Graphics/Themes/Balls/1", GameManager.Ball.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Find("gameplayTheme").GetComponent<AudioSource>().isPlaying);
        Assert.Contains("play characterStart (Sounds/1)", Output);
        Assert.Equal("Graphics/Themes/Backgrounds/1F", Find("Backgrounds").GetComponentsInChildren<SpriteRenderer>()[0].sprite.name);
    }

    [Fact]
    public void J04_SlingTheBall() {
        Start();
        Run("click GameManager StartGame", "down 360 384", "move 360 0");
        // 37 dots are created but only 36 are active while aiming.
        Assert.Equal(36, Engine.Objects.Count(obj => obj.name == "Dot(Clone)" && obj.activeSelf));
        Assert.Contains("new: Dot(Clone) x 37", Output);
        // A pull this long is capped: the sling point ends 1.5 units from the ball.
        Assert.Equal(1.5f, Vector3.Distance(GameManager.Ball.GetComponent<BallController>().SlingPosition, GameManager.Ball.transform.position), 3);
        Run("up", "wait 0.04");
        // The ClampVelocity test caps upward speed at 25, so a full pull launches at nearly that.
        Assert.InRange(Ball.velocity.y, 24f, 25f);
        Assert.DoesNotContain(Engine.Objects, obj => obj.name == "Dot(Clone)");
        Assert.Contains("gone: Dot(Clone) x 37", Output);
        Run("wait 1.5");
        float height = GameManager.Ball.transform.position.y;
        Assert.Equal(((int)height).ToString(), Text("headerScoreText"));
        // The score is the integer part of the ball's height, and the camera trails about 3 units
        // below the ball.
        Assert.InRange(Camera.main.transform.position.y, height - 3.1f, height - 2.9f);
        Assert.Equal(new[] { 0f, 10f, 20f }, Find("Backgrounds").GetComponentsInChildren<SpriteRenderer>().Select(segment => segment.transform.position.y));
        // A short pull: the last dot shows where the ball is 36 steps after the launch.
        Session.Start();
        Run("click GameManager StartGame", "down 360 384", "move 360 320");
        // The smallest dot marks the far end of the aiming path.
        Vector3 last = Engine.Objects.Where(obj => obj.name == "Dot(Clone)").OrderBy(dot => dot.transform.localScale.x).First().transform.position;
        Run("up", "wait 0.72");
        // 36 steps of 0.02 s make the 0.72 s waited, so each dot is one such step ahead of the
        // last.
        Assert.InRange(Vector3.Distance(last, GameManager.Ball.transform.position), 0f, 0.2f);
    }

    [Fact]
    public void J05_PlaceABumper() {
        Start();
        Launch();
        Run("wait 0.5");
        Assert.False(Shown("SafeLine"));
        // At 1.6 s the ball is falling; a touch anywhere shows the safe line and creates a bumper.
        Run("wait 1.1", "down 200 600");
        Assert.True(Shown("SafeLine"));
        GameObject bumper = Single("Bumper(Clone)");
        // The bumper sits on the line at screen height 192, not at the touch height of 600.
        Assert.InRange(bumper.transform.position.y - Camera.main.ScreenToWorldPoint(new Vector3(0, 192)).y, -0.1f, 0.1f);
        Assert.Equal(0.3f, bumper.GetComponent<SpriteRenderer>().color.a);
        Assert.Matches(@"look Bumper\(Clone\): Graphics/Bumpers/Bumper[123]_0, alpha 0.3", Output);
        // While held, the bumper is a see-through ghost with no collider.
        Assert.False(bumper.GetComponent<CircleCollider2D>().enabled);
        Run("move 500 600");
        // Dragging moves the bumper only sideways, following the pointer's x.
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(500, 0)).x, bumper.transform.position.x, 3);
        Run("up");
        Assert.True(bumper.GetComponent<SpriteRenderer>().color.a == 1 && bumper.GetComponent<CircleCollider2D>().enabled);

        // Released too close to the falling ball: no bumper
        Run("click GameManager StartGame", "down 360 384", "move 360 0", "up", "wait 2");
        // Waits in 0.02 s steps until the ball is within 0.9 units of the bumper line.
        while (GameManager.Ball.transform.position.y > Camera.main.ScreenToWorldPoint(new Vector3(0, 192)).y + 0.9f) {
            Run("wait 0.02");
        }
        Run("down 360 600", "up", "wait 0.02");
        Assert.DoesNotContain(Engine.Objects, obj => obj.name == "Bumper(Clone)");
    }

    [Fact]
    public void J06_BounceOnABumper() {
        Start();
        Launch();
        // The ball went straight up from x 360, so this bumper is centred under it.
        Run("wait 1.6", "down 360 600", "up");
        GameObject bumper = Single("Bumper(Clone)");
        Run("wait 1");
        Assert.Contains("play perfectHit", Output);
        // A centred hit plays perfectHit, turns on the trail and sends the ball up at more than
        // 20.
        Assert.True(GameManager.Ball.GetComponent<TrailRenderer>().enabled && Ball.velocity.y > 20);
        Assert.EndsWith("_1", bumper.GetComponent<SpriteRenderer>().sprite.name);
        Assert.DoesNotContain(Engine.Objects, obj => obj.name == "Coin(Clone)");
        Run("wait 0.3");
        // Half a second after the hit the bumper has been destroyed.
        Assert.True(bumper == null);

        // A bumper at x 400 is off centre: plain bumperHit sound and no trail.
        Run("wait 1.6", "down 400 600", "up", "wait 1");
        Assert.Contains("play bumperHit", Output);
        Assert.False(GameManager.Ball.GetComponent<TrailRenderer>().enabled);
        Run("wait 1");
        Assert.Equal(1, Field(Get<GameManager>(), "coinsCollected"));
        Assert.Contains("play wallBounce", Output);
        // Climbed past the third segment: the lowest one is gone
        float[] segments = Find("Backgrounds").GetComponentsInChildren<SpriteRenderer>().Select(segment => segment.transform.position.y).ToArray();
        // Still three segments, so one was added on top as the bottom one went.
        Assert.True(segments.Length == 3 && segments[0] > 0);
    }

    [Fact]
    public void J07_CollectCoins() {
        Start();
        Launch();
        Run("wait 0.1");
        // Calls the spawn handler at once instead of waiting for it, so exactly one coin appears
        // in the ball's path.
        Find("Managers").SendMessage("OnCoinsSpawn", SendMessageOptions.DontRequireReceiver);
        Assert.Single(Engine.Objects, obj => obj.name == "Coin(Clone)");
        Run("wait 0.5");
        Assert.Contains("play coinSound", Output);
        Assert.DoesNotContain(Engine.Objects, obj => obj.name == "Coin(Clone)");
        Assert.Equal(1, Field(Get<GameManager>(), "coinsCollected"));
    }

    [Fact]
    public void J08_Tutorial() {
        Start(tutorial: true);
        // An 84-pixel pull is too short: the first message stays and the ball stays frozen.
        Run("click GameManager StartGame", "down 360 384", "move 360 300", "up");
        Assert.True(Shown("tutorialMessage1") && Ball.isKinematic);
        // A 192-pixel pull is long enough and moves the tutorial on.
        Run("down 360 384", "move 360 192", "up", "wait 2");
        Assert.True(Shown("tutorialMessage2") && !Shown("tutorialMessage1") && Ball.isKinematic);
        // A touch at x 100, away from the ball's column, does not count.
        Run("down 100 600", "up");
        Assert.True(Shown("tutorialMessage2"));
        Run("down 360 600", "up", "wait 1.5");
        Assert.True(Shown("tutorialMessage3") && !Shown("tutorialMessage2") && Ball.isKinematic);
        Run("down 360 600", "up", "wait 2");
        Assert.True(Shown("tutorialMessage4") && !Shown("tutorialMessage3") && Ball.isKinematic && !GameManager.InputLocked);
        Run("down 360 600", "up");
        // The last tap ends the tutorial: ball free, manager disabled.
        Assert.False(Shown("tutorialMessage4") || Ball.isKinematic || Get<TutotialManager>().enabled);
    }

    [Fact]
    public void J09_GameOver() {
        Start();
        PlayerPrefs.SetInt("best", 100);
        Launch();
        Run("wait 1.5");
        // The header score is read at the ball's peak, before it falls.
        string score = Text("headerScoreText");
        Run("wait 2.5");
        Assert.False(GameManager.IsGameRunning);
        Assert.Contains("play gameOver", Output);
        Assert.True(Find("mainTheme").GetComponent<AudioSource>().isPlaying && Shown("gameOverScreen"));
        // The game over score counts up, so it is still short of the final score here.
        Assert.InRange(int.Parse(Text("scoreText")), 1, int.Parse(score) - 1);
        Run("wait 1");
        // With speed 25 and gravity 15 a launch peaks near 25²/30 ≈ 20.8, so the best of 100
        // stays.
        Assert.Equal(new[] { score, "100" }, new[] { Text("scoreText"), Text("bestText") });
        Assert.Contains("leaderboard: score " + score, Output);
        Assert.Contains("analytics: score Score=" + score + ", Coins=0", Output);
        Assert.Contains("cross-promotion shown", Output);
    }

    [Fact]
    public void J10_Revive() {
        Start();
        ShortGame();
        // The second game ends on the revive offer instead of the game over screen.
        ShortGame();
        Assert.True(Shown("reviveScreen") && !Shown("gameOverScreen"));
        Run("click ReviveScreen ShowReviveAd");
        Assert.Contains("ad: video shown", Output);
        // The countdown starts at 3 with the ball frozen, and drops one per second.
        Assert.True(Shown("reviveCountdown") && Text("reviveCountdown") == "3" && Ball.isKinematic);
        Run("wait 1.1");
        Assert.Equal("2", Text("reviveCountdown"));
        Run("wait 2.2");
        Assert.True(!Shown("reviveCountdown") && Ball.velocity.y > 0 && !Ball.isKinematic);
        // Private field: a revived game gets a bumper.
        Assert.True((bool)Field(Get<BumperManager>(), "reviveBumperAvailable"));
    }

    [Fact]
    public void J11_FreeCoins() {
        Start();
        ShortGame();
        // The wait lets the coin counter finish.
        Run("click FreeCoinsButton OnClick", "wait 1.1");
        Assert.Contains("ad: video shown", Output);
        Assert.Equal(25, PlayerPrefs.GetInt("coins"));
        Assert.Equal("25", Text("coinsText"));
        // The button hides after one use.
        Assert.False(Shown("freeCoinsButton"));
    }

    [Fact]
    public void J12_UnlockATheme() {
        Start();
        // 80 plus the 25 free coins is 105; 5 are left below, so a theme costs 100.
        PlayerPrefs.SetInt("coins", 80);
        ShortGame();
        Run("click FreeCoinsButton OnClick", "wait 1.1");
        int theme = GameManager.CurrentTheme;
        // The app switches to the newly unlocked theme.
        Assert.True(theme != 1 && ThemeHelper.IsThemeUnlocked(theme));
        Assert.Equal(5, PlayerPrefs.GetInt("coins"));
        Assert.True(Shown("themeUnlockScreen") && !Shown("gameOverScreen"));
        Assert.Equal(Find("theme" + theme).GetComponent<ThemeButton>().ThemeName, Text("themeName"));
        Assert.Equal("Graphics/Themes/Balls/" + theme, Find("rewardBall").GetComponent<Image>().sprite.name);

        // The capsule machine's Animator flags show which stage the unlock animation is in.
        Animator machine = Find("machine").GetComponent<Animator>();
        Run("click ThemeUnlockAnimation StartAnimation");
        Assert.True(machine.GetBool("IsShaking"));
        Run("wait 3.1");
        Assert.True(!machine.GetBool("IsShaking") && Shown("unlockBall") && Shown("mask"));
        // The capsule's animation events are fired by hand, in order.
        Run("click unlockBall MovingEvent", "click unlockBall SoundPlay", "click unlockBall OpeningEvent");
        Assert.True(machine.GetBool("IsFading") && !Shown("mask") && Shown("rewardBall"));
        Assert.Contains("play openingSound", Output);
        // A tap during the fade, then the fade's end event.
        Run("down 360 600", "up", "click unlockBall FadedEvent");
        Assert.Equal(1, Find("unlockBall").GetComponent<Animator>().speed);
        Assert.True(Shown("okButton") && !Shown("unlockBall"));
    }

    [Fact]
    public void J13_ChooseATheme() {
        // Bits 0 and 2: themes 1 and 3 are owned.
        PlayerPrefs.SetInt("themes", 1 | 4);
        Start();
        Transform slider = Find("themeSlider").transform;
        Run("click themeSelectionScreen SetActive true", "wait 0.1");
        Assert.True(Text("themeLabel") == "Pinball" && Shown("selectedImage") && !Shown("equipButton") && !Shown("buyButton"));
        // From 360 the drag leaves the slider at -100, and it snaps to -40. That is two steps of
        // 200 on from theme 1, which is theme 3.
        Run("drag themeSlider -460", "wait 1");
        Assert.Equal(-40, slider.localPosition.x, 3);
        Assert.True(Text("themeLabel") == "The Ring" && Shown("equipButton") && !Shown("selectedImage") && !Shown("buyButton"));
        Assert.Contains("play characterStart (Sounds/3)", Output);
        // The owned, centred theme is drawn at full colour and its neighbour dimmed to 0.25.
        Assert.True(Find("theme2").GetComponent<Image>().color.r == 0.25f && Find("theme3").GetComponent<Image>().color.r == 1);
        Assert.Equal("Graphics/Themes/Backgrounds/3F", Find("realBackground").GetComponent<Image>().sprite.name);
        Run("click ThemeSliderController Equip", "wait 0.02");
        Assert.True(GameManager.CurrentTheme == 3 && Shown("selectedImage"));
        // Theme 1 again, and the slider recentres on it at 360.
        Run("click GameManager SetTheme 1", "click ThemeSliderController CenterOnSelected");
        Assert.Equal(360, slider.localPosition.x, 3);
        // A drag of -190 from 360 snaps to 160, one step on: theme 2, not owned, so the buy button
        // shows.
        Run("drag themeSlider -190", "wait 0.5");
        Assert.True(Text("themeLabel") == "Can'ya East Vest" && Shown("buyButton") && !Shown("equipButton"));
    }

    [Fact]
    public void J14_Buy() {
        Start();
        // The store refuses each purchase.
        Run("click IAPurchases BuyAll", "click IAPurchases BuyNoAds", "click themeSelectionScreen SetActive true", "wait 0.1");
        // One 200 step moves to theme 2, whose product is canyaeastvest.
        Find("themeSlider").transform.localPosition -= new Vector3(200, 0);
        Run("wait 0.1", "click ThemeSliderController Buy");
        foreach (string product in new[] { "unlockallcharacters", "noads", "canyaeastvest" }) {
            Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + product + "'", Output);
        }
        Assert.True(PlayerPrefs.GetInt("themes") == 1 && PlayerPrefs.GetInt("noads") == 0);
        // A completed purchase is fed in directly.
        Get<IAPurchases>().ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("canyaeastvest", ProductType.NonConsumable), true)));
        Assert.True(ThemeHelper.IsThemeUnlocked(2));
    }

    [Fact]
    public void J15_InterstitialAds() {
        Start();
        ShortGame();
        ShortGame();
        // No interstitial in the first two games.
        Assert.DoesNotContain("interstitial", Output);
        ShortGame();
        Assert.Contains("ad: interstitial YOUR_ADMOB_INTERSTITIAL_UNIT_ID loaded", Output);
        Assert.Contains("ad: interstitial YOUR_ADMOB_INTERSTITIAL_UNIT_ID shown", Output);
        // Ads are turned off, so three more games add no interstitial.
        PlayerPrefs.SetInt("noads", 1);
        ShortGame();
        ShortGame();
        ShortGame();
        Assert.Single(Output.Split('\n'), line => line.Contains("interstitial") && line.Contains("shown"));
    }

    [Fact]
    public void J16_SoundOption() {
        // Two runs of the start that keep their saved data in one file
        string saved = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // Session.Main reads its commands from standard input and keeps PlayerPrefs in the file it
        // is given.
        Console.SetIn(new StringReader("click soundsOnButton OnClick false"));
        Session.Main(new[] { saved });
        Assert.True(AudioListener.volume == 0 && PlayerPrefs.GetInt("sounds") == 0);
        Assert.Contains("sound: volume 0", Output);
        // Memory is cleared, so only the file can restore the sound setting at the next run.
        PlayerPrefs.DeleteAll();
        AudioListener.volume = 1;
        Console.SetIn(new StringReader(""));
        Session.Main(new[] { saved });
        File.Delete(saved);
        Assert.True(AudioListener.volume == 0 && Shown("soundsOffButton") && !Shown("soundsOnButton"));
        Run("click soundsOffButton OnClick true");
        Assert.True(AudioListener.volume == 1 && PlayerPrefs.GetInt("sounds") == 1);
    }

    [Fact]
    public void J17_RateUsPopup() {
        Start();
        // Later keeps rated at 0; Yes and No both set it to 1, and only Yes opens the URL.
        Run("click rateUsPopup SetActive true", "click RateUsPopup OnClickLater");
        Assert.True(!Shown("rateUsPopup") && PlayerPrefs.GetInt("rated") == 0);
        Run("click rateUsPopup SetActive true", "click RateUsPopup OnClickYes");
        Assert.True(!Shown("rateUsPopup") && PlayerPrefs.GetInt("rated") == 1);
        Assert.Contains("open URL: YOUR_RATE_US_URL", Output);
        PlayerPrefs.SetInt("rated", 0);
        Run("click rateUsPopup SetActive true", "click RateUsPopup OnClickNo");
        Assert.True(!Shown("rateUsPopup") && PlayerPrefs.GetInt("rated") == 1);
    }

    [Fact]
    public void J18_Leaderboards() {
        Start();
        Run("click leaderboardsButton OnClick", "click gameOverLeaderboardsButton OnClick");
        // Both leaderboard buttons open the same UI.
        Assert.Equal(2, Output.Split('\n').Count(line => line.Contains("leaderboard: UI shown")));
    }

    [Fact]
    public void J19_Analytics() {
        Start();
        Run("click AnalyticsEvents EventPlayButtonPressed", "click AnalyticsEvents EventThemeSelect Pinball");
        Assert.Contains("analytics: startedGame", Output);
        Assert.Contains("analytics: themeSelect Theme=Pinball", Output);
    }

    [Fact]
    public void J20_TitleBall() {
        Start();
        Image ball = Find("titleBall").GetComponent<Image>();
        // Entering WaitAnimation gives the title ball a random ball sprite from 1 to 20.
        Run("click titleBall Play WaitAnimation", "wait 0.02");
        Assert.InRange(int.Parse(ball.sprite.name.Replace("Graphics/Themes/Balls/", "")), 1, 20);
        Assert.Contains("look titleBall: " + ball.sprite.name + ", alpha 1", Output);
        ball.sprite = null;
        Run("wait 0.1");
        // The sprite is set only on entering that state, so a cleared sprite stays null.
        Assert.Null(ball.sprite);
        Run("click titleBall Play TitleAnimation", "wait 0.02", "click titleBall Play WaitAnimation", "wait 0.02");
        Assert.NotNull(ball.sprite);
    }

    [Fact]
    public void J21_ButtonPressLook() {
        Start();
        RectTransform label = Find("playButtonText").GetComponent<RectTransform>();
        var heights = new List<float>();
        foreach (string method in new[] { "OnPointerDown", "OnPointerExit", "OnPointerEnter", "OnPointerUp", "OnPointerEnter" }) {
            Run("click playButton " + method);
            heights.Add(label.anchoredPosition.y);
        }
        // Pressing lowers the label from 10 to 9.1 and leaving restores it. Re-entering while
        // pressed lowers it again. Entering with no press leaves it at 10.
        Assert.Equal(new[] { 9.1f, 10, 9.1f, 10, 10 }, heights);
        Assert.Contains("moved playButtonText: height 9.1", Output);
    }

    [Fact]
    public void J22_ButtonSound() {
        Start();
        Run("click SoundsManager PlayButtonSound");
        Assert.Contains("sound: play buttonSound", Output);
    }
}
