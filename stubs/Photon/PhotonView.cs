// Stand-in for PUN classic's PhotonView: the component that gives a GameObject a network id, runs
// [RPC] methods by name on every client, and sends its observed component's OnPhotonSerializeView
// from the owner to the others.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    // The component sent by OnPhotonSerializeView (a MonoBehaviour) or by position, rotation and
    // scale (a Transform); null sends nothing.
    public Component observed;
    public ViewSynchronization synchronization = ViewSynchronization.Unreliable;

    // Set by the host on prefab or scene views when wanted; 0 means "not set": scene views then get
    // the lowest free scene id, in the order they woke up, at the next frame start (or when an RPC
    // is sent through them first): the same on every client that builds the same level.
    private PhotonViewID id;

    // The first view id of the network instantiation that made this object (0: a scene view).
    internal int instantiationId;
    internal int group;
    internal object[] instantiationData;

    public PhotonViewID viewID
    {
        get { return id ?? new PhotonViewID(0, null); }
        set
        {
            PhotonViewID old = id;
            id = value;
            PhotonNetwork.ViewIdChanged(this, old);
        }
    }

    internal PhotonViewID rawViewID
    {
        get { return id; }
    }

    internal void SetViewIdQuietly(PhotonViewID value)
    {
        id = value;
    }

    public PhotonPlayer owner
    {
        get { return viewID.owner; }
    }

    // True on the owner's client; for scene objects, on the master client.
    public bool isMine
    {
        get { return viewID.isMine; }
    }

    private void Awake()
    {
        PhotonNetwork.ViewAwake(this);
    }

    private void OnDestroy()
    {
        PhotonNetwork.ViewDestroyed(this);
    }

    // Runs the [RPC] method on the chosen clients: at once here when the targets include this
    // client, through the relay for the others.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, null, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, PhotonTargets.Others, targetPlayer == null ? PhotonNetwork.NoPlayer : targetPlayer, parameters);
    }

    // The PhotonView on the component's GameObject (null when it has none).
    public static PhotonView Get(Component component)
    {
        if (component == null)
        {
            return null;
        }
        return component.GetComponent(typeof(PhotonView)) as PhotonView;
    }

    // The live view with this id, or null.
    public static PhotonView Find(int viewID)
    {
        return PhotonNetwork.FindView(viewID);
    }

    public override string ToString()
    {
        string objectName = this ? gameObject.name : "destroyed";
        return string.Format("View ({0}) on {1}{2}", id != null ? id.ID : 0, objectName, id == null || id.owner == null ? " (scene)" : "");
    }
}
