/*
 * Each frame, moves this object to the target's position plus a fixed world-space offset, and does
 * nothing while no target is set.
 */
using UnityEngine;

public class FollowGameObject : MonoBehaviour
{
    public Transform Target;
    public Vector3 Offset;

    private Transform _selfTransform;

    protected void Awake()
    {
        _selfTransform = transform;
    }

    protected void Update()
    {
        if (Target == null)
        {
            return;
        }

        _selfTransform.position = Target.position + Offset;
    }
}
