// Stand-in for the decal add-on's DecalMode: how a decal is built. The scripts only ask for Static.
public enum DecalMode
{
    Static
}
