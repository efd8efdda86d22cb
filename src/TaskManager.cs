using System;
using System.Collections;
using System.Linq;

namespace TimeManagerEngine
{
    /// <summary>
    /// The level's tasks and star times, and how far the player has come with each task.
    /// </summary>
    public class TaskManager : wqLocalSingletonBehaviour<TaskManager>
    {
        public TaskType[] taskType = new TaskType[0];

        public int[] taskAmount = new int[0];

        public int[] taskHaveAmount;

        /// <summary>
        /// Seconds of level time for one, two and three stars.
        /// </summary>
        public int endCodtitionAmount01;

        public int endCodtitionAmount02;

        public int endCodtitionAmount03;

        public event Action event_taskChanged;

        public event Action event_tasksCompleted;

        private bool completed;

        public override void DoAwake()
        {
            base.DoAwake();
            taskHaveAmount = new int[taskType.Length];
        }

        IEnumerator Start()
        {
            // Waits a frame, so that every panel has subscribed in its own Start.
            yield return null;
            Changed();
        }

        /// <summary>
        /// Counts a finished work on an object of type done (Obj_None for none) and the resources it
        /// delivered.
        /// </summary>
        public void AddProgress(ActionType action, ObjectType done, ResourcesAmount reward)
        {
            TaskType task = TaskFor(action, done);
            for (int i = 0; i < taskType.Length; i++)
            {
                if (taskType[i] == task && task != TaskType.NONE)
                {
                    taskHaveAmount[i]++;
                }
                if (taskType[i] >= TaskType.gather_food && taskType[i] <= TaskType.gather_gem)
                {
                    taskHaveAmount[i] += reward[taskType[i] - TaskType.gather_food];
                }
            }
            Changed();
        }

        /// <summary>
        /// The task that work on a type fulfils, found by name: removing Obst_Wood01 is remove_wood,
        /// building Obj_Mill01 is build_mill01, Obj_House01 build_worker_house01, enabling Obj_Portal
        /// enable_portal. Products (Res_) count as resources only.
        /// </summary>
        private static TaskType TaskFor(ActionType action, ObjectType done)
        {
            string name = done.ToString();
            if (done == ObjectType.Obj_None || name.StartsWith("Res_"))
            {
                return TaskType.NONE;
            }
            name = name.Substring(name.IndexOf('_') + 1).ToLower().Replace("house", "_house");
            if (name.StartsWith("_"))
            {
                name = "worker" + name;
            }
            string[] verbs = action == ActionType.Act_Obst_Remove
                ? new[] { "remove_", "build_", "open_" }
                : new[] { "build_", "restore_", "enable_" };
            TaskType task;
            foreach (string verb in verbs)
            {
                if (Enum.TryParse(verb + name, true, out task) || Enum.TryParse(verb + name.TrimEnd("0123456789".ToCharArray()), true, out task))
                {
                    return task;
                }
            }
            return TaskType.NONE;
        }

        private void Changed()
        {
            if (event_taskChanged != null)
            {
                event_taskChanged();
            }
            if (!completed && Enumerable.Range(0, taskType.Length).All(i => taskType[i] == TaskType.NONE || taskHaveAmount[i] >= taskAmount[i]))
            {
                completed = true;
                if (event_tasksCompleted != null)
                {
                    event_tasksCompleted();
                }
            }
        }
    }
}
