/*
 * Keeps a row of pooled platforms moving along -z toward the ball and decides which prefab spawns
 * and where. Start makes one pool per prefab, keyed by its SpawnableObject type, and lays out
 * visiblePlatformsCount platforms distanceBetweenPlatforms apart. On each landing the speed and
 * the ball's bounce time are reset from curves of elapsed game time, a platform is added at the
 * far end, and the landed one moves to a recycling list and goes back to its pool two seconds
 * later. Update moves both lists each unpaused frame; index 0 of the active list is the current
 * platform and index 1 the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Responsible for spawing the platform with their bonuses and recycle them
    /// </summary>
    public class PlatformManager : MonoBehaviour
    {
        [SerializeField] private GameObject[] platformsPrefabs;
        /// <summary>
        /// Curve from normalized game time (0..1) to seconds between landings; it sets both the
        /// platform speed and the ball's bounce time.
        /// </summary>
        [SerializeField] private AnimationCurve timeBetweenPlatformsData;
        /// <summary>
        /// Curve giving the largest sideways x offset for new platforms at a given normalized time.
        /// </summary>
        [SerializeField] private AnimationCurve distributionPlatfromData;
        [SerializeField] private int visiblePlatformsCount = 10;
        [SerializeField] private int countStraightPlatformsOnStart = 3;
        /// <summary>
        /// Seconds of game time after which the difficulty curves stay at their end value (ratio
        /// 1).
        /// </summary>
        [SerializeField] private float increasingDifficultyTimeLimit = 600;
        [SerializeField] private float distanceBetweenPlatforms = 10;
        /// <summary>
        /// Curve giving the chance of picking the first prefab; the rest of the chance is split
        /// evenly among the other prefabs.
        /// </summary>
        [SerializeField] private AnimationCurve mainPlatformProbabilityData;
        [SerializeField] private Spawner enviornmentController;

        public event Action<GameObject> OnPlatformSpawned;
        public event Action<GameObject> OnPlatformRecycled;
        public event Action<float, float, float> OnSpeedChanged;

        private Vector3 _targetPosition;
        private List<GameObject> _activePlatforms;
        private List<GameObject> _recyclingPlatforms;
        private readonly Dictionary<GameplayObjectType, Pool> _pools = new Dictionary<GameplayObjectType, Pool>();

        private GameStats _gameStats;

        private float _currentPlatformSpeed = 2;

        /// <summary>
        /// Must be set before Start, because every spawned platform, the first row included, is
        /// reskinned from it.
        /// </summary>
        public SkinData CurrentSkinData { private get; set; }

        private EffectsController _effectsController;

        private void Start()
        {
            _gameStats = GameMode.instance;
            if (_gameStats == null)
            {
                // Difficulty depends on game time, so startup stops if there is no GameMode
                // instance.
                throw new UnityException("GameStats property must be NON-NULL");
            }

            _activePlatforms = new List<GameObject>();
            _recyclingPlatforms = new List<GameObject>();
            for (int i = 0; i < platformsPrefabs.Length; i++)
            {
                GameObject prefab = platformsPrefabs[i];
                // The first prefab is the main platform and gets 1.5 times the visible count (15
                // for 10); the others get 5.
                Pool pool = new Pool(prefab, i == 0 ? (int)(visiblePlatformsCount * 1.5f) : 5);
                SpawnableObject spawnable = prefab.GetComponent<SpawnableObject>();
                if (spawnable != null)
                {
                    // Keyed by type, so Dictionary.Add throws if two prefabs share a type.
                    _pools.Add(spawnable.type, pool);
                }
                else
                {
                    Debug.Log("No spawnable script on prefab!!!");
                }
            }

            _effectsController = GameMode.instance.GetComponent<EffectsController>();
            // The environment scrolls at the platforms' speed.
            OnSpeedChanged += enviornmentController.updateSpeed;

            GenerateStartPlatforms();
        }

        public void ProceedToNextPlatform()
        {
            OnPlatformLanded(GetCurrentPlatform());
        }

        private void GenerateStartPlatforms()
        {
            for (int i = 0; i < visiblePlatformsCount; i++)
            {
                // The first platform sits at the origin, 4 units down; each later one is placed
                // from the last one by AddPlatform with ratio 0.
                if (_activePlatforms.Count == 0)
                {
                    GameObject firstPlatform = SpawnNextPlatformObject();
                    Vector3 position = Vector3.zero;
                    position.y = -4f;
                    firstPlatform.transform.position = position;
                    _activePlatforms.Add(firstPlatform);
                }
                else
                {
                    AddPlatform(0);
                }
            }
        }

        private GameObject SpawnNextPlatformObject()
        {
            int currentPrefabIndex = 0;
            float normalValue = mainPlatformProbabilityData.Evaluate(GetNormalizedTimeValue());
            float random = UnityEngine.Random.value;
            if (platformsPrefabs.Length > 1)
            {
                // Example with 3 prefabs and normalValue 0.6: a random value up to 0.6 picks index
                // 0, above 0.6 and below 0.8 index 1, from 0.8 up to below 1.0 index 2; a value of
                // exactly 1 matches no band and keeps index 0.
                float oneItemPart = (1 - normalValue) / (platformsPrefabs.Length - 1);
                float landmark = normalValue;
                if (random > landmark)
                {
                    for (int i = 1; i < platformsPrefabs.Length; i++)
                    {
                        landmark += oneItemPart;
                        if (random < landmark)
                        {
                            currentPrefabIndex = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                Debug.Log("Platfrom prefabs count < 2!");
            }
            SpawnableObject currentIndexTypeObject = platformsPrefabs[currentPrefabIndex].GetComponent<SpawnableObject>();

            if (currentIndexTypeObject != null)
            {


                // Skin and effects controller are applied on every obtain, so reused platforms
                // also take the current skin.
                var obtainObject = _pools[currentIndexTypeObject.type].Obtain();
                var platformComponent = obtainObject.GetComponent<Platform>();
                if (platformComponent != null)
                {
                    platformComponent.UpdateSkin(CurrentSkinData.MeshData.meshesInfo);
                }

                var effectPerformer = obtainObject.GetComponent<EffectPerformer>();

                if (effectPerformer != null)
                {
                    effectPerformer.EffectsController = _effectsController;
                }

                return obtainObject;
            }

            Debug.Log("No spawnable script on game object!!!");
            return null;
        }

        public void EmulateLandingOnCurrentPlatform()
        {
            OnPlatformLanded(GetCurrentPlatform());
        }

        /// <summary>
        /// Returns a new list of the active platforms that have a Platform component; platforms in
        /// recycling are left out.
        /// </summary>
        public IEnumerable<Platform> GetPlatforms()
        {
            List<Platform> result = new List<Platform>();
            foreach (GameObject obj in _activePlatforms)
            {
                Platform platform = obj.GetComponent<Platform>();
                if (platform != null)
                {
                    result.Add(platform);
                }
            }

            return result;
        }

        private void OnPlatformLanded(GameObject platform)
        {
            // The speed is taken from the landed and next platforms before AddPlatform appends
            // one. StartCoroutine runs RecyclingRoutine up to its first yield at once, so the
            // landed platform leaves the active list before this returns.
            float ratio = GetNormalizedTimeValue();
            UpdatePlatformSpeed(platform, ratio);
            AddPlatform(ratio);
            StartCoroutine(RecyclingRoutine(platform, 2));
        }

        public void Stop()
        {
            // Zero speed stops the platform motion in Update and tells the environment to stop
            // scrolling.
            _currentPlatformSpeed = 0;
            OnSpeedChanged?.Invoke(0, 0, 0);
        }

        public void AnimateCurrentPlatform()
        {
            AnimatePlatform(GetCurrentPlatform());
        }

        private static void AnimatePlatform(GameObject platform)
        {
            Animator animator = platform.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("Animate");
            }
        }

        private void UpdatePlatformSpeed(GameObject platform, float timeRatio)
        {
            GameObject nextPlatform = GetNextPlatform();
            var ball = GameMode.ReferenceKeeper.ball;
            // Distance is the landed platform's z gap to the ball plus one spacing; e.g. a gap of
            // 0.5, spacing of 10 and a curve value of 1.25 s give 10.5 / 1.25 = 8.4 units/s, so
            // the next platform reaches the ball just as the 1.25 s bounce ends.
            float defaultDistance = platform.transform.position.z - ball.transform.position.z;
            float distance = distanceBetweenPlatforms + defaultDistance;
            _currentPlatformSpeed = distance / timeBetweenPlatformsData.Evaluate(timeRatio);
            GameMode.ReferenceKeeper.ball.BounceTime = timeBetweenPlatformsData.Evaluate(timeRatio);
            // Platforms move along -z, so the environment gets a negative z speed.
            OnSpeedChanged?.Invoke(0, 0, -_currentPlatformSpeed);
        }

        public float GetTimeToNextPlatform()
        {
            return timeBetweenPlatformsData.Evaluate(GetNormalizedTimeValue());
        }

        private float GetDistanceFromBallToNextPlatform(GameObject platform)
        {
            return Mathf.Abs(platform.transform.position.z);
        }

        private float GetDistanceBetweenPlatforms(GameObject platform1, GameObject platform2)
        {
            return Mathf.Abs(platform1.transform.position.z - platform2.transform.position.z);
        }

        private GameObject GetNextPlatform()
        {
            // Needs at least two active platforms; GetCurrentPlatform needs at least one.
            return _activePlatforms[1];
        }

        public GameObject GetCurrentPlatform()
        {
            return _activePlatforms[0];
        }

        public void ResetDefaults()
        {
            // Stops pending recycle coroutines, so the platforms they held, still in
            // _recyclingPlatforms, are freed here instead.
            StopAllCoroutines();
            _recyclingPlatforms.AddRange(_activePlatforms);

            // Each platform that has a SpawnableObject goes back to its pool, and each one raises
            // OnPlatformRecycled, before the starting row is rebuilt.
            for (int i = _recyclingPlatforms.Count - 1; i >= 0; i--)
            {
                SpawnableObject spawnable = _recyclingPlatforms[i].GetComponent<SpawnableObject>();
                if (spawnable != null)
                {
                    _pools[spawnable.type].Free(_recyclingPlatforms[i]);
                }
                OnPlatformRecycled?.Invoke(_recyclingPlatforms[i]);
            }

            _recyclingPlatforms.Clear();
            _activePlatforms.Clear();
            GenerateStartPlatforms();
        }

        private void AddPlatform(float timeRatio)
        {
            GameObject objToSpawn = SpawnNextPlatformObject();

            Transform lastPlatform = _activePlatforms[_activePlatforms.Count - 1].transform;
            Vector3 position = lastPlatform.position;
            // Until the list is longer than countStraightPlatformsOnStart, new platforms copy the
            // last x; e.g. with 3 the first four share x=0, and later ones get a random x within
            // plus or minus the curve value.
            if (_activePlatforms.Count > countStraightPlatformsOnStart)
            {
                position.x = (UnityEngine.Random.value > 0.5f ? 1 : -1) * UnityEngine.Random.Range(0f, distributionPlatfromData.Evaluate(GetNormalizedTimeValue()));
            }
            // Each new platform is one spacing further along z than the current last one.
            position.z += distanceBetweenPlatforms;
            objToSpawn.transform.position = position;
            StrafeMovement strafeMovement = objToSpawn.GetComponent<StrafeMovement>();
            if (strafeMovement != null)
            {
                // A random direction and starting phase keep neighbouring strafing platforms from
                // moving in step.
                strafeMovement.SetDirectionAndStartTime(UnityEngine.Random.value > 0.5f, UnityEngine.Random.value);
            }

            OnPlatformSpawned?.Invoke(objToSpawn);
            _activePlatforms.Add(objToSpawn);
        }

        private float GetNormalizedTimeValue()
        {
            // E.g. 300 s of game time with a 600 s limit gives 0.5; past 600 s it stays at 1.
            return Mathf.Clamp01(_gameStats.GetGameTime() / increasingDifficultyTimeLimit);
        }

        private IEnumerator RecyclingRoutine(GameObject obj, float delay)
        {
            // These two steps run as soon as the coroutine starts, before the delay.
            _activePlatforms.Remove(obj);
            _recyclingPlatforms.Add(obj);
            yield return new WaitForSeconds(delay);
            // After the delay the platform, which Update has kept moving, goes back to its pool.
            _recyclingPlatforms.Remove(obj);
            SpawnableObject spawnable = obj.GetComponent<SpawnableObject>();
            if (spawnable != null)
            {
                _pools[spawnable.type].Free(obj);
            }

            OnPlatformRecycled?.Invoke(obj);
        }

        private void Update()
        {
            if (TimeManager.IsGamePaused)
            {
                return;
            }

            // Walks both lists with one index from the end, so recycling platforms keep moving
            // until they are freed.
            int max = Mathf.Max(_activePlatforms.Count, _recyclingPlatforms.Count);
            for (int i = max - 1; i >= 0; i--)
            {
                if (i < _activePlatforms.Count)
                {
                    MovePlatform(_activePlatforms[i]);
                }

                if (i < _recyclingPlatforms.Count)
                {
                    MovePlatform(_recyclingPlatforms[i]);
                }
            }
        }

        /// <summary>
        /// delta is an extra z offset; calls here leave it at 0.
        /// </summary>
        private void MovePlatform(GameObject platform, float delta = 0)
        {
            Vector3 currentPosition = platform.transform.position;
            _targetPosition.Set(currentPosition.x, currentPosition.y, currentPosition.z + delta - _currentPlatformSpeed * Time.deltaTime);
            platform.transform.position = _targetPosition;
        }
    }
}
