/*
 * Runs the game around the ball and the platform manager, using TimeManager's pause flag to freeze
 * or release play. Awake keeps one instance, loads ads, subscribes to the ball's BounceEnd,
 * connects each enabled BonusProvider to platform events, pauses and publishes the stored high
 * score. PrepareGame shows the menu or a gift, and StartGame unpauses and advances the platforms.
 * Each bounce end compares the ball's x with the current platform's x to either score and advance
 * or end the round. GameOver, ContinueGame and DeclinedContinue then pause, resume or reset the
 * round.
 */
using System;
using Core;
using UnityEngine;

namespace Core
{

    /// <summary>
    /// Central logic of the game, it setups an completes the game
    /// </summary>
    public class GameMode : MonoBehaviour, GameStats
    {
        /// <summary>
        /// Full width of the landing zone centred on the platform's x; a landing passes within half
        /// of it, e.g. 3 allows up to 1.5 units either side.
        /// </summary>
        [SerializeField] private float maxValidLandingDistanceFromPlatform = 3;
        /// <summary>
        /// Seconds taken off the time to the next platform, so its animation starts just before the
        /// ball lands.
        /// </summary>
        [SerializeField] private float StartAnimationBeforeLandBy = 0.4f;

        public GameEvent RestartEvent;
        public static GameMode instance;

        public bool isDebug;

        /// <summary>
        /// Assigned in Awake from a component on this object and read statically by
        /// PlatformManager, so it is only usable after this Awake has run.
        /// </summary>
        public static ReferenceKeeper ReferenceKeeper { get; private set; }

        public event Action<GameObject, bool> onPlatformPassed;

        private GameDataRepository<GameDataKeys> _gameDataRepository = new GameDataRepository<GameDataKeys>();
        private int _highScore;
        private int score;
        private bool _didHighScore;
        private float gameTime;
        private Settings<SettingsParameter, bool> _settingsController;
        private EffectsController _effectsController;
        private MusicController _musicController;

        [SerializeField] private UIController _uIController;
        private GiftsManager _giftsManager;
        private GoogleAdmobResolver adsResolver;

        private void Awake()
        {
            EnsureSingleton();
            // A duplicate has already destroyed its own object in EnsureSingleton, so it skips all
            // setup and subscriptions.
            if (instance != this)
            {
                return;
            }

            _musicController = GetComponent<MusicController>();
            _settingsController = new SettingsController();
            _effectsController = GetComponent<EffectsController>();
            _giftsManager = GetComponent<GiftsManager>();

            adsResolver = GetComponent<GoogleAdmobResolver>();
            adsResolver.LoadInterstitial();
            adsResolver.LoadRewardedVideo();
            adsResolver.LoadBanner();
            // The banner is loaded now but stays hidden until PrepareGame shows it.
            adsResolver.ShowBanner(false);

            ReferenceKeeper = GetComponent<ReferenceKeeper>();
            ReferenceKeeper.ball.BounceEnd += OnBallBounceEnded;

            BonusProvider[] providers = GetComponents<BonusProvider>();
            foreach (BonusProvider provider in providers)
            {
                // Disabled providers get no platform events and cannot report collected bonuses.
                if (provider.enabled)
                {
                    ReferenceKeeper.platformManager.OnPlatformSpawned += provider.OnPlatformSpawned;
                    ReferenceKeeper.platformManager.OnPlatformRecycled += provider.OnPlatformRecycled;
                    onPlatformPassed += provider.OnPlatformPassed;
                    provider.onBonusCollected += OnBonusCollected;
                }
            }

            // The ball, the platforms and this Update all stop on this flag until StartGame clears
            // it.
            TimeManager.IsGamePaused = true;
            Application.targetFrameRate = 60;

            _highScore = GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.HighScore);
            GameEventsSystem<GameDataKeys, int>.Instance.Raise(GameDataKeys.HighScore, _highScore);
        }

