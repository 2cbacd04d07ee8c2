// The start's scene: Unity would load it from a scene file; here it is built in code, every object that the
// scripts' serialized fields name, with the components the code takes from it and the fields set as Unity's
// serializer would. As after a fresh install, only the title screen shows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Bumperball;
using Bumperball.Controllers;
using Bumperball.Manager;
using Bumperball.Managers;
using Bumperball.Misc;
using Bumperball.Services;
using Bumperball.UI;
using Bumperball.UI.GameOver;
using Bumperball.UI.Options;
using Bumperball.UI.RateUs;
using Bumperball.UI.Revive;
using Bumperball.UI.ThemeSelection;
using Bumperball.UI.ThemeUnlock;
using Bumperball.UI.Title;

namespace Host {
    public static class Scene {
        /// <summary>
        /// Find searches only Engine.Objects, which no longer holds prefabs because Engine.Prefab
        /// removes them. So a name such as "Ball" matches a spawned copy, never the template, and
        /// the first match in creation order is returned, or null. Get&lt;T&gt; likewise returns
        /// the first component of type T on any scene object, or null when none has one.
        /// </summary>
        public static GameObject Find(string name) { return Engine.Objects.FirstOrDefault(obj => obj.name == name); }
        public static T Get<T>() { return Engine.Objects.Select(obj => obj.GetComponent<T>()).FirstOrDefault(component => component != null); }

        /// <summary>
        /// The new object's local position is zero, and SetParent with worldPositionStays false
        /// keeps it so, which makes a child start exactly at its parent's position.
        /// </summary>
        private static GameObject Make(string name, GameObject parent, params Type[] types) {
            GameObject obj = new GameObject(name, types);
            if (parent != null) {
                obj.transform.SetParent(parent.transform, false);
            }
            return obj;
        }

        /// <summary>
        /// Appending RectTransform makes the GameObject constructor use a RectTransform as the
        /// object's transform instead of a plain Transform; it is not added as a second component.
        /// </summary>
        private static GameObject UI(string name, GameObject parent, params Type[] types) {
            return Make(name, parent, types.Append(typeof(RectTransform)).ToArray());
        }

        /// <summary>
        /// Objects hidden here before the first Engine.Frame are skipped by Engine.Wake, so their
        /// behaviours get no Awake or Start until something shows them with SetActive(true).
        /// </summary>
        private static GameObject Hidden(GameObject obj) {
            obj.SetActive(false);
            return obj;
        }

        private static AudioSource Sound(string name, GameObject parent) {
            // The name serves both as the object's name and as the clip's resource path:
            // Sound("animaSound", unlock) loads Sounds/animaSound.
            AudioSource source = Make(name, parent, typeof(AudioSource)).GetComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>("Sounds/" + name);
            return source;
        }

        private static Text Label(string name, GameObject parent) { return UI(name, parent, typeof(Text)).GetComponent<Text>(); }

        /// <summary>
        /// Looks up an already existing object by name, so it works only for labels made earlier.
        /// An unknown name gives null from Find, and the GetComponent call then throws
        /// NullReferenceException.
        /// </summary>
        private static Text Text(string name) { return Find(name).GetComponent<Text>(); }

        // A button with its labels (by default one, named after it), the text moving down while pressed.
        private static GameObject Button(GameObject parent, string name, params string[] labels) {
            // Each label starts at anchored height 10, the value Session's report compares against
            // when it prints a moved line for a button's text.
            GameObject button = UI(name, parent, typeof(Image), typeof(Button), typeof(TextOffsetOnPress));
            // With no label names given, one label called name + "Text" is made, so playButton
            // gets playButtonText. noAdsButton instead gets the two labels noAdsTextPrimary and
            // noAdsTextSecondary, the exact names LocalizationLoader's groups look up below.
            foreach (string label in labels.Length == 0 ? new[] { name + "Text" } : labels) {
                Label(label, button).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10);
            }
            return button;
        }

