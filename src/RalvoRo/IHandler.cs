namespace RalvoRo
{
    /// <summary>
    /// A message handler of HandlerCenter, set up once by Init.
    /// </summary>
    public interface IHandler
    {
        void Init();
    }
}
