/*
 * Holds the live resource counts and the saved progress in one global singleton. DoAwake reads
 * every saved value from PlayerPrefs, with the integer arrays stored as comma-joined strings, and
 * Save writes them all back and flushes; nothing is stored until Save runs. AddResources and
 * DecreaseResources both go through ChangeResources, which changes all eight counts and then
 * raises event_resourcesAmountChanged. Direct writes to ResourcesHave, such as those House and
 * Unit make, raise no event.
 */
using System;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// The player's resources and free workers in the level, and the progress kept between runs:
    /// stars, trophies, counters and volumes.
    /// </summary>
    public class Player : wqGlobalSingletonBehaviour<Player>
    {
        public ResourcesAmount ResourcesHave = new ResourcesAmount();

        public int CurrentLevel = 1;

        public int currStarsAmount;

        /// <summary>
        /// The best stars of each level, level 1 at index 0.
        /// </summary>
        public int[] levelStars = new int[59];

        public int[] achievements = new int[15];

        public int GremlinFullCount;

        public int ChestProductOpen;

        public int BridgeRestore;

        public int AmountResourcesCollected;

        /// <summary>
        /// FindObjectsOfType scans the scene on every read and counts busy and free Worker objects
        /// alike, skipping inactive ones.
        /// </summary>
        public int WorkerFullCount { get { return FindObjectsOfType<Worker>().Length; } }

        public event Action event_music_volume_changed;

        public event Action<ResourcesAmount> event_resourcesAmountChanged;

        private int musicVolume = 100;

        public int SoundVolume = 100;

        public int MusicVolume
        {
            get { return musicVolume; }
            set
            {
                musicVolume = value;
                // Setting the property raises the event even when the value has not changed; the
                // null check skips the call when nothing is subscribed.
                if (event_music_volume_changed != null)
                {
                    event_music_volume_changed();
                }
            }
        }

        public override void DoAwake()
        {
            base.DoAwake();
            Load("levelStars", levelStars);
            Load("achievements", achievements);
            GremlinFullCount = PlayerPrefs.GetInt("GremlinFullCount", 0);
            ChestProductOpen = PlayerPrefs.GetInt("ChestProductOpen", 0);
            BridgeRestore = PlayerPrefs.GetInt("BridgeRestore", 0);
            AmountResourcesCollected = PlayerPrefs.GetInt("AmountResourcesCollected", 0);
            // Loads into the field rather than the property, so no volume event fires at startup.
            musicVolume = PlayerPrefs.GetInt("MusicVolume", 100);
            SoundVolume = PlayerPrefs.GetInt("SoundVolume", 100);
        }

        public void Save()
        {
            PlayerPrefs.SetString("levelStars", string.Join(",", levelStars));
            PlayerPrefs.SetString("achievements", string.Join(",", achievements));
            PlayerPrefs.SetInt("GremlinFullCount", GremlinFullCount);
            PlayerPrefs.SetInt("ChestProductOpen", ChestProductOpen);
            PlayerPrefs.SetInt("BridgeRestore", BridgeRestore);
            PlayerPrefs.SetInt("AmountResourcesCollected", AmountResourcesCollected);
            PlayerPrefs.SetInt("MusicVolume", musicVolume);
            PlayerPrefs.SetInt("SoundVolume", SoundVolume);
            PlayerPrefs.Save();
        }

        private static void Load(string key, int[] values)
        {
            string saved = PlayerPrefs.GetString(key, "");
            // A missing key gives the empty default, which leaves the array as it is.
            if (saved != "")
            {
                // Saved values overwrite the front of the array. For example, "3,2" sets indices 0
                // and 1 and leaves the rest alone, while more values than the array holds make
                // CopyTo throw.
                saved.Split(',').Select(int.Parse).ToArray().CopyTo(values, 0);
            }
        }

        public void AddResources(ResourcesAmount amount)
        {
            ChangeResources(amount, 1);
        }

        /// <summary>
        /// Charges an order on target; target is null for the hall.
        /// </summary>
        public void DecreaseResources(ResourcesAmount amount, BaseMapObject target)
        {
            ChangeResources(amount, -1);
        }

        private void ChangeResources(ResourcesAmount amount, int sign)
        {
            // Covers all eight indices, so the worker counts change too, not only the resources.
            for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
            {
                ResourcesHave[i] += sign * amount[i];
            }
            if (event_resourcesAmountChanged != null)
            {
                // Handlers receive the live ResourcesHave object itself, not a snapshot.
                event_resourcesAmountChanged(ResourcesHave);
            }
        }
    }
}