        public void PrepareGame()
        {
            _musicController.PlayMusic(MusicTitle.MainMenu);

            adsResolver.ShowBanner(true);
            OnCoinsCountChanged();



            // A gift is offered when the scheduler reports a day since its last saved time, or
            // every time in debug mode. The time is saved only when a gift was found, so if the
            // lookup fails the next launch can still get a gift.
            if (EventScheduler<ScheduledEvent>.DidPassedOneDayFromLastTimeTriggered(ScheduledEvent.LastTimeLoaded) || isDebug)
            {
                SoundManager.Instance.PlaySingle(SoundTitle.Gift1, 1f);
                GiftData giftData;
                if (_giftsManager.TryGetRandomGift(out giftData))
                {
                    if (giftData.type == GiftType.Skin)
                    {
                        _giftsManager.GiveFreeSkin();
                    }
                    else
                    {
                        _giftsManager.GiveCoins(giftData.count);
                    }
                    _uIController.ShowGift();
                    EventScheduler<ScheduledEvent>.SaveEventTimeUsed(ScheduledEvent.LastTimeLoaded);
                }
                else
                {
                    Debug.Log("No gift found to show! ");
                    _uIController.ShowMainMenu();
                }
            }
            else
            {
                _uIController.ShowMainMenu();
            }
        }

        private void OnCoinsCountChanged(int coins)
        {
           
        }

        
        public void OnBonusCollected(GameObject platform, GameObject bonus)
        {
            SoundManager.Instance.PlaySingle(SoundTitle.CoinCollect1, 1f);
            // The direction from platform to bonus is given to the particle effect, which is
            // anchored on the platform's transform.
            Vector3 dir = bonus.transform.position - platform.transform.position;
            _effectsController.Perform(EffectType.CoinsCollectedParticles, platform.transform, dir, true);
        }

        /// <summary>
        /// After the delay it animates whichever platform is current at that moment, which may not
        /// be the one current when it started.
        /// </summary>
        private static System.Collections.IEnumerator AnimatePlatformBeforeLanding(float delay)
        {
            yield return new WaitForSeconds(delay);
            ReferenceKeeper.platformManager.AnimateCurrentPlatform();
        }

