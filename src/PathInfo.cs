/*
 * A path as a list of PathPoint entries and its length.
 */
using System.Collections.Generic;

namespace TimeManagerEngine
{
    public class PathInfo
    {
        public List<PathPoint> points = new List<PathPoint>();

        public float length;
    }
}
