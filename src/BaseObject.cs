using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Any object of the level map, with its type from the scene and its path point.
    /// </summary>
    public class BaseObject : MonoBehaviour
    {
        [SerializeField]
        private ObjectType objectType;

        [SerializeField]
        protected PathPoint objectPathPoint;

        public int ObjectID;

        public int RewardMultiplier = 1;

        public ActionType currentAction_passive;

        public ObjectType ObjectType { get { return objectType; } }

        public PathPoint ObjectPathPoint
        {
            get { return objectPathPoint; }
            set { objectPathPoint = value; }
        }

        public bool IsHall { get { return objectType == ObjectType.Obj_Hall; } }

        public bool IsGremlin { get { return objectType == ObjectType.kObject_Enemy_Gremlin; } }

        public bool IsSleepyhead { get { return objectType == ObjectType.Obst_Slepyhead || objectType == ObjectType.Obst_Slepyhead2; } }

        public bool IsCastle { get { return objectType == ObjectType.Obj_Castle; } }

        public bool IsWaterlily { get { return objectType == ObjectType.Obst_Waterlily; } }

        /// <summary>
        /// A product of a production building.
        /// </summary>
        public bool IsResource { get { return objectType >= ObjectType.Res_Food && objectType <= ObjectType.Res_Gem; } }

        public bool IsChestProduct { get { return GameConsts.IsChestProduct(objectType); } }

        public virtual void Init(ObjectType objType)
        {
            objectType = objType;
        }

        /// <summary>
        /// Takes the object off the map's list and, when destroy is set, removes it after the delay.
        /// </summary>
        public virtual bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            wqLocalSingletonBehaviour<ObjectsManager>.I.objectsList.Remove(this);
            if (destroy)
            {
                Destroy(gameObject, destroyDelay);
            }
            return destroy;
        }
    }
}