        public void OnCoinsCountChanged()
        {
            _uIController.UpdateCoins(GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.Coin));
        }

        private void Update()
        {
            if (TimeManager.IsGamePaused)
            {
                return;
            }

            // gameTime feeds PlatformManager's difficulty ratio through GetGameTime.
            gameTime += Time.deltaTime;

            // Applause plays once per round, on the frame the score first goes past a non-zero
            // stored high score; e.g. with a high score of 7 it plays at a score of 8, and it
            // never plays while the high score is 0.
            if (score - _highScore == 1 && _highScore > 0 && !_didHighScore)
            {
                SoundManager.Instance.PlaySingle(SoundTitle.CrowdApplause,1f);
                _didHighScore = true;
            }

            _uIController.UpdateScore(score);
        }

        public void PrepareAnimationForNextPlatform()
        {
            // E.g. 1.2 s to the next platform minus the 0.4 s lead starts the animation after 0.8
            // s.
            StartCoroutine(AnimatePlatformBeforeLanding(ReferenceKeeper.platformManager.GetTimeToNextPlatform() - StartAnimationBeforeLandBy));
        }

        /// <summary>
        /// Called through the ball's BounceEnd each time its bounce phase wraps, which is the
        /// moment of landing.
        /// </summary>
        public void OnBallBounceEnded()
        {
            PlatformManager platformManager = ReferenceKeeper.platformManager;
            GameObject platform = platformManager.GetCurrentPlatform();

            // Only x is compared; e.g. a ball at x=1.2 over a platform at x=0 with a zone width of
            // 3 gives 1.2 < 1.5, a pass.
            float distance = Mathf.Abs(ReferenceKeeper.ball.gameObject.transform.position.x - platform.transform.position.x);
            bool isPass = isDebug || distance < maxValidLandingDistanceFromPlatform / 2;

            // Bonus providers hear the result before the platform list advances, so the platform
            // passed here is still the current one.
            onPlatformPassed?.Invoke(platform, isPass);

            if (isPass)
            {
                SoundManager.Instance.PlayBallLanding();
                // This moves the landed platform out of the active list, so GetCurrentPlatform now
                // returns the next one.
                platformManager.ProceedToNextPlatform();
                score += 1;

                GameEventsSystem<GameModeEvent, int>.Instance.Raise(GameModeEvent.ScoreChanged, score);

                SpawnableObject spawnObj = platform.GetComponent<SpawnableObject>();
                // Each landing on a spawnable platform whose type is not FootBallPlayer1
                // increments a saved counter and broadcasts the new total.
                if (spawnObj != null && spawnObj.type != GameplayObjectType.FootBallPlayer1)
                {
                    int curr = GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.LandedOnPaparazziTimes);
                    curr += 1;
                    GameDataRepository<GameDataKeys>.SaveInt(GameDataKeys.LandedOnPaparazziTimes, curr);
                    GameEventsSystem<GameModeEvent, int>.Instance.Raise(GameModeEvent.LandedOnPaparazzi, curr);

                }

                // Schedules the animation of the platform that has just become current.
                PrepareAnimationForNextPlatform();
            }
            else
            {
                GameOver();
            }
        }

        public void StartGame()
        {
            TimeManager.IsGamePaused = false;
            score = 0;
            gameTime = 0;
       
            // The first platform is animated and landed on at once, so play starts with the ball
            // heading for the second platform.
            ReferenceKeeper.platformManager.AnimateCurrentPlatform();
            ReferenceKeeper.platformManager.ProceedToNextPlatform();
            PrepareAnimationForNextPlatform();
            _didHighScore = false;
        }
       
        private void GameOver()
        {
            // In debug mode a round never ends here.
            if(isDebug)
            {               
                return;
            }

            ReferenceKeeper.platformManager.Stop();
            TimeManager.IsGamePaused = true;

            // Because of >=, equalling the high score also saves it and publishes it again.
            if (score >= _highScore)
            {
                _highScore = score;
                GameDataRepository<GameDataKeys>.SaveInt(GameDataKeys.HighScore, _highScore);
                GameEventsSystem<GameDataKeys, int>.Instance.Raise(GameDataKeys.HighScore, _highScore);
                _didHighScore = false;
            }
            // The continue offer on the game over screen appears only when a rewarded video is
            // ready; otherwise only the restart screen is shown.
            if (adsResolver.IsReadyVideo())
            {
                _uIController.ShowGameOverScreen();
            }
            else
            {
                _uIController.ShowRestartScreen();
            }

            GameEventsSystem<GameModeEvent, int>.Instance.Raise(GameModeEvent.ScoreRegistered, score);
            SoundManager.Instance.PlaySingle(SoundTitle.RoundEnd, 1f);
        }

        public void DeclinedContinue()
        {
            // Shows an interstitial if one is loaded, otherwise requests one for later; in both
            // cases it returns to the menu and resets.
            if (adsResolver.IsReadyInterstitial())
            {
                adsResolver.ShowInterstitial();
            }
            else
            {
                adsResolver.LoadInterstitial();
            }

            _uIController.ShowMainMenu();
            ResetGame();
        }

        public void ContinueGame()
        {
            // The round carries on as it was: score and gameTime are kept, and
            // ProceedToNextPlatform moves past the platform the ball missed.
            if (adsResolver.IsReadyVideo())
                adsResolver.ShowRewarded();
            else if (adsResolver.IsReadyInterstitial())
                adsResolver.ShowInterstitial();
            else
                adsResolver.LoadInterstitial();

            SoundManager.Instance.PlaySingle(SoundTitle.CrowdApplause,1f);
            TimeManager.IsGamePaused = false;
            ReferenceKeeper.platformManager.ProceedToNextPlatform();
        }

        /// <summary>
        /// Only score, time and the pause flag are reset here; the platforms and ball are not
        /// touched and only RestartEvent is raised.
        /// </summary>
        private void ResetGame()
        {
            gameTime = 0;
            score = 0;
            TimeManager.IsGamePaused = true;
            RestartEvent?.Raise();
        }

        /// <summary>
        /// PlatformManager reads this to scale difficulty with elapsed play time.
        /// </summary>
        public float GetGameTime()
        {
            return gameTime;
        }

        #region Singleton
        private void EnsureSingleton()
        {
            // A later duplicate destroys its own object and Awake stops, so only the first GameMode
            // stays referenced.
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
            DontDestroyOnLoad(gameObject);
        }
        #endregion

        /// <summary>
        /// Editor view of the landing zone: a line as wide as maxValidLandingDistanceFromPlatform,
        /// centred on the current platform's x and 4 units above it.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (ReferenceKeeper == null)
            {
                return;
            }

            GameObject platform = ReferenceKeeper.platformManager.GetCurrentPlatform();

            if (platform == null)
            {
                return;
            }

            Vector3 start = platform.transform.position;
            start.x -= maxValidLandingDistanceFromPlatform / 2;
            start.y += 4;
            Vector3 end = start;
            end.x += maxValidLandingDistanceFromPlatform;
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(start, end);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(start, end);
        }
    }
}
