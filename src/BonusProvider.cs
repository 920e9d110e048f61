/*
 * Decides when a pooled bonus object appears on a newly spawned platform and when it counts as
 * grabbed. OnPlatformSpawned raises the chance of a bonus as more platforms are passed since the
 * last one. OnPlatformPassed collects a bonus whose x position is close enough to its platform.
 * OnPlatformRecycled detaches the bonus and returns it to the pool. The static platform-to-bonus
 * map links these three calls and is shared by every provider instance.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

public class BonusProvider : MonoBehaviour
{
    
    [SerializeField] private BonusControllerConfig config;
    [SerializeField] private GameObject bonusPrefab;
    private Pool _objectPool;
    /// <summary>
    /// Counts successful passes since a bonus was last placed or collected; both events reset it to
    /// 0.
    /// </summary>
    private int _currentCountOfPassedPlatformsFromLastBonus;

    private static Dictionary<GameObject, GameObject> _attachedObjectsDict =
        new Dictionary<GameObject, GameObject>();

    public event Action<GameObject, GameObject> onBonusCollected;

    private void Awake()
    {
        _objectPool = new Pool(bonusPrefab);
    }

    public void OnPlatformPassed(GameObject platform, bool successfully)
    {
        if (!successfully)
        {
            return;
        }
        
        _currentCountOfPassedPlatformsFromLastBonus++;
        _attachedObjectsDict.TryGetValue(platform, out var bonus);
        // Only the horizontal gap is compared: with maxSuccessGrabDistance 0.5 and a platform at x
        // 2.0, a bonus at x 2.3 is collected and one at x 2.6 is not.
        if (bonus != null && Mathf.Abs(platform.transform.position.x - bonus.transform.position.x) <= config.maxSuccessGrabDistance)
        {
            _currentCountOfPassedPlatformsFromLastBonus = 0;
            bonus?.GetComponent<IGameBonus>()?.Collect();
            onBonusCollected?.Invoke(platform, bonus);
            // Recycling here returns the bonus to the pool at once and drops its map entry, so a
            // later pass over the same platform finds nothing to collect.
            OnPlatformRecycled(platform);
        }
    }

    public void OnPlatformSpawned(GameObject platform)
    {
        if(_currentCountOfPassedPlatformsFromLastBonus < config.minDistanceBetweenBonuses)
        {
            return;
        }

        // Progress toward maxDistanceBetweenBonuses is clamped to 0..1 before the curve is
        // sampled; 6 passes with a max of 12 evaluate the curve at 0.5.
        var probability = config.probabilityCurve.Evaluate(Mathf.Clamp01(_currentCountOfPassedPlatformsFromLastBonus /(float)config.maxDistanceBetweenBonuses));
        var randomValue = UnityEngine.Random.value;
       
        if(randomValue < probability)
        {
            _attachedObjectsDict.TryGetValue(platform, out var bonus);
            // A platform that already holds a bonus keeps it and the counter is not reset; only
            // its mesh is refreshed.
            if (bonus == null)
            {
                bonus = _objectPool.Obtain();
                SetupVisualAttachment(platform, bonus);
                _attachedObjectsDict.Add(platform, bonus);
                _currentCountOfPassedPlatformsFromLastBonus = 0;
            }
            bonus.GetComponent<IGameBonus>()?.UpdateMesh();
        }
    }

    private static void SetupVisualAttachment(GameObject platform,GameObject bonus)
    {
        var followTransform = bonus.GetComponent<FollowTransform>();
        var platformTransform = platform.transform;
        followTransform.TargetTransform = platformTransform;
        followTransform.StartPosition = platformTransform.position;
        followTransform.IsSnap = true;
        followTransform.Snap();
    }

    public void OnPlatformRecycled(GameObject platform)
    {
        _attachedObjectsDict.TryGetValue(platform, out GameObject bonus);
        if (bonus == null)
        {
            return;
        }
        bonus.GetComponent<FollowTransform>().TargetTransform = null;
        _objectPool.Free(bonus);
        _attachedObjectsDict.Remove(platform);
    }
}
