/*
 * A delegate that takes two typed arguments and returns nothing.
 */
namespace WorthGodFramework
{
    public delegate void WorthGodFrameworkAction<T1, T2>(T1 arg1, T2 arg2);
}
