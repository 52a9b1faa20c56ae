namespace RalvoRo
{
    /// <summary>
    /// The scene's one instance of a behaviour, reached as SingletonBehaviour&lt;T&gt;.Instance.
    /// </summary>
    public class SingletonBehaviour<T> : MonoSingleton<T> where T : SingletonBehaviour<T>
    {
    }
}
