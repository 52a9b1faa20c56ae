using System;
using System.Reflection;
using Autofac;

namespace RalvoRo
{
    public static class DependencyUtil
    {
        /// <summary>
        /// Builds the container from every class marked [Register] in the loaded assemblies.
        /// </summary>
        public static void DependencyInit()
        {
            var builder = new ContainerBuilder();
            Assembly own = typeof(RegisterAttribute).Assembly;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Only the program's assembly and those built on it can mark classes [Register].
                if (assembly != own && !Array.Exists(assembly.GetReferencedAssemblies(), a => a.FullName == own.FullName))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }
                foreach (var type in types)
                {
                    var attr = type.GetCustomAttribute<RegisterAttribute>();
                    if (attr == null || type.IsAbstract)
                    {
                        continue;
                    }
                    var registration = builder.RegisterType(type).AsSelf().AsImplementedInterfaces();
                    if (attr.Singleton)
                    {
                        registration.SingleInstance();
                    }
                }
            }
            DependencyInjection.Container = builder.Build();
        }
    }
}
