/*
 * Classifies object types by enum ranges or names, and builds localization keys for tasks and
 * trophies.
 */
namespace TimeManagerEngine
{
    public static class GameConsts
    {
        public static bool IsProductionBuilding(ObjectType t)
        {
            // Depends on enum order: every type from Obj_Mill01 through Obj_Mine03 counts as
            // production.
            return t >= ObjectType.Obj_Mill01 && t <= ObjectType.Obj_Mine03;
        }

        public static bool IsHouse(ObjectType t)
        {
            // Two ranges of house types, both depending on enum order.
            return (t >= ObjectType.Obj_House01 && t <= ObjectType.Obj_FiremanHouse03)
                || (t >= ObjectType.Obj_HumoristHouse01 && t <= ObjectType.Obj_HumoristHouse03);
        }

        public static bool IsChestProduct(ObjectType t)
        {
            return t == ObjectType.Obj_chest_product;
        }

        public static bool IsObst_Bridge(ObjectType t)
        {
            // Matches by name, so every type whose name starts with Obst_Bridge counts.
            return t.ToString().StartsWith("Obst_Bridge");
        }

        public static bool IsObst_Mummy(ObjectType t)
        {
            return t == ObjectType.Obst_Mummy;
        }

        public static bool IsObst_Cyclop(ObjectType t)
        {
            return t == ObjectType.Obst_Cyclop;
        }

        /// <summary>
        /// The strings key of a task's name, for example "task_remove_wood".
        /// </summary>
        public static string TaskToString(TaskType t)
        {
            return "task_" + t;
        }

        public static void GetTrophieStrings(AchievementType type, out string title, out string body)
        {
            // The type's name sits between the fixed parts, giving keys of the form
            // trophy_<type>_title and trophy_<type>_body.
            title = "trophy_" + type + "_title";
            body = "trophy_" + type + "_body";
        }
    }
}
