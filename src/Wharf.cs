/*
 * A wharf building shown as "port_broken" after Init; Restore swaps to the "port" sprite, rebuilds
 * the collider for it and sets isRestore.
 */
using UnityEngine;
using TimeManagerEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Пристань.
    /// </summary>
    public class Wharf : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            spriteObject.SetSprite(objectsAtlas, "port_broken");
            spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            spriteObject.SetSprite(objectsAtlas, "port");
            spriteObject.ForceCreateCollider();
            isRestore = true;
        }
    }
}
