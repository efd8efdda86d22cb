/*
 * Shows one numbered stonehenge part as broken after Init; Restore plays sparkles, swaps to the
 * normal sprite and sets isRestore.
 */
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Stoneheadge property.
    /// </summary>
    public class Stoneheadge : BaseBuilding
    {

        public ParticleSystem sparkleParticles;

        [HideInInspector]
        public bool isRestore;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            // additionalInfo_2 picks the part; for example, 3 gives "stonehenge_part_3_broken",
            // and Restore uses the "_norm" ending.
            spriteObject.SetSprite(objectsAtlas, "stonehenge_part_" + additionalInfo_2 + "_broken");
            spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            sparkleParticles.Play();
            spriteObject.SetSprite(objectsAtlas, "stonehenge_part_" + additionalInfo_2 + "_norm");
            spriteObject.ForceCreateCollider();
            isRestore = true;
        }
    }
}
