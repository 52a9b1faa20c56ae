/*
 * A named UnityEvent of two arguments, which passes both to each listener on Invoke.
 */
using UnityEngine.Events;

namespace RalvoRo
{
    public class CommonEvent2<T1, T2> : UnityEvent<T1, T2>
    {
    }
}
