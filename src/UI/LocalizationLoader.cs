/*
 * Fills the game's UI Text labels with strings for the device language. The strings come from an
 * XML text asset under Resources/Localization named after the SystemLanguage value, with English
 * used when no such asset exists. The reader makes one forward-only pass, so each ReadToFollowing
 * finds the next element of that name after the previous read. Repeated names such as header and
 * backButton are told apart only by their position. One nested serializable class per screen holds
 * the Text references, and they are filled in the order the file is expected to list its sections.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Bumperball.UI
{
    public class LocalizationLoader : MonoBehaviour
    {

        [SerializeField]
        private TitleScreenTexts titleScreenTexts;
        [SerializeField]
        private OptionsScreenText optionsScreenText;
        [SerializeField]
        private ThemeSelectionText themeSelectionText;
        [SerializeField]
        private GameOverText gameOverText;
        [SerializeField]
        private ScoreHeaderText scoreHeaderText;
        [SerializeField]
        private ThemeUnlockText themeUnlockText;
        [SerializeField]
        private TutorialText tutorialText;
        [SerializeField]
        private RateUsText rateUsText;
        

        /// <summary>
        /// Loads once at Start from Application.systemLanguage; a language change while the game
        /// runs is not picked up.
        /// </summary>
        private void Start()
        {
            LoadLocalization(Application.systemLanguage);
        }

        private void LoadLocalization(SystemLanguage language)
        {
            // The asset name is the enum name, so SystemLanguage.French loads Localization/French.
            TextAsset xmlAsset = (TextAsset)Resources.Load("Localization/" + language.ToString(), typeof(TextAsset));
            // Any language without an asset uses English.
            if (xmlAsset == null)
            {
                xmlAsset = (TextAsset)Resources.Load("Localization/English", typeof(TextAsset));
            }
            // The reader works over the asset's text and is disposed when the block ends.
            using (XmlReader reader = XmlReader.Create(new StringReader(xmlAsset.text)))
            {
                // Title screen
                reader.ReadToFollowing("playButton");
                // ReadElementContentAsString returns the element's text and moves past its end
                // tag, so the next search starts after it.
                titleScreenTexts.playText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("themesButton");
                titleScreenTexts.themesText.text = reader.ReadElementContentAsString();

                // Options screen
                reader.ReadToFollowing("header");
                // This is the first header after themesButton. The four header reads in this
                // method must match the order of the screen sections in the file.
                optionsScreenText.headerText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("soundButton");
                optionsScreenText.soundsOnText.text = reader.ReadElementContentAsString();
                // One string serves both sound toggle labels.
                optionsScreenText.soundsOffText.text = optionsScreenText.soundsOnText.text;

                reader.ReadToFollowing("rateUsButton");
                optionsScreenText.rateUsText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("moreGamesButton");
                optionsScreenText.moreGamesText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("restorePurchasesButton");
                optionsScreenText.restorePurchaseText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("backButton");
                optionsScreenText.backText.text = reader.ReadElementContentAsString();

                // Theme selection screen
                reader.ReadToFollowing("header");
                // This is the second header in the file, found after the options entries.
                themeSelectionText.header.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("equipButton");
                themeSelectionText.equipText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("buyButton");
                themeSelectionText.buyText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("selectedButton");
                themeSelectionText.selectedText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("unlockAllButton");
                themeSelectionText.unclockAllText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("backButton");
                // This search starts after unlockAllButton, so it finds the theme screen's
                // backButton rather than the options one.
                themeSelectionText.backText.text = reader.ReadElementContentAsString();

                // Game Over screen
                reader.ReadToFollowing("header");
                gameOverText.header.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("noAdsButton");
                // The text is split on spaces: the first word goes to the primary Text and the
                // second to the secondary one, so "One Two" gives "One" and "Two". Any further
                // words are dropped, and the text needs at least one space.
                var noAdsButton = reader.ReadElementContentAsString().Split(' ');
                gameOverText.noAdsTextPrimary.text = noAdsButton[0];
                gameOverText.noAdsTextSecondary.text = noAdsButton[1];

                reader.ReadToFollowing("rateUsButton");
                // Uses the same split as noAdsButton. The options section already read a
                // rateUsButton, so this search finds the next one after noAdsButton.
                var rateUsButton = reader.ReadElementContentAsString().Split(' ');
                gameOverText.rateUsTextPrimary.text = rateUsButton[0];
                gameOverText.rateUsTextSecondary.text = rateUsButton[1];

                reader.ReadToFollowing("menuButton");
                gameOverText.menuText.text = reader.ReadElementContentAsString();

                // Score Header
                reader.ReadToFollowing("header");
                // The fourth and fifth header reads fill the score header and then the reward
                // screen header, in that order.
                scoreHeaderText.header.text = reader.ReadElementContentAsString();

                // Reward animation
                reader.ReadToFollowing("header");
                themeUnlockText.header.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("textDef");
                themeUnlockText.textDef.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("textFirst");
                themeUnlockText.textFirst.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("okButton");
                themeUnlockText.okText.text = reader.ReadElementContentAsString();

                // Tutorials
                reader.ReadToFollowing("message0");
                tutorialText.message0.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("message1");
                // The element message1 fills the first part and message1b the second; message2 and
                // message2b below work the same way.
                tutorialText.message1a.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("message1b");
                tutorialText.message1b.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("message2");
                tutorialText.message2a.text = reader.ReadElementContentAsString();
                
                reader.ReadToFollowing("message2b");
                tutorialText.message2b.text = reader.ReadElementContentAsString();

                // Rate Us Popup
                reader.ReadToFollowing("rateUsText");
                // The popup strings are read last.
                rateUsText.mainText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("rateYes");
                rateUsText.yesText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("rateNo");
                rateUsText.noText.text = reader.ReadElementContentAsString();

                reader.ReadToFollowing("rateLater");
                rateUsText.laterText.text = reader.ReadElementContentAsString();
            }
        }

        /// <summary>
        /// Serializable lets Unity show and save this private class's Text fields in the Inspector
        /// of this component; the other groups below work the same way.
        /// </summary>
        [Serializable]
        private class TitleScreenTexts
        {
            public Text playText;
            public Text themesText;
        }

        [Serializable]
        private class OptionsScreenText
        {
            public Text headerText;
            public Text soundsOnText;
            public Text soundsOffText;
            public Text rateUsText;
            public Text moreGamesText;
            public Text restorePurchaseText;
            public Text backText;
        }

        [Serializable]
        private class ThemeSelectionText
        {
            public Text header;
            public Text equipText;
            public Text buyText;
            public Text selectedText;
            public Text unclockAllText;
            public Text backText;
        }

        /// <summary>
        /// Each two-part button has a primary and a secondary Text, filled from one space-separated
        /// string.
        /// </summary>
        [Serializable]
        private class GameOverText
        {
            public Text header;
            public Text noAdsTextPrimary;
            public Text noAdsTextSecondary;
            public Text rateUsTextPrimary;
            public Text rateUsTextSecondary;
            public Text menuText;
        }

        [Serializable]
        private class ScoreHeaderText
        {
            public Text header;
        }

        [Serializable]
        private class ThemeUnlockText
        {
            public Text header;
            public Text textDef;
            public Text textFirst;
            public Text okText;
        }

        [Serializable]
        private class TutorialText
        {
            public Text message0;
            public Text message1a;
            public Text message1b;
            public Text message2a;
            public Text message2b;
        }

        [Serializable]
        private class RateUsText
        {
            public Text mainText;
            public Text yesText;
            public Text noText;
            public Text laterText;
        }
    }
}
