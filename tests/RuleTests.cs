/*
 * These tests check the counts, thresholds and bit masks behind the jobs, mostly by calling game
 * methods directly, not through pointer input. Games ends each game at once, so whole games can be
 * counted without physics. Buy feeds completed purchases straight into IAPurchases. The theories
 * and loops walk values up to the point where a rule changes.
 */
using System.Globalization;
using System.Xml.Linq;
using Bumperball.UI.GameOver;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest {
    // Games that end at once; a revive offer is turned down.
    private static void Games(int count) {
        // Each pass ends on the game over screen: when a revive is offered, it is closed and
        // GameOver is called once more.
        for (int i = 0; i < count; i++) {
            Run("click gameOverScreen SetActive false", "click GameManager StartGame");
            Get<GameManager>().GameOver();
            if (Shown("reviveScreen")) {
                Run("click reviveScreen SetActive false");
                Get<GameManager>().GameOver();
            }
        }
    }

    private static void Buy(string product) {
        Get<IAPurchases>().ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(product, ProductType.NonConsumable), true)));
    }

    [Fact]
    public void ClampVelocityScalesBackPastEachLimit() {
        Start();
        Run("click GameManager StartGame");
        BallController ball = GameManager.Ball.GetComponent<BallController>();
        // Each vector is scaled by one factor, so its direction holds: (10,2) is halved for x
        // limit 5, (2,50) halved for y limit 25. (-10,-40) is quartered, as downward limit 10
        // needs more than x's half.
        Assert.Equal(new Vector2(5, 1), ball.ClampVelocity(new Vector2(10, 2)));
        Assert.Equal(new Vector2(1, 25), ball.ClampVelocity(new Vector2(2, 50)));
        Assert.Equal(new Vector2(-2.5f, -10), ball.ClampVelocity(new Vector2(-10, -40)));
        Assert.Equal(new Vector2(3, 4), ball.ClampVelocity(new Vector2(3, 4)));
    }

    [Fact]
    public void UnlockingSetsOneThemeAndAllNeedsTwenty() {
        Start();
        ThemeHelper.UnlockTheme(5);
        // Theme n is bit n-1: theme 5 is 1 << 4, and theme 1 stays set.
        Assert.Equal(1 | 1 << 4, PlayerPrefs.GetInt("themes"));
        for (int id = 2; id <= 19; id++) {
            ThemeHelper.UnlockTheme(id);
        }
        // Nineteen themes are not all of them; the twentieth fires achievement 9.
        Assert.False(ThemeHelper.IsAllThemesUnlocked());
        Assert.DoesNotContain("ID_9", Output);
        ThemeHelper.UnlockTheme(20);
        Assert.True(ThemeHelper.IsAllThemesUnlocked());
        Assert.Contains("achievement: YOUR_ACHIEVEMENT_ID_9", Output);
    }

    [Theory]
    [InlineData(49, true, "")]
    [InlineData(750, false, "0123")]
    [InlineData(750, true, "01234")]
    public void ScoreAchievements(int score, bool reviveUsed, string unlocked) {
        Start();
        int before = Output.Length;
        Achievements.CheckGameAchievments(score, reviveUsed);
        // Only output written after this start counts. The character after the id prefix is each
        // achievement's digit, so "0123" means ids 0 to 3.
        Assert.Equal(unlocked, string.Concat(Output.Substring(before).Split('\n').Where(line => line.StartsWith("achievement")).Select(line => line["achievement: YOUR_ACHIEVEMENT_ID_".Length])));
    }

    [Fact]
    public void BestIsKeptAndPoorGamesBringTheTutorialBack() {
        Start();
        GameOverScreenAnimator screen = Get<GameOverScreenAnimator>();
        screen.SetScore(50);
        screen.SetScore(45);
        // The best keeps the higher score.
        Assert.Equal(50, PlayerPrefs.GetInt("best"));
        for (int i = 0; i < 4; i++) {
            screen.SetScore(40);
        }
        screen.SetScore(41);
        for (int i = 0; i < 4; i++) {
            screen.SetScore(10);
        }
        // After 40s, a 41 and four 10s the tutorial is still passed; the fifth 10 in a row resets
        // it.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialPassed"));
        screen.SetScore(10);
        Assert.Equal(0, PlayerPrefs.GetInt("tutorialPassed"));
    }

    [Fact]
    public void CoinsReachingTheCostUnlockATheme() {
        Start();
        PlayerPrefs.SetInt("coins", 90);
        Run("click gameOverScreen SetActive true");
        UIManager.SetGameOverCoins(9);
        Run("wait 1.1");
        // 90 plus 9 is 99, one short of the cost of 100, so nothing unlocks.
        Assert.True(PlayerPrefs.GetInt("coins") == 99 && PlayerPrefs.GetInt("themes") == 1 && Shown("gameOverScreen"));
        UIManager.SetGameOverCoins(1);
        // Retry is locked while the counter runs and is freed once the 100 coins buy a theme.
        Assert.False(Find("retryButton").GetComponent<Button>().interactable);
        Run("wait 1.1");
        Assert.True(PlayerPrefs.GetInt("coins") == 0 && PlayerPrefs.GetInt("themes") != 1 && Shown("themeUnlockScreen"));
        Assert.True(Find("retryButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ReviveIsOfferedOnEvenGamesOnce() {
        Start();
        Games(1);
        Run("click gameOverScreen SetActive false", "click GameManager StartGame");
        Get<GameManager>().GameOver();
        // The second game offers a revive; a second GameOver in the same game goes to the game
        // over screen.
        Assert.True(Shown("reviveScreen") && !Shown("gameOverScreen"));
        Get<GameManager>().GameOver();
        Assert.True(Shown("gameOverScreen"));
    }

    [Fact]
    public void RateUsEveryFifthGameUntilRated() {
        Start();
        Games(4);
        Assert.False(Shown("rateUsPopup"));
        Games(1);
        Assert.True(Shown("rateUsPopup"));
        Run("click RateUsPopup OnClickNo");
        // After No, five more games bring no popup.
        Games(5);
        Assert.False(Shown("rateUsPopup"));
    }

    [Fact]
    public void CrossPromotionAfterTheFirstGameOnceTheTutorialIsPassed() {
        Start(tutorial: true);
        Games(1);
        Assert.DoesNotContain("cross-promotion", Output);
        // The tutorial game passed the tutorial, so this restart starts without it.
        Session.Start();
        Games(2);
        Assert.Single(Output.Split('\n'), line => line.Contains("cross-promotion"));
    }

    [Fact]
    public void FreeThemeAfterTheTutorialGame() {
        Start(tutorial: true);
        Games(1);
        Assert.True(PlayerPrefs.GetInt("freeTheme") == 1 && PlayerPrefs.GetInt("tutorialPassed") == 1);
        // The tutorial game grants a free theme and locks retry until it is taken.
        Assert.False(Find("retryButton").GetComponent<Button>().interactable);
        Run("click FreeCoinsButton OnClick", "wait 1.1");
        Assert.True(Shown("themeUnlockScreen") && Shown("unlockTextFirst") && !Shown("unlockTextDef"));
        Assert.Equal(2, PlayerPrefs.GetInt("freeTheme"));
        Games(1);
        Run("click FreeCoinsButton OnClick", "wait 1.1");
        // The second free coins are only 25, so just the two themes are owned.
        Assert.Equal(2, Enumerable.Range(1, 20).Count(ThemeHelper.IsThemeUnlocked));
    }

    [Fact]
    public void CompletedPurchasesUnlockTheirContent() {
        Start();
        Buy("thering");
        // thering is bit 2, theme 3.
        Assert.Equal(1 | 1 << 2, PlayerPrefs.GetInt("themes"));
        Buy("unlockallcharacters");
        // Unlocking all themes does not remove ads.
        Assert.True(ThemeHelper.IsAllThemesUnlocked() && PlayerPrefs.GetInt("noads") == 0);
        Buy("noads");
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
    }

    [Fact]
    public void LanguageWithoutAFileFallsBackToEnglish() {
        // The French system language falls back to English text.
        Application.systemLanguage = SystemLanguage.French;
        Start();
        Assert.Equal("Play", Text("playButtonText"));
    }

    [Fact]
    public void SettingsLandWithTheirTypes() {
        Start();
        foreach (XElement setting in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Settings.xml")).Root.Elements()) {
            string key = setting.Name.LocalName;
            // Keys starting with f_ are floats in invariant culture; every other key is an int.
            if (key.StartsWith("f_")) {
                Assert.Equal(float.Parse(setting.Value, CultureInfo.InvariantCulture), PlayerPrefs.GetFloat(key));
            } else {
                Assert.Equal(int.Parse(setting.Value), PlayerPrefs.GetInt(key));
            }
        }
    }
}
