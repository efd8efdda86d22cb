/*
 * Tracks each boost's work time and cooldown in game time. DoAwake builds one Boost per type
 * listed in BoostWorkTime and marks it available only if availableBoosts has it, so that list must
 * be set before Awake. UseBoost starts a ready boost and raises event_boostUsed. Update counts the
 * work time down, starts the cooldown as the work ends, then counts the cooldown down. The speed
 * coefficients double while the matching boost works.
 */
using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    /// <summary>
    /// Boosts the player can use: each works for its work time, then cools down before it is ready
    /// again.
    /// </summary>
    public class BoostsManager : wqLocalSingletonBehaviour<BoostsManager>
    {
        public enum BoostType
        {
            None,
            FreezeTime,
            MovementSpeed,
            WorkSpeed,
            ProductionSpeed
        }

        public class Boost
        {
            public bool isAvailable;

            public float remainingWorkTime;

            public float RemainingCooldownTime;

            public bool isWorking { get { return remainingWorkTime > 0f; } }

            /// <summary>
            /// Ready means available, not working, and with its cooldown at or below 0.
            /// </summary>
            public bool isReadyToUse { get { return isAvailable && !isWorking && RemainingCooldownTime <= 0f; } }
        }

        public static Dictionary<BoostType, float> BoostWorkTime = new Dictionary<BoostType, float>
        {
            { BoostType.FreezeTime, 10f }, { BoostType.MovementSpeed, 15f }, { BoostType.WorkSpeed, 15f }, { BoostType.ProductionSpeed, 15f }
        };

        public static Dictionary<BoostType, float> BoostCooldownTime = new Dictionary<BoostType, float>
        {
            { BoostType.FreezeTime, 30f }, { BoostType.MovementSpeed, 30f }, { BoostType.WorkSpeed, 30f }, { BoostType.ProductionSpeed, 30f }
        };

        /// <summary>
        /// The boosts this level lets the player use.
        /// </summary>
        public List<BoostType> availableBoosts = new List<BoostType>();

        /// <summary>
        /// Null until DoAwake fills it.
        /// </summary>
        public Dictionary<BoostType, Boost> boosts;

        public event Action<BoostType> event_boostUsed;

        public float MovementSpeedCoeff { get { return Coeff(BoostType.MovementSpeed); } }

        public float WorkSpeedCoeff { get { return Coeff(BoostType.WorkSpeed); } }

        public float ProductionSpeedCoeff { get { return Coeff(BoostType.ProductionSpeed); } }

        private float Coeff(BoostType type)
        {
            // 2 while the boost works, otherwise 1.
            return boosts[type].isWorking ? 2f : 1f;
        }

        public override void DoAwake()
        {
            base.DoAwake();
            boosts = new Dictionary<BoostType, Boost>();
            // None is not a key of BoostWorkTime, so it gets no entry.
            foreach (BoostType type in BoostWorkTime.Keys)
            {
                boosts[type] = new Boost { isAvailable = availableBoosts.Contains(type) };
            }
        }

        public void UseBoost(BoostType type)
        {
            // A boost that is unavailable, working or cooling down ignores the call.
            if (!boosts[type].isReadyToUse)
            {
                return;
            }
            boosts[type].remainingWorkTime = BoostWorkTime[type];
            if (event_boostUsed != null)
            {
                event_boostUsed(type);
            }
        }

        void Update()
        {
            float dt = AppTimer.I.gameDTime;
            foreach (KeyValuePair<BoostType, Boost> pair in boosts)
            {
                Boost boost = pair.Value;
                if (boost.isWorking)
                {
                    boost.remainingWorkTime -= dt;
                    // Example: WorkSpeed starts with 15 s of work. When that runs out, the
                    // 30-second cooldown starts in the same frame, so the boost is ready again
                    // about 45 s after use.
                    if (!boost.isWorking)
                    {
                        boost.RemainingCooldownTime = BoostCooldownTime[pair.Key];
                    }
                }
                else if (boost.RemainingCooldownTime > 0f)
                {
                    // The cooldown may go below 0; isReadyToUse accepts any value at or below 0.
                    boost.RemainingCooldownTime -= dt;
                }
            }
        }
    }
}
