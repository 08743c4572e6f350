// Stand-in for UnityScript.Lang.UnityRuntimeServices: the UnityScript runtime's late-bound member
// access, calls and for-in loops, plus writing mutated value-type copies back to where they came
// from (`transform.position.x = 5` compiles to GetProperty, SetProperty on the boxed copy, then
// PropagateValueTypeChanges).
using System;
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    public class UnityRuntimeServices
    {
        /// <summary>A public field or property by name (static through a System.Type target).</summary>
        public static object GetProperty(object target, string name)
        {
            return RuntimeServices.GetProperty(target, name);
        }

        /// <summary>
        /// Calls a public method by name and fitting arguments (static through a System.Type
        /// target). The script base type names the class the calling script derives from; methods
        /// are looked up on the target only.
        /// </summary>
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
        {
            return RuntimeServices.Invoke(target, name, args);
        }

        /// <summary>
        /// The enumerator a for-in loop walks: a UnityScript Array's own (which supports Update),
        /// any other enumerable's, or a single value is an error.
        /// </summary>
        public static IEnumerator GetEnumerator(object obj)
        {
            if (obj == null)
            {
                throw new NullReferenceException("Cannot iterate over null.");
            }
            IEnumerator enumerator = obj as IEnumerator;
            if (enumerator != null)
            {
                return enumerator;
            }
            IEnumerable enumerable = obj as IEnumerable;
            if (enumerable != null)
            {
                return enumerable.GetEnumerator();
            }
            throw new InvalidCastException(obj.GetType().FullName + " cannot be iterated.");
        }

        /// <summary>
        /// Writes the loop variable back into the element the enumerator stands on, when the
        /// enumerator came from a UnityScript Array; other enumerators are left alone.
        /// </summary>
        public static void Update(IEnumerator e, object newValue)
        {
            Array.UpdatableEnumerator updatable = e as Array.UpdatableEnumerator;
            if (updatable != null)
            {
                updatable.Update(newValue);
            }
        }

        /// <summary>
        /// Stores mutated value-type copies back, innermost first: each change whose value is a
        /// boxed struct is written into its target's member; the chain stops at the first value
        /// that is not a value type (a reference was changed in place) or after writing into a
        /// target that is not itself a value-type copy.
        /// </summary>
        public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
        {
            foreach (ValueTypeChange change in changes)
            {
                if (change.Value == null || !change.Value.GetType().IsValueType)
                {
                    break;
                }
                change.Propagate();
                if (change.Target == null || change.Target is Type || !change.Target.GetType().IsValueType)
                {
                    break;
                }
            }
        }

        public abstract class ValueTypeChange
        {
            public object Target;
            public object Value;

            protected ValueTypeChange(object target, object value)
            {
                Target = target;
                Value = value;
            }

            public abstract void Propagate();
        }

        /// <summary>A value-type copy read from member Member of Target.</summary>
        public class MemberValueTypeChange : ValueTypeChange
        {
            public string Member;

            public MemberValueTypeChange(object target, string member, object value)
                : base(target, value)
            {
                Member = member;
            }

            public override void Propagate()
            {
                RuntimeServices.SetProperty(Target, Member, Value);
            }
        }
    }
}
