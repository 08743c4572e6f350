// Stand-in for PUN classic's small types: PhotonTargets, ConnectionState, ViewSynchronization, the
// [RPC] attribute, PhotonMessageInfo and PhotonStream.
using System;
using System.Collections.Generic;

// Who an RPC goes to. The buffered kinds are also kept by the relay for players who join later.
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}

// How a PhotonView sends its observed component: Off sends nothing; the others send a few times a
// second.
public enum ViewSynchronization
{
    Off,
    ReliableDeltaCompressed,
    Unreliable,
    UnreliableOnChange
}

// Marks a method that PhotonView.RPC may call by name.
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class RPC : Attribute
{
}

// Who sent an RPC or a serialized update, when (sender's clock, seconds), and through which view.
public class PhotonMessageInfo
{
    public PhotonPlayer sender;
    public double timestamp;
    public PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView photonView)
    {
        this.sender = sender;
        this.timestamp = timestamp;
        this.photonView = photonView;
    }

    public override string ToString()
    {
        return "[PhotonMessageInfo: sender='" + sender + "' view=" + (photonView != null ? photonView.ToString() : "null") + " timestamp=" + timestamp + "]";
    }
}

// The values an observed component writes (on its owner) or reads (everywhere else) in
// OnPhotonSerializeView, in the same order.
public class PhotonStream
{
    readonly bool writing;
    readonly List<object> data;
    int readIndex;

    public PhotonStream(bool write, object[] incoming)
    {
        writing = write;
        data = incoming != null ? new List<object>(incoming) : new List<object>();
    }

    public bool isWriting
    {
        get { return writing; }
    }

    public int Count
    {
        get { return data.Count; }
    }

    public void SendNext(object obj)
    {
        if (!writing)
        {
            UnityEngine.Debug.LogError("PhotonStream.SendNext: the stream is for reading");
            return;
        }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (writing)
        {
            UnityEngine.Debug.LogError("PhotonStream.ReceiveNext: the stream is for writing");
            return null;
        }
        if (readIndex >= data.Count)
        {
            UnityEngine.Debug.LogError("PhotonStream.ReceiveNext: no more values (" + data.Count + " were sent)");
            return null;
        }
        return data[readIndex++];
    }

    internal object[] ToArray()
    {
        return data.ToArray();
    }
}
