/*
 * Serializable pairing of a sound id with its clip, plus a volume that defaults to 1.
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
    [Serializable]
    public class AudioClipEntity
    {
        public AudioClipId Id;
        public AudioClip TargetAudioClip;
        public float Volume = 1f;
    }
}
