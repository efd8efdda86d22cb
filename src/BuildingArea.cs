namespace TimeManagerEngine
{
    /// <summary>
    /// A building place; building on it puts a building of type objToBuild there.
    /// </summary>
    public class BuildingArea : BaseBuilding
    {
        public ObjectType objToBuild;
    }
}
