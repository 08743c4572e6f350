/*
 * Draws a laser line between two transforms and detonates the owning explosive when something
 * hostile crosses it. After a three-second delay, Start casts a line from `from` to `to`, moves
 * `to` to the first hit and draws a VectorLine. It stores the line's object in the shared
 * laserArray on the root PlayerExplosive. Each frame, the owning client recasts the line and
 * starts Detonate on an enemy hit. The lasers are destroyed once either end transform is gone, or
 * when this component is disabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DrawLine : UnityEngine.MonoBehaviour
{
    public Transform from;
    public Transform to;
    public Material tracerMat;
    public bool sendHitMessage;
    public Transform hitTarget;
    public string hitMessage;
    private PlayerExplosive playerExplosive;
    private RaycastHit hit;
    /// <summary>
    /// Starts at layer 1 only; Main inverts it to every layer except layer 0.
    /// </summary>
    private int layerMask = 1;
    public virtual void Awake()
    {
        // Searched on the root, so every laser under one player shares one PlayerExplosive and one
        // laserArray.
        playerExplosive = (PlayerExplosive) transform.root.GetComponent(typeof(PlayerExplosive));
    }

    public virtual System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(3f);
        // Shortens the beam so it ends at the first surface it hits.
        to.position = DoRaycast();
        // Built with tracerMat and width 2.
        VectorLine line = new VectorLine("Laser", new Vector3[]{from.position, to.position}, tracerMat, 2);
        // Recorded in the shared array so Update and OnDisable can destroy it later.
        playerExplosive.laserArray.Push(line.vectorObject);
        Vector.DrawLine3DAuto(line);
    }

    public virtual Vector3 DoRaycast()
    {
        if (!Physics.Linecast(from.position, to.position, out hit))
        {
            return to.position;
        }
        return hit.point;
    }

    public virtual void Update()
    {
        // A missing end means the beam can no longer be measured, so all lasers in the array are
        // destroyed instead.
        if (to == null || from == null)
        {
            IEnumerator lasers = UnityRuntimeServices.GetEnumerator(playerExplosive.laserArray);
            while (lasers.MoveNext())
            {
                object current;
                GameObject laser;
                if (null == (current = lasers.Current) || current is GameObject)
                {
                    laser = (GameObject) current;
                }
                else
                {
                    laser = (GameObject) Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(GameObject));
                }
                GameObject.Destroy(laser);
                UnityRuntimeServices.Update(lasers, laser);
            }
            return;
        }
        // Only the owner's copy with sendHitMessage set tests for hits, so remote copies never
        // start a detonation themselves.
        if (!sendHitMessage || playerExplosive == null || !playerExplosive.photonView.isMine)
        {
            return;
        }
        if (Physics.Linecast(from.position, to.position, out hit, layerMask))
        {
            // Anything under the placing player's own root is ignored.
            if (hit.collider.transform.root == playerExplosive.playerControl.transform)
            {
                Debug.Log("Detected Self");
            }
            else if (hit.collider.GetComponent<Health>())
            {
                // Team 0 treats every Health holder as an enemy, including players on team 0.
                if (playerExplosive.playerControl.team != hit.collider.GetComponent<Health>().team || playerExplosive.playerControl.team == 0)
                {
                    Debug.Log("Detected Enemy");
                    // Detonation runs on PlayerExplosive after 0.15 s, not on this component.
                    playerExplosive.StartCoroutine_Auto(playerExplosive.Detonate(0.15f));
                }
                else
                {
                    Debug.Log("Detected Friendly");
                }
            }
            else
            {
                Debug.Log("Detected Non-Player");
            }
        }
    }

    public virtual void OnDisable()
    {
        IEnumerator lasers = UnityRuntimeServices.GetEnumerator(playerExplosive.laserArray);
        while (lasers.MoveNext())
        {
            object current;
            GameObject laser;
            if (null == (current = lasers.Current) || current is GameObject)
            {
                laser = (GameObject) current;
            }
            else
            {
                laser = (GameObject) Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(GameObject));
            }
            GameObject.Destroy(laser);
            UnityRuntimeServices.Update(lasers, laser);
        }
    }

    public virtual void Main()
    {
        layerMask = ~layerMask;
    }
}
