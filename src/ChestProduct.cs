/*
 * A chest that is either open or empty. SetState also shows the sprite named chest_product_ plus
 * the state, such as chest_product_open.
 */
namespace TimeManagerEngine
{
    public class ChestProduct : BaseMapObject
    {
        public enum State
        {
            open,
            empty
        }

        public State state;

        public void SetState(State newState)
        {
            state = newState;
            spriteObject.SetSprite(objectsAtlas, "chest_product_" + newState);
        }
    }
}
