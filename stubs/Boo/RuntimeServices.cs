// Stand-in for Boo.Lang.Runtime.RuntimeServices (the Boo runtime used by compiled UnityScript):
// late-bound member access, calls and conversions, done by plain .NET reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Boo.Lang.Runtime
{
    public class RuntimeServices
    {
        const BindingFlags InstanceFlags = BindingFlags.Public | BindingFlags.Instance;
        const BindingFlags StaticFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        // ---- late-bound members ----

        /// <summary>
        /// Reads a public field or property by name. A System.Type target reads a static member of
        /// that type; any other target reads an instance member (or a static one of its class).
        /// </summary>
        public static object GetProperty(object target, string name)
        {
            MemberInfo member = FindMember(target, name, out object instance);
            if (member is FieldInfo field)
            {
                return field.GetValue(instance);
            }
            PropertyInfo property = (PropertyInfo)member;
            if (!property.CanRead || property.GetGetMethod() == null)
            {
                throw new MissingMemberException(DescribeType(target), name);
            }
            return Call(property.GetGetMethod(), instance, Array.Empty<object>());
        }

        /// <summary>
        /// Writes a public field or property by name, converting the value to the member's type
        /// (e.g. an int into a float field). Returns the value written. Writing into a boxed value
        /// type changes that box.
        /// </summary>
        public static object SetProperty(object target, string name, object value)
        {
            MemberInfo member = FindMember(target, name, out object instance);
            if (member is FieldInfo field)
            {
                if (field.IsInitOnly || field.IsLiteral)
                {
                    throw new MemberAccessException("Field " + DescribeType(target) + "." + name + " is read-only.");
                }
                object converted = Coerce(value, field.FieldType);
                field.SetValue(instance, converted);
                return converted;
            }
            PropertyInfo property = (PropertyInfo)member;
            MethodInfo setter = property.GetSetMethod();
            if (setter == null)
            {
                throw new MemberAccessException("Property " + DescribeType(target) + "." + name + " is read-only.");
            }
            object coerced = Coerce(value, property.PropertyType);
            Call(setter, instance, new object[] { coerced });
            return coerced;
        }

        /// <summary>
        /// Calls a public method by name, choosing among overloads by argument count and by how well
        /// the arguments fit the parameter types (exact type first, then assignable, then numeric
        /// conversion). A System.Type target calls a static method of that type.
        /// </summary>
        public static object Invoke(object target, string name, object[] args)
        {
            if (target == null)
            {
                throw new NullReferenceException("Cannot call '" + name + "' on null.");
            }
            if (args == null)
            {
                args = Array.Empty<object>();
            }
            Type staticType = target as Type;
            MethodInfo method = null;
            object instance = null;
            if (staticType != null)
            {
                method = SelectMethod(staticType.GetMethods(StaticFlags), name, args);
            }
            if (method == null)
            {
                Type type = target.GetType();
                method = SelectMethod(type.GetMethods(InstanceFlags | BindingFlags.Static | BindingFlags.FlattenHierarchy), name, args);
                instance = target;
            }
            if (method == null)
            {
                throw new MissingMethodException(DescribeType(target), name);
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] callArgs = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                callArgs[i] = Coerce(args[i], parameters[i].ParameterType);
            }
            return Call(method, method.IsStatic ? null : instance, callArgs);
        }

        static MemberInfo FindMember(object target, string name, out object instance)
        {
            if (target == null)
            {
                throw new NullReferenceException("Cannot access member '" + name + "' of null.");
            }
            Type staticType = target as Type;
            if (staticType != null)
            {
                MemberInfo staticMember = FindIn(staticType, name, StaticFlags);
                if (staticMember != null)
                {
                    instance = null;
                    return staticMember;
                }
            }
            Type type = target.GetType();
            MemberInfo member = FindIn(type, name, InstanceFlags);
            if (member != null)
            {
                instance = target;
                return member;
            }
            member = FindIn(type, name, StaticFlags);
            if (member != null)
            {
                instance = null;
                return member;
            }
            throw new MissingMemberException(DescribeType(target), name);
        }

        static MemberInfo FindIn(Type type, string name, BindingFlags flags)
        {
            // Walk from the most derived class up, so a member hidden with 'new' resolves to the
            // most derived one, as the compiler would.
            for (Type t = type; t != null; t = t.BaseType)
            {
                BindingFlags declared = (flags & ~BindingFlags.FlattenHierarchy) | BindingFlags.DeclaredOnly;
                FieldInfo field = t.GetField(name, declared);
                if (field != null)
                {
                    return field;
                }
                foreach (PropertyInfo property in t.GetProperties(declared))
                {
                    if (property.Name == name && property.GetIndexParameters().Length == 0)
                    {
                        return property;
                    }
                }
            }
            return null;
        }

        static MethodInfo SelectMethod(MethodInfo[] methods, string name, object[] args)
        {
            MethodInfo best = null;
            int bestScore = -1;
            foreach (MethodInfo method in methods)
            {
                if (method.Name != name || method.ContainsGenericParameters)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                // Only overloads whose parameter count equals the argument count are tried in this
                // stub, so a params array or an optional parameter is never filled in; the Boo
                // runtime's own dispatch also matches extra arguments against a params array.
                if (parameters.Length != args.Length)
                {
                    continue;
                }
                int score = 0;
                bool fits = true;
                for (int i = 0; i < args.Length && fits; i++)
                {
                    int s = ArgumentScore(args[i], parameters[i].ParameterType);
                    if (s < 0)
                    {
                        fits = false;
                    }
                    score += s;
                }
                if (fits && score > bestScore)
                {
                    best = method;
                    bestScore = score;
                }
            }
            return best;
        }

        // 3 exact type, 2 assignable, 1 convertible (numbers, enums, strings), -1 no fit.
        static int ArgumentScore(object arg, Type parameterType)
        {
            if (parameterType.IsByRef)
            {
                parameterType = parameterType.GetElementType();
            }
            if (arg == null)
            {
                return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null ? 2 : -1;
            }
            Type argType = arg.GetType();
            if (argType == parameterType)
            {
                return 3;
            }
            if (parameterType.IsAssignableFrom(argType))
            {
                return parameterType == typeof(object) ? 1 : 2;
            }
            if (FindConversionOperator(argType, parameterType) != null)
            {
                return 1;
            }
            if (IsNumeric(argType) && (IsNumeric(parameterType) || parameterType.IsEnum))
            {
                return 1;
            }
            if (argType.IsEnum && IsNumeric(parameterType))
            {
                return 1;
            }
            return -1;
        }

        static object Call(MethodInfo method, object instance, object[] args)
        {
            try
            {
                return method.Invoke(instance, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static string DescribeType(object target)
        {
            Type type = target as Type ?? target.GetType();
            return type.FullName;
        }

        // ---- conversions ----

        /// <summary>
        /// Converts a value to the given type: null stays null (default for value types), a value
        /// already of the type is returned as is, then user conversion operators (op_Implicit /
        /// op_Explicit), then number/enum/bool/string conversions. Anything else is an
        /// InvalidCastException.
        /// </summary>
        public static object Coerce(object value, Type toType)
        {
            if (toType.IsByRef)
            {
                toType = toType.GetElementType();
            }
            if (value == null)
            {
                return toType.IsValueType && Nullable.GetUnderlyingType(toType) == null ? Activator.CreateInstance(toType) : null;
            }
            Type fromType = value.GetType();
            if (toType.IsAssignableFrom(fromType))
            {
                return value;
            }
            Type underlying = Nullable.GetUnderlyingType(toType);
            if (underlying != null)
            {
                return Coerce(value, underlying);
            }
            MethodInfo op = FindConversionOperator(fromType, toType);
            if (op != null)
            {
                return Call(op, null, new object[] { value });
            }
            if (toType.IsEnum)
            {
                if (IsNumeric(fromType) || fromType.IsEnum)
                {
                    return Enum.ToObject(toType, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
                if (value is string text)
                {
                    return Enum.Parse(toType, text);
                }
            }
            if (toType == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (toType == typeof(bool))
            {
                return value is string word ? bool.Parse(word) : ToBool(value);
            }
            if ((IsNumeric(toType) || toType == typeof(char)) && value is IConvertible)
            {
                object source = fromType.IsEnum ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : value;
                if (IsIntegral(toType) && (source is float || source is double || source is decimal))
                {
                    // Fractions are cut off, as a cast does.
                    source = Math.Truncate(Convert.ToDecimal(source, CultureInfo.InvariantCulture));
                }
                return Convert.ChangeType(source, toType, CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException("Cannot convert " + fromType.FullName + " to " + toType.FullName + ".");
        }

        static MethodInfo FindConversionOperator(Type fromType, Type toType)
        {
            foreach (Type owner in new Type[] { fromType, toType })
            {
                for (Type t = owner; t != null; t = t.BaseType)
                {
                    foreach (MethodInfo method in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    {
                        if ((method.Name == "op_Implicit" || method.Name == "op_Explicit") && toType.IsAssignableFrom(method.ReturnType))
                        {
                            ParameterInfo[] parameters = method.GetParameters();
                            if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(fromType))
                            {
                                return method;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public static int UnboxInt32(object value)
        {
            return (int)Coerce(value, typeof(int));
        }

        public static float UnboxSingle(object value)
        {
            return (float)Coerce(value, typeof(float));
        }

        /// <summary>
        /// Truth value of anything: null false, bool itself, numbers non-zero, strings non-empty, an
        /// object with an implicit bool conversion (a Unity object: alive) by that, else true.
        /// </summary>
        public static bool ToBool(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is bool b)
            {
                return b;
            }
            if (value is string s)
            {
                return s.Length > 0;
            }
            Type type = value.GetType();
            if (IsNumeric(type))
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
            }
            if (type.IsEnum)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            MethodInfo op = FindConversionOperator(type, typeof(bool));
            if (op != null)
            {
                return (bool)Call(op, null, new object[] { value });
            }
            return true;
        }

        static readonly HashSet<Type> IntegralTypes = new HashSet<Type>
        {
            typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(char)
        };

        static bool IsIntegral(Type type)
        {
            return IntegralTypes.Contains(type);
        }

        static bool IsNumeric(Type type)
        {
            return (IsIntegral(type) && type != typeof(char)) || type == typeof(float) || type == typeof(double) || type == typeof(decimal);
        }
    }
}
