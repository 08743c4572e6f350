// Stand-in for PUN classic's PhotonViewID: a view's network id and its owner (null for scene
// objects, which the master client controls). Ids of instantiated objects are ownerId*1000+n.
public class PhotonViewID
{
    readonly int id;
    readonly PhotonPlayer ownerPlayer;

    public PhotonViewID(int id, PhotonPlayer owner)
    {
        this.id = id;
        ownerPlayer = owner;
    }

    public int ID
    {
        get { return id; }
    }

    public PhotonPlayer owner
    {
        get { return ownerPlayer; }
    }

    public bool isMine
    {
        get { return ownerPlayer == null ? PhotonNetwork.isMasterClient : ownerPlayer.isLocal; }
    }

    public override bool Equals(object obj)
    {
        PhotonViewID other = obj as PhotonViewID;
        return other != null && other.id == id;
    }

    public override int GetHashCode()
    {
        return id;
    }

    public override string ToString()
    {
        return "(" + id + ")";
    }
}
