/*
 * Drives the menus and overlays by switching GameObjects and the settings Canvas on and off from
 * button handlers. It passes game choices to gameMode and policy choices to policyController.
 * Setting and high-score changes arrive through GameEventsSystem subscriptions made in Awake and
 * released in OnDestroy; these swap the toggle sprites and rewrite the label. Toggle clicks go out
 * as UIEvents raised with true, so a new icon appears only when a matching SettingEvent comes
 * back. The game-over and restart overlays also show HighScore, and the continue and decline
 * handlers hide it again before calling gameMode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    public class UIController : MonoBehaviour
    {
        public GameMode gameMode;

        public Canvas SettingsCanvas;

        public GameObject MenuGroup;

        public GameObject GameGroup;

        public GameObject GameOverScreen;

        public GameObject RestartScreen;

        public GameObject StoreScreen;

        public GameObject GiftScreen;

        public GameObject PolicyScreen;

        public GameObject HighScore;

        public Sprite MusicOn;

        public Sprite MusicOff;

        public Sprite SoundsOn;

        public Sprite SoundsOff;

        public Sprite VibroOn;

        public Sprite VibroOff;

        public Image MusicButton;

        public Image SoundsButton;

        public Image VibroButton;

        public PolicyController policyController;
        
        public Text ScoreLabel;

        public Text CoinsLabel;

        public Text DebugText;

        public Text HighScoreLabel;

        /// <summary>
        /// Holds the debug-text lambda so OnDestroy can unsubscribe the same delegate instance that
        /// Awake registered; a newly written lambda there would be a different delegate.
        /// </summary>
        private Action<string> _showDebugString;

        public void Awake()
        {
            // Disables the settings canvas at startup, whatever state the scene saved it in.
            CloseSettingsClicked();
            // Method groups are passed here and again in OnDestroy; delegates built from the same
            // method and target compare equal, so those unsubscribes match these subscriptions.
            GameEventsSystem<SettingEvent, bool>.Instance.Subscribe(SettingEvent.IsMusicEnabledValueChanged, UpdateSettingsMusicIcon, true);
            GameEventsSystem<SettingEvent, bool>.Instance.Subscribe(SettingEvent.IsSoundEnabledValueChanged, UpdateSettingsSoundIcon, true);
            GameEventsSystem<SettingEvent, bool>.Instance.Subscribe(SettingEvent.IsVibroEnabledValueChanged, UpdateSettingsVibroIcon, true);
            GameEventsSystem<GameDataKeys, int>.Instance.Subscribe(GameDataKeys.HighScore, UpdateHighScore, true);
            GameEventsSystem<GameModeEvent, string>.Instance.Subscribe(GameModeEvent.DebugString, _showDebugString = (s) =>
            {
                DebugText.text = s;
            }, true);
        }

        private void OnDestroy()
        {
            GameEventsSystem<SettingEvent, bool>.Instance.Unsubscribe(SettingEvent.IsMusicEnabledValueChanged, UpdateSettingsMusicIcon);
            GameEventsSystem<SettingEvent, bool>.Instance.Unsubscribe(SettingEvent.IsSoundEnabledValueChanged, UpdateSettingsSoundIcon);
            GameEventsSystem<SettingEvent, bool>.Instance.Unsubscribe(SettingEvent.IsVibroEnabledValueChanged, UpdateSettingsVibroIcon);
            GameEventsSystem<GameDataKeys, int>.Instance.Unsubscribe(GameDataKeys.HighScore, UpdateHighScore);
            GameEventsSystem<GameModeEvent, string>.Instance.Unsubscribe(GameModeEvent.DebugString, _showDebugString);
        }
        
        public void ShowTermsAndConditions()
        {
            policyController.OpenTermsAndConditions();
        }
        
        public void ShowPrivacyPolicy()
        {
            policyController.OpenPrivacyPolicy();
        }

        public void ShowPolicyScreen()
        {
            PolicyScreen.SetActive(true);
        }
        public void ClosePolicyScreen()
        {
            PolicyScreen.SetActive(false);
        }
        
        /// <summary>
        /// Builds a two-line label, for example a score of 42 gives "Best: " with "42" on the next
        /// line.
        /// </summary>
        private void UpdateHighScore(int score)
        {
            HighScoreLabel.text = "Best: \n" + score;
        }
        
        public void AcceptPolicyScreen()
        {
            policyController.OnPolicyDecisionMade(true);
        }

        public void RejectPolicyScreen()
        {
            policyController.OnPolicyDecisionMade(false);
        }
        
        /// <summary>
        /// Sets all three icons directly from the given flags, without waiting for setting events.
        /// </summary>
        public void UpdateSettings(bool MusicEnabled, bool SoundsEnabled, bool VibroEnabled)
        {
            UpdateSettingsSoundIcon(SoundsEnabled);
            UpdateSettingsMusicIcon(MusicEnabled);
            UpdateSettingsVibroIcon(VibroEnabled);
        }

        private void UpdateSettingsVibroIcon(bool VibroEnabled)
        {
            VibroButton.sprite = VibroEnabled ? VibroOn : VibroOff;
        }

        private void UpdateSettingsMusicIcon(bool MusicEnabled)
        {
            MusicButton.sprite = MusicEnabled ? MusicOn : MusicOff;
        }

        private void UpdateSettingsSoundIcon(bool SoundsEnabled)
        {
            SoundsButton.sprite = SoundsEnabled ? SoundsOn : SoundsOff;
        }

        /// <summary>
        /// Concatenating with string.Empty turns the int into text, so 7 is shown as "7".
        /// </summary>
        public void UpdateScore(int score)
        {
            ScoreLabel.text = string.Empty + score;
        }
        
        public void UpdateCoins(int coins)
        {
            CoinsLabel.text = string.Empty + coins;
        }

        /// <summary>
        /// Shows HighScore with the overlay; ContinueGameClicked, DeclineContinueClicked and
        /// ShowMainMenu each hide it again.
        /// </summary>
        internal void ShowGameOverScreen()
        {
            HighScore.SetActive(true);
            GameOverScreen.SetActive(true);
        }

        internal void ShowRestartScreen()
        {
            HighScore.SetActive(true);
            RestartScreen.SetActive(true);
        }

        /// <summary>
        /// Hides only the game-over overlay and HighScore before resuming through gameMode;
        /// RestartScreen keeps its current state.
        /// </summary>
        public void ContinueGameClicked()
        {
            GameOverScreen.SetActive(false);
            HighScore.SetActive(false);
            gameMode.ContinueGame();
        }
        
        /// <summary>
        /// Hides both overlays, since either one may be up, and HighScore before handing control to
        /// gameMode.
        /// </summary>
        public void DeclineContinueClicked()
        {
            RestartScreen.SetActive(false);
            GameOverScreen.SetActive(false);
            HighScore.SetActive(false);
            gameMode.DeclinedContinue();
        }

        /// <summary>
        /// Resets to the menu layout: the menu group is shown, and the game group, gift overlay and
        /// high score are hidden.
        /// </summary>
        internal void ShowMainMenu()
        {
            GiftScreen.SetActive(false);
            MenuGroup.SetActive(true);
            GameGroup.SetActive(false);
            HighScore.SetActive(false);
        }

        /// <summary>
        /// Closes settings first so the canvas does not stay over the game view once play starts.
        /// </summary>
        public void PlayClicked()
        {
            CloseSettingsClicked();
            MenuGroup.SetActive(false);
            GameGroup.SetActive(true);
            gameMode.StartGame();
        }
        
        public void CloseSettingsClicked()
        {
            SettingsCanvas.enabled = false;
        }

        public void SettingsClicked()
        {
            SettingsCanvas.enabled = true;
        }
        
        public void LeaderBoardClicked()
        {
            PlayGames.ShowLeaderboardsUI();
        }

        /// <summary>
        /// Raises a click event with true and does not change the icon here; the sprite changes
        /// only when IsSoundEnabledValueChanged comes back through the subscription made in Awake.
        /// </summary>
        public void SoundsToggled()
        {
            GameEventsSystem<UIEvents, bool>.Instance.Raise(UIEvents.SoundsButtonClicked, true);
        }

        /// <summary>
        /// As with sounds, the music icon updates only when IsMusicEnabledValueChanged is raised.
        /// </summary>
        public void MusicToggled()
        {
            GameEventsSystem<UIEvents, bool>.Instance.Raise(UIEvents.MusicButtonClicked, true);
        }

        /// <summary>
        /// The vibration icon likewise waits for IsVibroEnabledValueChanged.
        /// </summary>
        public void VibroToggled()
        {
            GameEventsSystem<UIEvents, bool>.Instance.Raise(UIEvents.VibroButtonClicked, true);
        }

        public void ShowGift()
        {
            GiftScreen.SetActive(true);
        }
        
        /// <summary>
        /// Closing the gift overlay also restores the main menu layout through ShowMainMenu.
        /// </summary>
        public void CloseGiftScreen()
        {
            GiftScreen.SetActive(false);
            ShowMainMenu();
        }

        public void EnableInput(bool IsEnabled)
        {
        }

        /// <summary>
        /// The store overlay is opened and closed only by these two handlers in this class.
        /// </summary>
        public void OpenStore()
        {
            StoreScreen.SetActive(true);
        }

        public void CloseStore()
        {
            StoreScreen.SetActive(false);
        }
    }
}
