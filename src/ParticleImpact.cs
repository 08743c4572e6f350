/*
 * Fires every child ParticleEmitter once at spawn. On the owning client, it then removes the
 * object across the network after a delay.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ParticleImpact : UnityEngine.MonoBehaviour
{
    public Component[] particles;
    public int manualDelayParticle;
    private PhotonView photonView;
    public virtual void Awake()
    {
        photonView = PhotonView.Get(this);
        particles = GetComponentsInChildren(typeof(ParticleEmitter));
    }

    public virtual void Start()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            // Calls Emit by name on each emitter found in Awake.
            UnityRuntimeServices.Invoke(particles[i], "Emit", new object[0], typeof(MonoBehaviour));
        }
        if (photonView.isMine)
        {
            StartCoroutine_Auto(Destroy());
        }
    }

    public virtual System.Collections.IEnumerator Destroy()
    {
        // For example, a manualDelayParticle of 3 gives 5 seconds.
        yield return new WaitForSeconds(2 + manualDelayParticle);
        PhotonNetwork.Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
