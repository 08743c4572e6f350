// Stand-in for UnityEngine.GUILayoutOption (Unity 4): one size hint given to a GUILayout call.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Kind
        {
            Width,
            Height,
            MinWidth,
            MaxWidth,
            MinHeight,
            MaxHeight,
            ExpandWidth,
            ExpandHeight
        }

        internal readonly Kind kind;
        internal readonly float value;

        internal GUILayoutOption(Kind kind, float value)
        {
            this.kind = kind;
            this.value = value;
        }
    }
}
