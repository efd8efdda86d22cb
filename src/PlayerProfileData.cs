/*
 * Serializable profile data: a list of PlayerProfileEntry records and an integer selectedId.
 */
using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    [Serializable]
    public class PlayerProfileData
    {
        public List<PlayerProfileEntry> ids = new List<PlayerProfileEntry>();
        public int selectedId;
    }
}
