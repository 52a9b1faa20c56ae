namespace RalvoRo
{
    /// <summary>
    /// The scene's one instance of a behaviour, reached with getInstance().
    /// </summary>
    public class SingletonMono<T> : MonoSingleton<T> where T : SingletonMono<T>
    {
        public static T getInstance()
        {
            return Instance;
        }
    }
}
