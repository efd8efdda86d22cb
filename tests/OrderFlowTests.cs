using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

public class OrderFlowTests : LevelTest
{
    [Fact]
    public void ClickQueuesTheActionChargesAndShowsTheCheckmark()
    {
        Start();
        Click(level.wood);

        ActionsQueueManager.Action order = ActionsQueueManager.I.actionsQueue.Single();
        Assert.Equal(ActionType.Act_Obst_Remove, order.action);
        Assert.Equal(8, Player.I.ResourcesHave.food);
        Assert.Equal(level.wood.transform, order.gui_checkmark.transform.parent);
        Assert.Equal(ActionType.Act_Obst_Remove, level.wood.currentAction_passive);
    }
}
