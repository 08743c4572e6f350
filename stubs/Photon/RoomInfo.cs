// Stand-in for PUN classic's RoomInfo: a room as listed in the lobby (name, players, limit, open,
// and the custom properties listed for the lobby).
using System.Collections;

public class RoomInfo
{
    protected string roomName;
    protected int count;
    protected int limit;
    protected bool isOpen = true;
    protected bool isVisible = true;
    protected Hashtable properties = new Hashtable();

    internal RoomInfo(string name, int playerCount, int maxPlayers, bool open, bool visible, Hashtable customProperties)
    {
        roomName = name;
        count = playerCount;
        limit = maxPlayers;
        isOpen = open;
        isVisible = visible;
        if (customProperties != null)
        {
            properties = customProperties;
        }
    }

    public string name
    {
        get { return roomName; }
    }

    public virtual int playerCount
    {
        get { return count; }
    }

    // 0 means no limit.
    public int maxPlayers
    {
        get { return limit; }
    }

    public bool open
    {
        get { return isOpen; }
    }

    public bool visible
    {
        get { return isVisible; }
    }

    public Hashtable customProperties
    {
        get { return properties; }
    }

    public override string ToString()
    {
        return "Room: '" + roomName + "' " + (isVisible ? "visible" : "hidden") + "," + (isOpen ? "open" : "closed") + " " + playerCount + "/" + limit + " players";
    }
}
