using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// The parts of a building that move while it works.
    /// </summary>
    public class WorkAnimation : MonoBehaviour
    {
        public List<Animation> cycleParts = new List<Animation>();

        public void Play()
        {
            cycleParts.ForEach(a => a.Play());
        }

        public void StopImmediately()
        {
            cycleParts.ForEach(a => a.Stop());
        }
    }
}
