namespace TimeManagerEngine
{
    /// <summary>
    /// Something in the way, or a product left by the building of type creator.
    /// </summary>
    public class Obstacle : BaseMapObject
    {
        public ObjectType creator;
    }
}
