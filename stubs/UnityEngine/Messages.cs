// Stand-in for the Unity engine: finding and calling script messages (Awake, Update, ...) by name, private ones too.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The method of that name taking argCount parameters (or, for 1, also one taking none), searched up the class chain.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            found = null;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == argCount)
                    {
                        found = m;
                        break;
                    }
                    if (argCount == 1 && n == 0 && found == null)
                    {
                        found = m;
                    }
                }
                if (found != null && found.GetParameters().Length == argCount)
                {
                    break;
                }
            }
            cache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless message if the component has it; returns its result. Exceptions are logged.</summary>
        internal static object Call(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, 0);
            return m == null ? null : Run(c, m, null);
        }

        /// <summary>Calls the named method with the value (or with nothing if it takes none); false if there is none.</summary>
        internal static bool Send(Component c, string name, object value)
        {
            MethodInfo m = Find(c.GetType(), name, 1);
            if (m == null)
            {
                return false;
            }
            Run(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        private static object Run(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Runner.RecordException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
