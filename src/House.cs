/*
 * Keeps the player's count of free units of workerType in step with this house. Init adds the
 * units that are free and DeInit takes them back out. SendWorker subtracts one as it sends the
 * first free unit to a target, and that unit adds itself back when it comes home.
 */
using System.Collections.Generic;
using System.Linq;

namespace TimeManagerEngine
{
    /// <summary>
    /// Home of units of one kind; its free units count in Player.ResourcesHave.
    /// </summary>
    public class House : BaseBuilding
    {
        public ResourceType workerType = ResourceType.Res_Worker;

        public List<Unit> units = new List<Unit>();

        public bool haveFreeWorkers { get { return units.Any(u => u.IsFree); } }

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            Player.I.ResourcesHave[workerType] += units.Count(u => u.IsFree);
        }

        public override bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            Player.I.ResourcesHave[workerType] -= units.Count(u => u.IsFree);
            return base.DeInit(destroy, destroyDelay);
        }

        public Unit SendWorker(BaseObject target, ActionType action)
        {
            // First throws InvalidOperationException when no unit is free; haveFreeWorkers tells
            // whether this call can succeed.
            Unit unit = units.First(u => u.IsFree);
            Player.I.ResourcesHave[workerType]--;
            // Must be set before the run starts, because the unit finds its path from this house
            // and later walks back to it.
            unit.objectHouse = this;
            unit.currentAction = action;
            unit.StartRunToWorkObject(target);
            return unit;
        }
    }
}
