/*
 * Spins its transform about the Z axis to a target angle in three phases, driven in FixedUpdate:
 * constant acceleration up to MaxSpeed, a stretch at MaxSpeed, and a matching slowdown. Spin sets
 * the three distances and enables the component. When the slowdown ends, it disables itself and
 * runs the callback.
 */
using System;
using UnityEngine;

public class SpinWheel : MonoBehaviour
{
    [SerializeField]
    private float MaxSpeed = 180f;

    [SerializeField]
    private float Acceleration = 45f;

    private float _targetRotation;

    private float _speed;
    private float _speedUpRotation;
    private float _constantSpeedRotation;
    private float _slowDownRotation;
    private Action _onComplete;

    private Phase _phase = Phase.Idle;

    public void Spin(int fullTurnCount, int sliceCount, int salt, Action onComplete)
    {
        Debug.Log("Spin: Turncount:" + fullTurnCount + " Slicecount:" + sliceCount + " Salt:" + salt);
        // Each slice counts as 45 degrees: 3 turns, 2 slices and salt 10 give 1080 + 90 + 10 =
        // 1180 degrees.
        Spin(fullTurnCount * 360 + sliceCount * 45 + salt, onComplete);
    }

    public void Spin(float targetRotation, Action onComplete)
    {
        _targetRotation = targetRotation;

        // This is the distance covered while speeding up from zero, v squared over 2a: with 180
        // and 45 it takes 4 seconds and 360 degrees, and the slowdown uses the same distance.
        _speedUpRotation = Acceleration * (MaxSpeed / Acceleration) * (MaxSpeed / Acceleration) / 2f;
        _slowDownRotation = _speedUpRotation;

        _constantSpeedRotation = _targetRotation - _speedUpRotation - _slowDownRotation;

        // The two ramps need 720 degrees at the defaults, so a target of 500 is raised to 860,
        // which leaves 140 degrees at full speed.
        while(_constantSpeedRotation < 0)
        {
            Debug.Log("Spin acceleration value not enough for desired total rotation. Total rotation incresed by 360.");
            _targetRotation += 360;
            _constantSpeedRotation = _targetRotation - _speedUpRotation - _slowDownRotation;
		}

        _onComplete = onComplete;

        _phase = Phase.SpeedUp;

        enabled = true;
    }

    private void FixedUpdate()
    {
        if (_phase == Phase.SpeedUp)
        {
            if(_speedUpRotation > 0)
            {
                // Each phase subtracts the distance moved per step, so it ends on the first step
                // after its remaining distance reaches zero.
                transform.eulerAngles += Vector3.back * _speed * Time.fixedDeltaTime;
                _speedUpRotation -= _speed * Time.fixedDeltaTime;
                _speed += Time.fixedDeltaTime * Acceleration;
            }
            else
            {
                _speed = MaxSpeed;
                _phase = Phase.ConstantSpeed;
            }
        }
        else if(_phase == Phase.ConstantSpeed)
        {
            if(_constantSpeedRotation > 0)
            {
                transform.eulerAngles += Vector3.back * _speed * Time.fixedDeltaTime;
                _constantSpeedRotation -= _speed * Time.fixedDeltaTime;
            }
            else
            {
                _speed = MaxSpeed;
                _phase = Phase.SlowDown;
            }
        }
        else if(_phase == Phase.SlowDown)
        {
            if(_slowDownRotation > 0 && _speed > 0)
            {
                _speed -= Time.fixedDeltaTime * Acceleration;
                _slowDownRotation -= _speed * Time.fixedDeltaTime;
                transform.eulerAngles += Vector3.back * _speed * Time.fixedDeltaTime;
            }
            else
            {
                _speed = 0;
                _phase = Phase.Idle;
                enabled = false;

                _onComplete();
			}
        }
    }

    private enum Phase
    {
        Idle,
        SpeedUp,
        ConstantSpeed,
        SlowDown,
    }
}
