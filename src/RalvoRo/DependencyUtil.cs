using System;
using System.Collections.Generic;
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
            foreach (var type in ProgramTypes())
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
            DependencyInjection.Container = builder.Build();
        }

        /// <summary>
        /// The types of the program's assembly and of those built on it, the only ones that can
        /// mark classes [Register] or hold windows.
        /// </summary>
        internal static IEnumerable<Type> ProgramTypes()
        {
            Assembly own = typeof(RegisterAttribute).Assembly;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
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
                    yield return type;
                }
            }
        }
    }
}
