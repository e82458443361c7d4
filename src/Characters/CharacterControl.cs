/*
 * Moves and animates one map character by hand. MoveTo stores a target and a callback, Update
 * steps the character toward that target each frame at WalkSpeed, and Arrive clears both and calls
 * the callback once. Wave fires the animator trigger and calls back after WaveDuration through a
 * coroutine, so the component must be active for that callback to run. Every call works without an
 * Animator and is logged.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>A character on the map: plays actions, walks to a target, waves, and owns its speech balloon.</summary>
public class CharacterControl : MonoBehaviour
{
    public int CharacterPanelId;
    public SpeechBalloon SpeechBalloon;
    public Animator Animator;
    public float WalkSpeed = 3f;
    public float WaveDuration = 1f;

    /// <summary>
    /// Shared by MoveTo, Update and Arrive; a non-null target means the character is walking.
    /// </summary>
    Transform _target;
    Action<bool, NavMeshPathStatus> _onArrive;

    public void PlayAction(string animationName)
    {
        Debug.Log(name + " plays " + animationName);
        if (Animator != null) Animator.Play(animationName);
    }

    public void StopLoopAction(string animationName)
    {
        Debug.Log(name + " stops " + animationName);
        // The animation name is only logged; any action ends by going back to the Idle state.
        if (Animator != null) Animator.Play("Idle");
    }

    /// <summary>Walks at WalkSpeed and calls back with (true, PathComplete) on arrival.</summary>
    public void MoveTo(Transform target, Action<bool, NavMeshPathStatus> onArrive)
    {
        Debug.Log(name + " walks to " + (target != null ? target.name : "nothing"));
        _target = target;
        _onArrive = onArrive;
        if (Animator != null) Animator.Play("Walk");
        // A null target ends the walk at once with false, so the caller is never left waiting.
        if (target == null) Arrive(false);
    }

    public void Wave(Action onComplete)
    {
        Debug.Log(name + " waves");
        if (Animator != null) Animator.SetTrigger("Wave");
        StartCoroutine(After(WaveDuration, onComplete));
    }

    IEnumerator After(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        if (action != null) action();
    }

    void Update()
    {
        if (_target == null) return;
        Vector3 from = transform.position, to = _target.position;
        float distance = Vector3.Distance(from, to), step = WalkSpeed * Time.deltaTime;
        // Example: WalkSpeed 3 and a frame of 0.1 s give a step of 0.3; at distance 0.2 the
        // character snaps onto the target and arrives, at distance 1 it moves 30% of the way.
        if (distance <= step)
        {
            transform.position = to;
            Arrive(true);
            return;
        }
        float t = step / distance;
        transform.position = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
    }

    void Arrive(bool arrived)
    {
        _target = null;
        if (Animator != null) Animator.Play("Idle");
        // The field is cleared before the call, so a callback that starts a new MoveTo keeps its
        // own new callback.
        var callback = _onArrive;
        _onArrive = null;
        // The status is always the enum's default value, which is PathComplete.
        if (callback != null) callback(arrived, default(NavMeshPathStatus));
    }
}
