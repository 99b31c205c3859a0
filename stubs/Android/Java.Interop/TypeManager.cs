// Stand-in for Mono.Android's Java.Interop.TypeManager: the Java-to-managed type lookups that a
// binding registers (__TypeRegistrations), asked when a Java object gets its managed peer.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    public static class TypeManager
    {
        static readonly List<(string Package, Converter<string, Type> Lookup)> packages = new List<(string, Converter<string, Type>)>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
                for (int i = 0; i < packages.Length; i++)
                    TypeManager.packages.Add((packages[i], lookups[i]));
        }

        // A mapping is "java/class/Name:Managed.Type, Assembly".
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var mapping in mappings)
                if (mapping.StartsWith(javaType + ":", StringComparison.Ordinal))
                    return mapping.Substring(javaType.Length + 1);
            return null;
        }

        // The managed type for a Java object's peer: a registered lookup's, else the one asked for (for an
        // interface, its invoker, named by its [Register] connector).
        internal static Type PeerType(string javaClass, Type asked)
        {
            lock (packages)
                foreach (var (package, lookup) in packages)
                    if (javaClass.StartsWith(package + "/", StringComparison.Ordinal) && lookup(javaClass) is Type found && asked.IsAssignableFrom(found))
                        return found;
            if (!asked.IsInterface)
                return asked;
            var invoker = asked.GetCustomAttribute<RegisterAttribute>().Connector.Replace('/', '+');
            return asked.Assembly.GetType(invoker) ?? Type.GetType(invoker, true);
        }
    }
}
