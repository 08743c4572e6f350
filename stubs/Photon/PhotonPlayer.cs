// Stand-in for PUN classic's PhotonPlayer: a player in the room (or the local player before joining
// one, ID -1), with a name and custom properties that go to the others.
using System.Collections;

public class PhotonPlayer
{
    int actorId;
    string nickName;
    readonly bool local;
    readonly Hashtable properties = new Hashtable();

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        local = isLocal;
        actorId = actorID;
        nickName = name ?? "";
    }

    public int ID
    {
        get { return actorId; }
    }

    // The player's name (PhotonNetwork.playerName for the local player).
    public string name
    {
        get { return nickName; }
    }

    public bool isLocal
    {
        get { return local; }
    }

    // The player's properties as last set here or heard from the relay (a live table).
    public Hashtable customProperties
    {
        get { return properties; }
    }

    // Merges the given keys into this player's properties (a null value removes the key) and sends
    // the change to the others in the room.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Hashtable changes = new Hashtable(propertiesToSet);
        PhotonNetwork.MergeProperties(properties, changes);
        PhotonNetwork.SendPlayerProperties(this, changes);
    }

    internal void SetId(int id)
    {
        actorId = id;
    }

    internal void SetNameLocally(string name)
    {
        nickName = name ?? "";
    }

    public override string ToString()
    {
        return nickName;
    }
}
