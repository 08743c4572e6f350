// Stand-in for Boo.Lang.Hash (Boo's hash table type): a plain Hashtable. Nothing in src/ builds
// one; the namespace is here because several scripts import Boo.Lang.
using System;
using System.Collections;

namespace Boo.Lang
{
    [Serializable]
    public class Hash : Hashtable
    {
    }
}
