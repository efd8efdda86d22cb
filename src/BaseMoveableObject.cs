/*
 * Moves a unit along a list of path points, then to a final position, one step per frame. Each
 * step uses game time scaled by the movement boost. Walk sets the route, destination and callback.
 * Update does nothing until a callback is set, drops each point once it is reached, and calls the
 * callback once at the final position. A step between two portals' points hands the unit to the
 * target portal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Walks along path points, then to a last place, in game time.
    /// </summary>
    public class BaseMoveableObject : MonoBehaviour
    {
        /// <summary>
        /// Walking units are drawn this far in front of the path points.
        /// </summary>
        public static Vector3 WorkersLayer { get { return new Vector3(0f, 0f, -10f); } }

        /// <summary>
        /// Distance per second of game time, before the movement boost.
        /// </summary>
        public float speed = 100f;

        private List<PathPoint> route = new List<PathPoint>();

        private Vector3 destination;

        private Action onArrived;

        protected void Walk(PathInfo path, Vector3 place, Action arrived)
        {
            route = new List<PathPoint>(path.points);
            destination = place;
            onArrived = arrived;
        }

        void Update()
        {
            // With no callback the object is idle.
            if (onArrived == null)
            {
                return;
            }

            // Point positions are shifted by WorkersLayer, so walking units sit at z = -10 while
            // on the route.
            Vector3 to = route.Count > 0 ? route[0].PointPosition + WorkersLayer : destination;
            transform.position = Vector3.MoveTowards(transform.position, to,
                speed * AppTimer.I.gameDTime * wqLocalSingletonBehaviour<BoostsManager>.I.MovementSpeedCoeff);
            // Waits until the unit is exactly on the target; MoveTowards lands on it once a step
            // covers the remaining distance.
            if (transform.position != to)
            {
                return;
            }

            if (route.Count == 0)
            {
                // Cleared before the call, so a callback that calls Walk again keeps its new
                // callback.
                Action arrived = onArrived;
                onArrived = null;
                arrived();
                return;
            }

            PathPoint reached = route[0];
            route.RemoveAt(0);
            // The portal check runs only when another point follows the one reached.
            if (route.Count > 0)
            {
                StepOnto(reached, route[0]);
            }
        }

        /// <summary>
        /// A step from one portal's path point onto another's goes through the second portal.
        /// </summary>
        private void StepOnto(PathPoint from, PathPoint to)
        {
            BaseObject portalFrom = PortalAt(from);
            BaseObject portalTo = PortalAt(to);
            if (portalFrom == null || portalTo == null)
            {
                return;
            }
            // PortalAt returns only Subway or TunnelCrash objects, so a portal that is not a
            // Subway is a TunnelCrash.
            if (portalTo is Subway)
            {
                (portalTo as Subway).HandleMoveableObjectEnteredOtherPortal(this);
            }
            else
            {
                (portalTo as TunnelCrash).HandleMoveableObjectEnteredOtherPortal(this);
            }
        }

        private static BaseObject PortalAt(PathPoint point)
        {
            return wqLocalSingletonBehaviour<ObjectsManager>.I.objectsList.FirstOrDefault(
                o => (o is Subway || o is TunnelCrash) && o.ObjectPathPoint == point);
        }
    }
}
