/*
 * Serves an assembly stored as a manifest resource of this one. After RegisterResolvers hooks both
 * events, a failed load of an assembly whose name starts with the tripled simple name is answered
 * from that resource's bytes. A failed resource lookup is answered by that assembly, loaded once
 * and kept in resolver.
 */
using System;
using System.Reflection;

namespace App2
{
    sealed class AssemblyResolver
    {

        internal static void RegisterResolvers()
        {
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }

        private static System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs e)
        {
            Assembly curAsm = Assembly.GetExecutingAssembly();
            string name = ResourceAssemblyName(curAsm);
            // Any other name returns null and leaves the load to the runtime.
            if (e.Name.StartsWith(name))
            {
                using (System.IO.Stream assemblyStream = curAsm.GetManifestResourceStream(name))
                {
                    byte[] data = ResourceBytes.ReadAllBytes(assemblyStream);
                    return System.Reflection.Assembly.Load(data);
                }
            }
            else return null;
        }

        /// <summary>
        /// The simple name before the first comma, written three times: "X, Culture=neutral" gives
        /// "XXX".
        /// </summary>
        private static string ResourceAssemblyName(Assembly curAsm)
        {
            string name = curAsm.FullName;
            int end = name.IndexOf(',');
            if (end >= 0)
            {
                name = name.Substring(0, end);
            }
            return name + name + name;
        }


        private static System.Reflection.Assembly resolver = null;

        private static Assembly OnResourceResolve(object sender, ResolveEventArgs e)
        {
            if (resolver == null)
            {
                System.Reflection.Assembly curAsm = System.Reflection.Assembly.GetExecutingAssembly();
                string name = ResourceAssemblyName(curAsm);
                // If normal probing can't find this name, the load comes back through
                // OnAssemblyResolve.
                resolver = System.Reflection.Assembly.Load(name);
            }
            if (resolver != null)
            {
                // The assembly is returned only if it holds a resource with exactly the requested
                // name.
                foreach (string resourceName in resolver.GetManifestResourceNames())
                    if (resourceName == e.Name)
                        return resolver;
                return null;
            }
            else
                return resolver;
        }

      }
}
