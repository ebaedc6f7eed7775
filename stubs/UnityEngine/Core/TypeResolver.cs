// Part of the Unity engine stand-in: finds a view's "type" by full or simple name in every loaded assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class TypeResolver
    {
        private static readonly Dictionary<(string, Type), Type> cache = new Dictionary<(string, Type), Type>();
        private static bool scanned;

        internal static Type Find(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (cache.TryGetValue((name, baseType), out Type cached))
            {
                return cached;
            }
            Type found = Search(name, baseType);
            if (found == null && !scanned)
            {
                LoadAssemblies();
                found = Search(name, baseType);
            }
            if (found != null)
            {
                cache[(name, baseType)] = found;
            }
            return found;
        }

        private static Type Search(string name, Type baseType)
        {
            Type best = null;
            int bestScore = -1;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic)
                {
                    continue;
                }
                foreach (Type t in TypesOf(a))
                {
                    if (t == null || !baseType.IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition)
                    {
                        continue;
                    }
                    int score;
                    if (t.FullName == name)
                    {
                        score = 3;
                    }
                    else if (t.Name == name)
                    {
                        score = t.Assembly != typeof(Object).Assembly ? 2 : (t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal) ? 1 : 0);
                    }
                    else
                    {
                        continue;
                    }
                    if (score > bestScore)
                    {
                        best = t;
                        bestScore = score;
                    }
                }
            }
            return best;
        }

        private static Type[] TypesOf(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
            catch (Exception)
            {
                return new Type[0];
            }
        }

        // The game's assembly may not be loaded yet when the first view is read: load what sits next to the program.
        private static void LoadAssemblies()
        {
            scanned = true;
            HashSet<string> loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                loaded.Add(a.GetName().Name);
            }
            try
            {
                if (!loaded.Contains("Game"))
                {
                    Assembly.Load(new AssemblyName("Game"));
                    loaded.Add("Game");
                }
            }
            catch (Exception)
            {
            }
            string[] files;
            try
            {
                files = Directory.GetFiles(AppContext.BaseDirectory, "*.dll");
            }
            catch (Exception)
            {
                return;
            }
            foreach (string file in files)
            {
                try
                {
                    AssemblyName n = AssemblyName.GetAssemblyName(file);
                    if (!loaded.Contains(n.Name) && !n.Name.StartsWith("System", StringComparison.Ordinal) && !n.Name.StartsWith("Microsoft", StringComparison.Ordinal))
                    {
                        Assembly.Load(n);
                        loaded.Add(n.Name);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
