/*
 * Plays pooled visual effects by type. Start builds one pool per configured prefab. Perform takes
 * an instance, places it at the target, makes it follow the target if it can and starts its
 * particle system. A coroutine then returns the instance to its pool after the effect's duration.
 * A Perform call before Start finds no pool and only logs.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using UnityEngine;

public class EffectsController : MonoBehaviour
{
    private readonly Dictionary<EffectType, Pool> effects = new Dictionary<EffectType, Pool>();
    [SerializeField] private List<EffectData> _effectData;
    
    [SerializeField] private float defaultEffectDuration = 3f;

    private void Start()
    {
        foreach (var effectData in _effectData)
        {
            var pool = new Pool(effectData.prefab);
            // A repeated effect type in the list makes Add throw.
            effects.Add(effectData.effectType, pool);
        }
    }

    public void Perform(EffectType effectType, Transform targetTransform, Vector3 offset, bool removeWhenFinished = true)
    {
        effects.TryGetValue(effectType, out var pool);
        if (pool == null)
        {
            Debug.Log($"Perform failed on {effectType} cause pool doesn't exist");
            return;
        }
        var effect = pool.Obtain();
        effect.transform.position = targetTransform.position;

        var followTransform = effect.GetComponent<FollowTransform>();
        if (followTransform != null)
        {
            followTransform.Offset = offset;
            followTransform.TargetTransform = targetTransform;
            followTransform.IsSnap = true;
        }

        var psComponent = effect.GetComponent<ParticleSystem>();
        var duration = 0f;
        if (psComponent != null)
        {
            // Clearing first drops any particles left over from the instance's previous use.
            psComponent.Clear();
            psComponent.Play();
            // The main module's duration sets the recycle delay; objects without a particle system
            // use defaultEffectDuration instead.
            duration = psComponent.main.duration;
        }
        else
        {
            duration = defaultEffectDuration;
        }

        // With removeWhenFinished false, no recycling is scheduled for this instance.
        if (!removeWhenFinished)
        {
            return;
        }
        
        StartCoroutine(RecyclingRoutine(effectType, effect,duration));
    }

    private IEnumerator RecyclingRoutine(EffectType effectType, GameObject effect, float delay )
    {
        yield return new WaitForSeconds(delay);
       
        effects.TryGetValue(effectType, out var pool);
        pool?.Free(effect);
        // The follow target is cleared so a freed instance stops tracking its old target.
        var followTransform = effect.GetComponent<FollowTransform>();
        if (followTransform != null)
        {
            followTransform.TargetTransform = null;
            followTransform.IsSnap = true;
        }
    }
}
