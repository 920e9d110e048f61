/*
 * Triggers one effect of the configured type at flashPosition every intervalBetweenEffects
 * seconds, through the assigned EffectsController.
 */
using UnityEngine;

public class EffectPerformer : MonoBehaviour
{
    [SerializeField] private EffectsController _effectsController;
    [SerializeField] private EffectType _effectType;
    [SerializeField] private float intervalBetweenEffects;
    [SerializeField] private Transform flashPosition;
    public EffectsController EffectsController
    {
        set => _effectsController = value;
        get => _effectsController;
    }

    private Vector3 _effectOffset;
    private float currentTimer;

    private void Start()
    {
        if (_effectsController == null)
        {
            Debug.Log("EffectsController is Null!!!");
        }
    }

    private void Update()
    {
        // An interval of 0 or a missing controller turns the timer off.
        if(intervalBetweenEffects == 0 || _effectsController == null)
            return;
        currentTimer += Time.deltaTime;
        // The timer restarts at 0 and drops the overshoot, so each interval runs slightly longer
        // than configured.
        if (currentTimer > intervalBetweenEffects)
        {
            currentTimer = 0f;
            _effectsController.Perform(_effectType, flashPosition, Vector3.zero);
        }
    }
}
