/*
 * A water source whose sprite variant and broken state come from its additional info; work point 0
 * is the water point, and later points form a waiting queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TimeManagerEngine;

namespace TimeManagerEngine
{

    public class WaterColumn : BaseMapObject
    {
        public WorkPoint waterPoint { get { return workPoints[0]; } }

        public List<Fireman> queue = new List<Fireman>();

        public bool isDestroyed;

        public GameObject bucket;

        public override void Init(ObjectType objType)
        {
            // additionalInfo_1 1 marks the column destroyed; for example, variant 2 then shows
            // "water_column_2_destroyed".
            isDestroyed = additionalInfo_1 == 1;
            base.Init(objType);
            spriteObject.SetSprite(objectsAtlas, "water_column_" + additionalInfo_2 + (isDestroyed ? "_destroyed" : string.Empty));
            if (additionalInfo_2 == 2)
            {
                bucket.transform.localPosition = new Vector3(30.6f, -69f, -9f);
            }
        }

        public void Restore()
        {
            isDestroyed = false;
            spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name.Replace("_destroyed", string.Empty));
        }

        public WorkPoint GetFreeQueuePoint()
        {
            if (waterPoint.IsFree)
                return waterPoint;

            // When the water point is taken, returns the first free point from index 2 onward,
            // skipping index 1, or null if all are taken.
            return workPoints.Skip(2).FirstOrDefault(a => a.IsFree);
        }
    }
}
