/*
 * Keeps a light's rigidbody swaying by giving it a kick in a random direction at irregular
 * intervals. Sleep thresholds are zeroed so physics keeps moving both bodies.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityScript.Lang;

[Serializable]
public class SwayLight : UnityEngine.MonoBehaviour
{
    public float sway = 2f;
    public float frequency;
    public Rigidbody lightR;
    private Vector3 startPos;
    private Transform myTransform;
    private Rigidbody myRigidbody;
    public virtual void Awake()
    {
        myRigidbody = (Rigidbody) GetComponent(typeof(Rigidbody));
        myTransform = (Transform) GetComponent(typeof(Transform));
        startPos = myTransform.position;
    }

    public virtual void Start()
    {
        // With zero thresholds the bodies do not fall asleep at low speeds, so small kicks still
        // move them.
        myRigidbody.sleepVelocity = 0f;
        myRigidbody.sleepAngularVelocity = 0f;
        lightR.sleepVelocity = 0f;
        lightR.sleepAngularVelocity = 0f;
        StartCoroutine_Auto(RandomlyShake());
    }

    public virtual IEnumerator RandomlyShake()
    {
        while (true)
        {
            Shake();
            // Total gap is frequency plus a draw from -frequency to frequency. For example,
            // frequency 3 gives 0 to 6 seconds.
            yield return new WaitForSeconds(frequency);
            yield return new WaitForSeconds(RandomWait());
        }
    }

    public virtual void Shake()
    {
        float x = Random.Range(-1f, 1f);
        float y = Random.Range(-1f, 1f);
        float z = Random.Range(-1f, 1f);
        // VelocityChange ignores mass, so each kick changes the velocity by exactly sway, for
        // example 2 units per second.
        lightR.AddForce(new Vector3(x, y, z).normalized * sway, ForceMode.VelocityChange);
    }

    public virtual float RandomWait()
    {
        return UnityEngine.Random.Range(-frequency, frequency);
    }

    public virtual void Main()
    {
    }
}
