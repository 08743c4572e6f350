/*
 * Keeps a player object in step across the Photon network. The owning client writes its look-bone
 * rotation, two animation names, position and rotation into the stream. Other clients read these
 * values and disable the listed scripts. They also run Smooth, which eases the transform and look
 * bone toward the last received values.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NetworkedObject : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Disabled only on non-owned copies, so local-only behaviour runs just on the owner.
    /// </summary>
    public MonoBehaviour[] scripts;
    private PlayerCamera playerCamera;
    private PlayerControl playerControl;
    private PhotonView photonView;
    private bool localPlayer;
    private Transform myTransform;
    private Vector3 destPlayerPos = Vector3.zero;
    private Quaternion destPlayerRot = Quaternion.identity;
    private Quaternion destLookBoneRot = Quaternion.identity;
    public virtual void Awake()
    {
        playerControl = (PlayerControl) GetComponent(typeof(PlayerControl));
        playerCamera = playerControl.playerCamera;
        myTransform = (Transform) GetComponent(typeof(Transform));
        photonView = PhotonView.Get(this);
    }

    public virtual void Start()
    {
        // Ownership is read once here, and it decides for good whether scripts are switched off.
        localPlayer = photonView.isMine;
        if (!localPlayer)
        {
            DisableScripts();
            StartCoroutine_Auto(Smooth());
        }
    }

    public virtual void DisableScripts()
    {
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].enabled = false;
        }
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must pull values in the same order they were written: look rotation, additive
        // animation, animation name, position, rotation.
        if (stream.isWriting)
        {
            stream.SendNext(playerControl.lookBone.rotation);
            stream.SendNext(playerControl.additiveAnim);
            stream.SendNext(playerControl.animName);
            stream.SendNext(myTransform.position);
            stream.SendNext(myTransform.rotation);
        }
        else
        {
            destLookBoneRot = (Quaternion) stream.ReceiveNext();
            object additiveValue;
            // Null or string values are taken as they are, and anything else is coerced to a
            // string.
            if (null == (additiveValue = stream.ReceiveNext()) || additiveValue is string)
            {
                playerControl.additiveAnim = (string) additiveValue;
            }
            else
            {
                playerControl.additiveAnim = (string) Boo.Lang.Runtime.RuntimeServices.Coerce(additiveValue, typeof(string));
            }
            object animValue;
            if (null == (animValue = stream.ReceiveNext()) || animValue is string)
            {
                playerControl.animName = (string) animValue;
            }
            else
            {
                playerControl.animName = (string) Boo.Lang.Runtime.RuntimeServices.Coerce(animValue, typeof(string));
            }
            destPlayerPos = (Vector3) stream.ReceiveNext();
            destPlayerRot = (Quaternion) stream.ReceiveNext();
        }
    }

    /// <summary>
    /// Never ends and runs only on remote copies. It moves a fraction deltaTime*10 of the remaining
    /// gap each frame, which is about one sixth at 60 fps. Lerp clamps, so a frame slower than 0.1
    /// s snaps straight to the target.
    /// </summary>
    public virtual IEnumerator Smooth()
    {
        while (true)
        {
            myTransform.position = Vector3.Lerp(myTransform.position, destPlayerPos, Time.deltaTime * 10);
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, destPlayerRot, Time.deltaTime * 10);
            if (playerControl)
            {
                // The result goes only into smoothedLookBoneRot, and this class does not apply it
                // to the bone.
                playerControl.smoothedLookBoneRot = Quaternion.Lerp(playerControl.lookBone.rotation, destLookBoneRot, Time.deltaTime * 10);
            }
            yield return null;
        }
    }

    public virtual void Main()
    {
    }
}
