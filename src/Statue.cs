/*
 * Shows a broken statue sprite after Init; Restore swaps in the whole sprite, rebuilds the
 * collider for it, turns on the signal object and marks isRestore.
 */
using TimeManagerEngine;
using UnityEngine;
namespace TimeManagerEngine
{
    public class Statue : BaseBuilding
    {

        [HideInInspector]
        public bool isRestore;

        public GameObject signal;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            spriteObject.SetSprite(objectsAtlas, "statue_broken");
            spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            spriteObject.SetSprite(objectsAtlas, "statue");
            spriteObject.ForceCreateCollider();
            signal.SetActive(true);
            isRestore = true;
        }
    }
}
