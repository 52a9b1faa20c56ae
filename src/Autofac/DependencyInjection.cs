namespace Autofac
{
    /// <summary>
    /// The program's container; DependencyUtil.DependencyInit builds it from the [Register] classes.
    /// </summary>
    public static class DependencyInjection
    {
        public static IContainer Container { get; internal set; }
    }
}
