using UnityEngine;

namespace TimeManagerEngine
{
    public class BaseBuilding : BaseMapObject
    {
        /// <summary>
        /// Where a unit comes out when this building moves it, as a portal does.
        /// </summary>
        [SerializeField]
        protected WorkPoint fakeWorkPoint;

        protected Vector3 effectPos;

        protected EffectBase effect;

        [SerializeField]
        protected WorkAnimation workAnim;

        protected virtual void Update()
        {
        }
    }
}
