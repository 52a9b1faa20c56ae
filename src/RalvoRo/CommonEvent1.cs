/*
 * A named UnityEvent of one argument, used for ChildPointEvent's four events.
 */
using UnityEngine.Events;

namespace RalvoRo
{
    public class CommonEvent1<T> : UnityEvent<T>
    {
    }
}