        private static FieldInfo Field(object target, string name) {
            // GetField sees the type's own public and private instance fields but not private
            // fields declared in a base class. A name it cannot find gives null, and Wire then
            // throws NullReferenceException.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        // Sets serialized fields: name, value, name, value...
        private static T Wire<T>(T target, params object[] fields) {
            // Arguments are read two at a time as name/value pairs: Wire(x, "a", 1, "b", obj) sets
            // x.a = 1 and x.b = obj. An odd count makes fields[i + 1] throw
            // IndexOutOfRangeException, and a value that does not fit the field's type makes
            // SetValue throw ArgumentException.
            for (int i = 0; i < fields.Length; i += 2) {
                Field(target, (string)fields[i]).SetValue(target, fields[i + 1]);
            }
            return target;
        }

        // A serializable group of LocalizationLoader's texts: field, object name, field, object name...
        private static void Texts(LocalizationLoader loader, string group, params string[] fields) {
            // Activator with nonPublic true builds the group even when its class has no public
            // constructor. The group is filled first and then stored in the loader. For example,
            // Texts(loader, "scoreHeaderText", "header", "scoreHeader") sets a new group's header
            // to the Text on object scoreHeader.
            object texts = Activator.CreateInstance(Field(loader, group).FieldType, true);
            for (int i = 0; i < fields.Length; i += 2) {
                Wire(texts, fields[i], Text(fields[i + 1]));
            }
            Wire(loader, group, texts);
        }

        // A new scene; PlayerPrefs are kept, as between runs of the game.
        public static void Build() {
            // Clearing resets objects, coroutines, pending destroys, time, physics and input, so
            // every build starts at time 0 with nothing left from an earlier one.
            Engine.Clear();
            Screen.width = 720;
            Screen.height = 1280;

            // Settings made on these templates carry over to every copy Instantiate makes, because
            // the host's Clone copies all component fields. Examples are the ball's kinematic body
            // and disabled trail, and the coin's trigger collider.
            GameObject dot = Engine.Prefab(Make("Dot", null, typeof(SpriteRenderer)));
            GameObject ball = Make("Ball", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(TrailRenderer), typeof(BallController));
            ball.tag = "Player";
            ball.GetComponent<Rigidbody2D>().isKinematic = true;
            ball.GetComponent<TrailRenderer>().enabled = false;
            Wire(ball.GetComponent<BallController>(), "dotPrefab", dot);
            Engine.Prefab(ball);
            GameObject bumper = Engine.Prefab(Make("Bumper", null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Bumper)));
            GameObject coin = Engine.Prefab(Make("Coin", null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Coin)));
            coin.GetComponent<CircleCollider2D>().isTrigger = true;
            GameObject segment = Engine.Prefab(Make("Background", null, typeof(SpriteRenderer)));

