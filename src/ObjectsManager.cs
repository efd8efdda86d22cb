using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// The objects on the level map, the prefabs that new ones are made from, and the paths between
    /// them.
    /// </summary>
    public class ObjectsManager : wqLocalSingletonBehaviour<ObjectsManager>
    {
        public List<BaseObject> objectsList = new List<BaseObject>();

        /// <summary>
        /// One prefab for each type that can appear during play.
        /// </summary>
        public List<BaseObject> prefabs = new List<BaseObject>();

        public GameObject GetPrefab(ObjectType type)
        {
            return prefabs.First(p => p.ObjectType == type).gameObject;
        }

        /// <summary>
        /// Lists and sets up every object of the scene at level start.
        /// </summary>
        public void RegisterSceneObjects()
        {
            objectsList.AddRange(FindObjectsOfType<BaseObject>());
            foreach (BaseObject obj in objectsList)
            {
                obj.Init(obj.ObjectType);
            }
        }

        /// <summary>
        /// The shortest path from each house of the given kinds that reaches the target.
        /// </summary>
        public Dictionary<PathInfo, House> GetPathesToPerformAction(BaseObject target, List<ResourceType> workerTypes)
        {
            Dictionary<PathInfo, House> pathes = new Dictionary<PathInfo, House>();
            foreach (House house in objectsList.OfType<House>().Where(h => workerTypes.Contains(h.workerType)))
            {
                PathInfo path = FindPath(house.ObjectPathPoint, target.ObjectPathPoint);
                if (path != null)
                {
                    pathes.Add(path, house);
                }
            }
            return pathes;
        }

        /// <summary>
        /// The shortest path over the points' links, or null when to can't be reached.
        /// </summary>
        public PathInfo FindPath(PathPoint from, PathPoint to)
        {
            Dictionary<PathPoint, float> distance = new Dictionary<PathPoint, float> { { from, 0f } };
            Dictionary<PathPoint, PathPoint> previous = new Dictionary<PathPoint, PathPoint>();
            List<PathPoint> open = new List<PathPoint> { from };
            while (open.Count > 0)
            {
                PathPoint point = open.OrderBy(p => distance[p]).First();
                open.Remove(point);
                if (point == to)
                {
                    PathInfo path = new PathInfo { length = distance[to] };
                    for (PathPoint p = to; p != from; p = previous[p])
                    {
                        path.points.Insert(0, p);
                    }
                    path.points.Insert(0, from);
                    return path;
                }
                foreach (PathPoint next in point.links)
                {
                    float d = distance[point] + Vector3.Distance(point.PointPosition, next.PointPosition);
                    if (!distance.ContainsKey(next) || d < distance[next])
                    {
                        distance[next] = d;
                        previous[next] = point;
                        open.Add(next);
                    }
                }
            }
            return null;
        }
    }
}
