/*
 * A tower building that shows its "tower" sprite from Init; Restore switches on the signal object
 * and sets isRestore but leaves the sprite unchanged.
 */
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Башня.
    /// </summary>
    public class Tower : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;

        [SerializeField]
        private GameObject signal;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            spriteObject.SetSprite(objectsAtlas, "tower");
            spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            signal.SetActive(true);
            isRestore = true;
        }
    }
}
