using System;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// A place at a map object where one unit stands to work.
    /// </summary>
    [Serializable]
    public class WorkPoint
    {
        public Transform visualPoint;

        [NonSerialized]
        public Unit holder;

        public bool IsFree { get { return holder == null; } }
    }
}
