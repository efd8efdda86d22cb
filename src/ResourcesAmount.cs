/*
 * Stores eight named int fields and reaches them by index through Slot. Slot returns a ref to the
 * field, so both indexers read and write the same storage. The copy constructor, WorkersTypes and
 * Player's loops all walk the indices from 0 up to Res_MaxIndex, in the order of the ResourceType
 * values.
 */
using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    /// <summary>
    /// Amounts of the four resources and the four worker kinds, indexed in ResourceType order.
    /// </summary>
    [Serializable]
    public class ResourcesAmount
    {
        public int food;
        public int wood;
        public int stone;
        public int gem;
        public int worker;
        public int fireman;
        public int wizard;
        public int humorist;

        public ResourcesAmount()
        {
        }

        public ResourcesAmount(ResourcesAmount other)
        {
            // Copies value by value, so later changes to other never show up in this object.
            for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
            {
                this[i] = other[i];
            }
        }

        /// <summary>
        /// Any index not among the eight cases, Res_MaxIndex included, throws
        /// IndexOutOfRangeException.
        /// </summary>
        private ref int Slot(int index)
        {
            switch ((ResourceType)index)
            {
                case ResourceType.Res_Food: return ref food;
                case ResourceType.Res_Wood: return ref wood;
                case ResourceType.Res_Stone: return ref stone;
                case ResourceType.Res_Gem: return ref gem;
                case ResourceType.Res_Worker: return ref worker;
                case ResourceType.Res_Fireman: return ref fireman;
                case ResourceType.Res_Wizard: return ref wizard;
                case ResourceType.Res_Humorist: return ref humorist;
                default: throw new IndexOutOfRangeException();
            }
        }

        public int this[int index]
        {
            get { return Slot(index); }
            // Assigns through the returned ref, which writes the field itself.
            set { Slot(index) = value; }
        }

        public int this[ResourceType type]
        {
            get { return Slot((int)type); }
            set { Slot((int)type) = value; }
        }

        /// <summary>
        /// Only positive counts make these true; zero or negative amounts give false.
        /// </summary>
        public bool haveResources { get { return food > 0 || wood > 0 || stone > 0 || gem > 0; } }

        public bool haveWorkers { get { return worker > 0 || fireman > 0 || wizard > 0 || humorist > 0; } }

        /// <summary>
        /// The worker kinds this amount holds.
        /// </summary>
        public List<ResourceType> WorkersTypes
        {
            get
            {
                List<ResourceType> types = new List<ResourceType>();
                // Assumes the worker kinds are the enum values from Res_Worker up to just below
                // Res_MaxIndex. For example, worker 2 and wizard 1 give [Res_Worker, Res_Wizard].
                for (ResourceType t = ResourceType.Res_Worker; t < ResourceType.Res_MaxIndex; t++)
                {
                    if (this[t] > 0) types.Add(t);
                }
                return types;
            }
        }

        public bool IsEnoughWorkers(ResourcesAmount required)
        {
            // Compares only the four worker kinds and ignores the resources.
            return worker >= required.worker && fireman >= required.fireman && wizard >= required.wizard && humorist >= required.humorist;
        }

        public ResourcesAmount ResetWorkers()
        {
            // Changes this object and returns it for chaining, so every holder of the reference
            // sees the zeros.
            worker = fireman = wizard = humorist = 0;
            return this;
        }

        public override string ToString()
        {
            return string.Format("food {0}, wood {1}, stone {2}, gem {3}, workers {4}/{5}/{6}/{7}", food, wood, stone, gem, worker, fireman, wizard, humorist);
        }
    }
}
