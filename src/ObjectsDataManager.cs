/*
 * Loads a whitespace-separated table once, at awake, into a dictionary keyed by the type and
 * action names. The cost, reward and time queries then read each row at fixed offsets. Counting
 * from the first cell after the two key cells, columns 0 to 7 are the cost, 8 to 11 the reward, 12
 * the work time and 13 the production time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// The cost, reward, work time and production time of each object type and action, read from
    /// Resources/objects_data. A row holds the type, the action, the eight cost values in
    /// ResourceType order, the four reward resources, the work time and the production time.
    /// </summary>
    public class ObjectsDataManager : wqLocalSingletonBehaviour<ObjectsDataManager>
    {
        private const int RewardColumn = 8;
        private const int WorkTimeColumn = 12;
        private const int ProductionTimeColumn = 13;

        private Dictionary<string, int[]> rows = new Dictionary<string, int[]>();

        public override void DoAwake()
        {
            base.DoAwake();
            foreach (string line in Resources.Load<TextAsset>("objects_data").text.Split('\n'))
            {
                // Splitting on spaces, tabs and carriage returns with empty entries dropped lets
                // columns be aligned freely and lets CRLF files parse; a blank line gives no cells
                // and is skipped.
                string[] cells = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (cells.Length > 0 && !cells[0].StartsWith("#"))
                {
                    // The key joins the first two cells with one space, the same form GetRow
                    // builds from the enum names. A repeated pair overwrites the earlier row, and
                    // every cell after the key must be an integer or int.Parse throws.
                    rows[cells[0] + " " + cells[1]] = cells.Skip(2).Select(int.Parse).ToArray();
                }
            }
        }

        private int[] GetRow(ObjectType type, ActionType action)
        {
            int[] row;
            // An unknown pair gets a fresh zeroed array of 14 entries, so every getter returns
            // zeros for it instead of failing.
            return rows.TryGetValue(type + " " + action, out row) ? row : new int[ProductionTimeColumn + 1];
        }

        public ResourcesAmount GetCost(ObjectType type, ActionType action)
        {
            ResourcesAmount cost = new ResourcesAmount();
            int[] row = GetRow(type, action);
            for (int i = 0; i < RewardColumn; i++)
            {
                cost[i] = row[i];
            }
            return cost;
        }

        public ResourcesAmount GetReward(ObjectType type, ActionType action)
        {
            ResourcesAmount reward = new ResourcesAmount();
            int[] row = GetRow(type, action);
            // Runs i from 0 to 3 and copies row[8] through row[11] into food, wood, stone and gem;
            // the worker slots of a reward stay 0.
            for (int i = 0; i < WorkTimeColumn - RewardColumn; i++)
            {
                reward[i] = row[RewardColumn + i];
            }
            return reward;
        }

        public int GetWorkTime(ObjectType type, ActionType action)
        {
            return GetRow(type, action)[WorkTimeColumn];
        }

        public int GetProductionTime(ObjectType type)
        {
            // Takes the production time from whichever row of the type the dictionary yields
            // first, or 0 when the type has no row. The trailing space keeps a type name from
            // matching a longer name that starts with it.
            return rows.Where(r => r.Key.StartsWith(type + " ")).Select(r => r.Value[ProductionTimeColumn]).FirstOrDefault();
        }
    }
}
