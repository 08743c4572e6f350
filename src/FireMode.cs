/*
 * Ten fire modes numbered 0 to 9; Single is the default value.
 */
using System;
public enum FireMode
{
    Single,
    Burst,
    Auto,
    Spray,
    Grenade,
    C4,
    Claymore,
    Launcher,
    SupplyBox,
    Shield
}
