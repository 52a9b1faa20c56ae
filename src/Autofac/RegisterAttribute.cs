using System;

namespace Autofac
{
    /// <summary>
    /// Registers a class in the container as itself and as its interfaces; Singleton shares one instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public bool Singleton { get; set; }
    }
}
