/*
 * Keeps one assembly per DLL file name across every LoadAssembly call, so GetTypeList returns the
 * types of all assemblies loaded so far, whatever folders they came from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace RalvoRo
{
    /// <summary>
    /// Loads the equipment packages' element assemblies (the DLLs under a folder) and lists their types.
    /// </summary>
    public class VLabAssemblyMgr
    {
        private readonly Dictionary<string, Assembly> _assemblies = new Dictionary<string, Assembly>();

        public void LoadAssembly(string folder)
        {
            foreach (var file in Directory.GetFiles(folder, "*.dll", SearchOption.AllDirectories))
            {
                string name = Path.GetFileName(file);
                // A DLL whose file name is already known, even from another subfolder or an
                // earlier folder, is skipped and the first one loaded is kept.
                if (!_assemblies.ContainsKey(name))
                {
                    _assemblies[name] = Assembly.LoadFrom(file);
                }
            }
        }

        public List<Type> GetTypeList()
        {
            var types = new List<Type>();
            foreach (var assembly in _assemblies.Values)
            {
                types.AddRange(assembly.GetTypes());
            }
            return types;
        }
    }
}