            // All seven managers share one object, and each Wire call below reaches its manager by
            // type with GetComponent.
            GameObject managers = Make("Managers", null, typeof(GameManager), typeof(TutotialManager), typeof(BumperManager),
                typeof(BackgroundManager), typeof(SoundsManager), typeof(AdsManager), typeof(CoinSpawner));
            GameManager gameManager = Wire(managers.GetComponent<GameManager>(), "ballPrefab", ball, "bumperPrefab", bumper,
                "crossPromotion", Make("CrossPromotion", null, typeof(CrossPromotion)).GetComponent<CrossPromotion>());
            Wire(managers.GetComponent<BumperManager>(), "bumperPrefab", bumper, "safeLine", Hidden(Make("SafeLine", null, typeof(SpriteRenderer))));
            Wire(managers.GetComponent<BackgroundManager>(), "backgroundsContainer", Make("Backgrounds", null), "backgroundPrefab", segment);
            Wire(managers.GetComponent<CoinSpawner>(), "coinPrefab", coin);
            SoundsManager sounds = managers.GetComponent<SoundsManager>();
            // Each non-public instance field of SoundsManager typed AudioSource gets its own
            // source object under Managers, named after the field and given the clip Sounds/<field
            // name>. Public AudioSource fields and private ones declared only in a base class are
            // left unset.
            foreach (FieldInfo field in typeof(SoundsManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(field => field.FieldType == typeof(AudioSource))) {
                field.SetValue(sounds, Sound(field.Name, managers));
            }

            GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraController));
            camera.tag = "MainCamera";
            // The walls and the ground are the camera's children, so in this host they move with
            // it: a child's world position is the camera's position plus its own local position.
            camera.transform.position = new Vector3(0, 0, -10);
            GameObject walls = Make("DynamicWalls", camera, typeof(DynamicWalls));
            GameObject leftWall = Make("LeftWall", walls, typeof(BoxCollider2D), typeof(Wall));
            GameObject rightWall = Make("RightWall", walls, typeof(BoxCollider2D), typeof(Wall));
            leftWall.GetComponent<BoxCollider2D>().size = rightWall.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 40);
            // There are twenty offsets, the same count as the theme buttons made further down.
            Wire(walls.GetComponent<DynamicWalls>(), "themeWallOffsets", Enumerable.Range(0, 20).Select(i => i == 9 ? 0.06f : 0.02f).ToArray(),
                "leftWall", leftWall, "rightWall", rightWall);
            // Under the view, and under where a revived ball appears
            GameObject ground = Make("Ground", camera, typeof(BoxCollider2D), typeof(Ground));
            // Local z 10 cancels the camera's -10 and puts the ground at world z 0. Local y -8.5
            // keeps it 8.5 units below the camera's centre wherever the camera goes.
            ground.transform.localPosition = new Vector3(0, -8.5f, 10);
            ground.GetComponent<BoxCollider2D>().size = new Vector2(20, 1);
            Wire(ground.GetComponent<Ground>(), "gameManager", gameManager);

            GameObject canvas = UI("Canvas", null, typeof(Canvas), typeof(UIManager));
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

            GameObject title = UI("titleScreen", canvas);
            Button(title, "playButton");
            Button(title, "themesButton");
            Button(title, "optionsButton");
            Button(title, "leaderboardsButton").AddComponent<LeaderboardsButton>();
            UI("titleBall", title, typeof(Image), typeof(Animator), typeof(TitleBallAnimation));

            // The options screen starts hidden with both sound buttons on it. Of the two, only
            // soundsOn is shown, and the Initializer made last receives both.
            GameObject options = Hidden(UI("optionsScreen", canvas));
            Label("optionsHeader", options);
            GameObject soundsOn = Button(options, "soundsOnButton");
            GameObject soundsOff = Hidden(Button(options, "soundsOffButton"));
            soundsOn.AddComponent<SoundsButton>();
            soundsOff.AddComponent<SoundsButton>();
            Button(options, "optionsRateUsButton");
            Button(options, "moreGamesButton");
            Button(options, "restorePurchasesButton");
            Button(options, "optionsBackButton");

            GameObject leaderboards = Hidden(UI("leaderboardsScreen", canvas));

            // GameOverScreenAnimator receives the buttons in this array order. Index 5 is the
            // leaderboards button that gets LeaderboardsButton just below, so reordering the array
            // moves that component to another button.
            GameObject gameOver = Hidden(UI("gameOverScreen", canvas, typeof(GameOverScreenAnimator)));
            Label("gameOverHeader", gameOver);
            GameObject[] gameOverButtons = {
                Button(gameOver, "retryButton"), Button(gameOver, "menuButton"), Button(gameOver, "gameOverThemesButton"),
                Button(gameOver, "noAdsButton", "noAdsTextPrimary", "noAdsTextSecondary"),
                Button(gameOver, "gameOverRateUsButton", "rateUsTextPrimary", "rateUsTextSecondary"),
                Button(gameOver, "gameOverLeaderboardsButton")
            };
            gameOverButtons[5].AddComponent<LeaderboardsButton>();
            GameObject freeCoins = Button(gameOver, "freeCoinsButton");
            freeCoins.AddComponent<FreeCoinsButton>();
            GameOverScreenAnimator gameOverAnimator = Wire(gameOver.GetComponent<GameOverScreenAnimator>(), "scoreText", Label("scoreText", gameOver),
                "bestText", Label("bestText", gameOver), "coinsText", Label("coinsText", gameOver), "buttons", gameOverButtons);

            GameObject header = Hidden(UI("headerScore", canvas));
            Label("scoreHeader", header);
            GameObject revive = Hidden(UI("reviveScreen", canvas, typeof(ReviveScreen)));
            Wire(revive.GetComponent<ReviveScreen>(), "gameManager", gameManager);
            Button(revive, "reviveButton");
            Button(revive, "noThanksButton");
            // The revive countdown is a label on the canvas itself rather than on the revive
            // screen, and it is hidden through its GameObject. UIManager is given its Text
            // component.
            GameObject countdown = Hidden(Label("reviveCountdown", canvas).gameObject);

            GameObject unlock = Hidden(UI("themeUnlockScreen", canvas, typeof(Image), typeof(Animator), typeof(ThemeUnlockAnimation)));
            Label("unlockHeader", unlock);
            GameObject machine = UI("machine", unlock, typeof(Image), typeof(Animator));
            GameObject rewardBall = Hidden(UI("rewardBall", unlock, typeof(Image), typeof(RewardBall)));
            // This one RewardBall is shared by ThemeUnlockAnimation and ThemeUnlockBallAnimation
            // below. Its themeNames field also supplies the theme buttons' names.
            RewardBall reward = Wire(rewardBall.GetComponent<RewardBall>(), "themeName", Label("themeName", rewardBall));
            GameObject unlockBall = Hidden(UI("unlockBall", unlock, typeof(Image), typeof(Animator), typeof(ParticleSystem), typeof(ThemeUnlockBallAnimation)));
            GameObject okButton = Hidden(Button(unlock, "okButton"));
            // glass and balls are children of the machine, not of the unlock screen. Both sound
            // sources sit under the unlock screen, with the clips Sounds/animaSound and
            // Sounds/openingSound.
            ThemeUnlockAnimation unlockAnimation = Wire(unlock.GetComponent<ThemeUnlockAnimation>(), "machineAnimator", machine.GetComponent<Animator>(),
                "ballAnimator", unlockBall.GetComponent<Animator>(), "mask", Hidden(UI("mask", unlock)), "glass", UI("glass", machine, typeof(Image)),
                "balls", UI("balls", machine, typeof(Image)), "rewardBall", reward, "defaultText", Label("unlockTextDef", unlock).gameObject,
                "freeText", Hidden(Label("unlockTextFirst", unlock).gameObject), "animaSound", Sound("animaSound", unlock));
            Wire(unlockBall.GetComponent<ThemeUnlockBallAnimation>(), "machineAnimation", unlockAnimation, "okButton", okButton,
                "particles", unlockBall.GetComponent<ParticleSystem>(), "rewardBall", reward,
                "openingSound", Sound("openingSound", unlock));

            GameObject themes = Hidden(UI("themeSelectionScreen", canvas));
            Label("themesHeader", themes);
            Image realBackground = UI("realBackground", themes, typeof(Image)).GetComponent<Image>();
            GameObject mask = UI("popupMask", themes);
            BackgroundPopup popup = Wire(UI("backgroundPopup", themes, typeof(BackgroundPopup)).GetComponent<BackgroundPopup>(),
                "mask", mask.GetComponent<RectTransform>(), "popupBackground", UI("popupBackground", mask, typeof(Image)).GetComponent<Image>(),
                "realBackground", realBackground);
            GameObject slider = UI("themeSlider", themes, typeof(ThemeSliderController));
            // Screen.width / 2 is integer division, giving (360, 640) for the slider, and each
            // theme button below is placed relative to it.
            slider.transform.localPosition = new Vector3(Screen.width / 2, Screen.height / 2);
            // The names come from the RewardBall component as it stands after creation. Fewer than
            // 20 makes the loop below throw IndexOutOfRangeException.
            string[] themeNames = (string[])Field(reward, "themeNames").GetValue(reward);
            // Ids 1 to 20 are each paired with themeNames[id - 1] and set 200 units apart. For
            // example, theme3 gets themeNames[2] and local x 400, which is world x 760 with the
            // slider at x 360.
            for (int id = 1; id <= 20; id++) {
                GameObject theme = UI("theme" + id, slider, typeof(Image), typeof(ThemeButton));
                theme.transform.localPosition = new Vector3((id - 1) * 200, 0);
                Wire(theme.GetComponent<ThemeButton>(), "themeId", id, "themeName", themeNames[id - 1]);
            }
            GameObject selected = UI("selectedImage", themes, typeof(Image));
            Label("selectedText", selected);
            GameObject purchases = Make("IAPurchases", null, typeof(IAPurchases));
            // The equip and buy buttons are made inline and passed straight to the slider
            // controller. selectedImage carries the selectedText label that the localization group
            // finds later.
            Wire(slider.GetComponent<ThemeSliderController>(), "purchaseService", purchases.GetComponent<IAPurchases>(),
                "equipButton", Button(themes, "equipButton"), "selectedImage", selected, "buyButton", Button(themes, "buyButton"),
                "backgroundPopup", popup, "themeLabel", Label("themeLabel", themes));
            Button(themes, "unlockAllButton");
            Button(themes, "themesBackButton");

            GameObject rateUs = Hidden(UI("rateUsPopup", canvas, typeof(RateUsPopup)));
            Wire(rateUs.GetComponent<RateUsPopup>(), "rateUsURL", "YOUR_RATE_US_URL");
            Label("rateUsText", rateUs);
            Button(rateUs, "rateYesButton");
            Button(rateUs, "rateNoButton");
            Button(rateUs, "rateLaterButton");

            // Four hidden objects named tutorialMessage1 to tutorialMessage4 sit at indexes 0 to
            // 3. The second holds two labels and each of the others one, and message1 to message4
            // below take the objects in that order.
            GameObject[] messages = Enumerable.Range(1, 4).Select(i => Hidden(UI("tutorialMessage" + i, canvas))).ToArray();
            Label("message0", messages[0]);
            Label("message1a", messages[1]);
            Label("message1b", messages[1]);
            Label("message2a", messages[2]);
            Label("message2b", messages[3]);
            Wire(managers.GetComponent<TutotialManager>(), "message1", messages[0], "message2", messages[1], "message3", messages[2], "message4", messages[3]);

            // The header score label is created inline inside the header. Of the screens passed
            // here, the title screen is the only one not hidden.
            Wire(canvas.GetComponent<UIManager>(), "titleScreen", title, "optionsScreen", options, "leaderboardsScreen", leaderboards,
                "gameOverScreen", gameOver, "headerScore", header, "reviveScreen", revive, "themeUnlockScreen", unlock,
                "reviveCountdownText", countdown.GetComponent<Text>(), "headerScoreText", Label("headerScoreText", header),
                "gameOverAnimator", gameOverAnimator, "themeUnlockAnimator", unlockAnimation, "freeCoinsButton", freeCoins, "rateUsPopup", rateUs);

            // The loader is made after every label, because each Texts call looks its labels up by
            // object name and would throw on one not yet created. In each pair, the first word is
            // a field of the group and the second an object name. So optionsScreenText's
            // rateUsText field takes optionsRateUsButtonText, not the popup's rateUsText label.
            LocalizationLoader loader = Make("LocalizationLoader", null, typeof(LocalizationLoader)).GetComponent<LocalizationLoader>();
            Texts(loader, "titleScreenTexts", "playText", "playButtonText", "themesText", "themesButtonText");
            Texts(loader, "optionsScreenText", "headerText", "optionsHeader", "soundsOnText", "soundsOnButtonText", "soundsOffText", "soundsOffButtonText",
                "rateUsText", "optionsRateUsButtonText", "moreGamesText", "moreGamesButtonText", "restorePurchaseText", "restorePurchasesButtonText",
                "backText", "optionsBackButtonText");
            Texts(loader, "themeSelectionText", "header", "themesHeader", "equipText", "equipButtonText", "buyText", "buyButtonText",
                "selectedText", "selectedText", "unclockAllText", "unlockAllButtonText", "backText", "themesBackButtonText");
            Texts(loader, "gameOverText", "header", "gameOverHeader", "noAdsTextPrimary", "noAdsTextPrimary", "noAdsTextSecondary", "noAdsTextSecondary",
                "rateUsTextPrimary", "rateUsTextPrimary", "rateUsTextSecondary", "rateUsTextSecondary", "menuText", "menuButtonText");
            Texts(loader, "scoreHeaderText", "header", "scoreHeader");
            Texts(loader, "themeUnlockText", "header", "unlockHeader", "textDef", "unlockTextDef", "textFirst", "unlockTextFirst", "okText", "okButtonText");
            Texts(loader, "tutorialText", "message0", "message0", "message1a", "message1a", "message1b", "message1b", "message2a", "message2a", "message2b", "message2b");
            Texts(loader, "rateUsText", "mainText", "rateUsText", "yesText", "rateYesButtonText", "noText", "rateNoButtonText", "laterText", "rateLaterButtonText");

            Make("AnalyticsEvents", null, typeof(AnalyticsEvents));
            // AnalyticsEvents and Initializer are the last objects made. Engine.Frame walks
            // objects in creation order, so in the first frame their Awake and Start run after
            // those of every active object made earlier.
            Wire(Make("Initializer", null, typeof(Initializer)).GetComponent<Initializer>(), "soundsOnButton", soundsOn, "soundsOffButton", soundsOff);
        }
    }
}
