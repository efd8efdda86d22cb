namespace TimeManagerEngine
{
    /// <summary>
    /// A singleton that belongs to one level scene; it lives and dies with the scene, as the global
    /// one does here, since this program loads no other scene.
    /// </summary>
    public class wqLocalSingletonBehaviour<T> : wqGlobalSingletonBehaviour<T> where T : wqLocalSingletonBehaviour<T>
    {
    }
}
