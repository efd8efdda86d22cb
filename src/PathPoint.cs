using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// A node of the walking graph; units go only along links.
    /// </summary>
    public class PathPoint : MonoBehaviour
    {
        public List<PathPoint> links = new List<PathPoint>();

        public Vector3 PointPosition { get { return transform.position; } }
    }
}
