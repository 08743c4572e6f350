// Stand-in for PUN classic's Room: the room this client is in (PhotonNetwork.room).
using System.Collections;

public class Room : RoomInfo
{
    internal Room(string name, int maxPlayers, bool open, bool visible, Hashtable customProperties)
        : base(name, 0, maxPlayers, open, visible, customProperties)
    {
    }

    public override int playerCount
    {
        get { return PhotonNetwork.room == this ? PhotonNetwork.playerList.Length : 0; }
    }

    // Merges the given keys into the room's properties (a null value removes the key) and sends the
    // change to the others and to the lobby list.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Hashtable changes = new Hashtable(propertiesToSet);
        PhotonNetwork.MergeProperties(properties, changes);
        PhotonNetwork.SendRoomProperties(this, changes);
    }
}
