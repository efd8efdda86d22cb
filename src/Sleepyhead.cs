/*
 * Places a sleeping map object on its path point, tilted back, with its model turned toward the
 * spawn point; it can play a death animation and is removed with a fixed delay.
 */
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Sleepyhead : BaseMapObject
    {

        public Animator animator;

        public Transform modelPivot;

        public Renderer renderer_pathBlocker;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            transform.position = objectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer;
            transform.localEulerAngles = new Vector3(-30f, 0f, 0f);
            Vector3 pivotPos = modelPivot.localPosition;
            Vector3 newDir = spawnPoint;
            pivotPos.z = spawnPoint.z;
            newDir -= pivotPos;
            newDir.Normalize();
            // Angle from the up axis to the direction toward spawnPoint, with the z difference
            // zeroed; a negative x makes it negative, so a spawn point straight to the right gives
            // +90 degrees.
            float angle = Mathf.Acos(Vector3.Dot(newDir, Vector3.up)) * Mathf.Rad2Deg;
            if (newDir.x < 0)
                angle *= -1;
            modelPivot.localEulerAngles = new Vector3(0, angle, 0);
        }

        public void PlayDeathAnim()
        {
            GetComponent<Collider>().enabled = false;
            uiItem.enabled = false;
            animator.Play("sleepDead");
        }

        public override bool DeInit(bool destroy , float destroyDelay)
        {
            // Any delay passed in is replaced with 10 seconds.
            destroyDelay = 10f;
			return base.DeInit (destroy, destroyDelay);
		}
    }
}
