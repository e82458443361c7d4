/*
 * Flies a food picture to a target item during the unlock sequence, then reports back. Init sets
 * the picture, target and callback. OnAnimationStep starts the move, and OnAnimationEnd runs the
 * callback and destroys the object.
 */
using System;

using DG.Tweening;

using FluxCore;

using UnityEngine;
using UnityEngine.UI;

public class FoodUnlockAnimation : MonoBehaviour
{
    [SerializeField]
    private AnimationClip AnimationClip;

    [SerializeField]
    private Image FoodImage;

    [SerializeField]
    private RectTransform Poloraid;

    [SerializeField]
    private float FloatAnimationTime;

    private FoodInfo _data;

    private Action _onComplete;

    private RectTransform _target;

    public void Init(FoodInfo data, RectTransform target, Action onComplete)
    {
        _target = target;
        _data = data;

        _onComplete = onComplete;

        FoodImage.sprite = SingletonComponent<FoodManager>.Instance.GetSpriteOfFood(data);
    }

    public void OnAnimationStep()
    {
        // Uses the target's position at this call; a later move of the target is not followed.
        Poloraid.DOMove(_target.position, FloatAnimationTime);
    }

    public void OnAnimationEnd()
    {
        _onComplete();
        Destroy(gameObject);
    }
}
