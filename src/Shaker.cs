/*
 * Jiggles the object's local rotation. Each of the shakeCount rounds picks the X or Z axis at
 * random and turns 0.6 degrees forward twice, then back twice, waiting oneShakeTime/2 after every
 * step. It therefore ends near its starting rotation; with the defaults that is 2 rounds of 0.04
 * seconds each. Calling Shake during a shake stops the running one and restores the saved rotation
 * before starting again.
 */
using System;
using System.Collections;
using UnityEngine;

public class Shaker : MonoBehaviour
{
    [SerializeField]
    private float oneShakeTime = 0.02f;
    [SerializeField]
    private int shakeCount = 2;

    private Vector3 moveX = new Vector3(1.2f, 0, 0);
    private Vector3 moveZ = new Vector3(0, 0, 1.2f);
    private bool shaking;
    private Quaternion startRotation;

    public void Shake()
    {
        if(shaking)
        {
            // Stopping by name works because the coroutine was started by its string name;
            // restoring startRotation discards the partial tilt.
            StopCoroutine("ShakeCoroutine");
            transform.localRotation = startRotation;
            shaking = false;
        }

        StartCoroutine("ShakeCoroutine");
    }

    private IEnumerator ShakeCoroutine()
    {
        shaking = true;
        // Captured after any restore in Shake, so back-to-back interruptions do not stack their
        // tilts.
        startRotation = transform.localRotation;

        for (int i = 0; i < shakeCount; i++)
        {

            if (UnityEngine.Random.Range(0, 2) == 0)
            {

                SetTransform(true, true, 0);
                yield return YieldContainer.Get(oneShakeTime / 2);
                SetTransform(true, true, 0);
                yield return YieldContainer.Get(oneShakeTime / 2);
                SetTransform(true, false, 0);
                yield return YieldContainer.Get(oneShakeTime / 2);
                SetTransform(true, false, 0);
                yield return YieldContainer.Get(oneShakeTime / 2);
            }
            else
            {
                SetTransform(false, true, 0);
                yield return YieldContainer.Get(oneShakeTime / 2);
                SetTransform(false, true, 0);
                yield return YieldContainer.Get(oneShakeTime / 2);
                SetTransform(false, false, 0);
                yield return YieldContainer.Get(oneShakeTime / 2);
                SetTransform(false, false, 0);
                yield return YieldContainer.Get(oneShakeTime / 2);
            }
        }

        shaking = false;
    }

    private void SetTransform(bool _isX, bool _isPlus, float _posFix)
    {
        if (_isX)
        {
            if (_isPlus)
            {
                // moveX/2 is 0.6 degrees about local X, added to the current Euler angles.
                transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + moveX / 2);
            }
            else
            {
                transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles - moveX / 2);
            }
        }
        else
        {
            if (_isPlus)
            {
                transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + moveZ / 2);
            }
            else
            {
                transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles - moveZ / 2);
            }
        }
    }
}
