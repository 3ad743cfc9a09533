using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.Pizzeria
{
    public class MikeTests : GameTest
    {
        readonly PizzeriaScene scene;
        readonly MikePizzeria mike;

        public MikeTests()
        {
            scene = new PizzeriaScene();
            mike = scene.Mike;
            mike.orderConvoTrigger.SetActive(false); // saved off in the scene
            mike.phone.SetActive(false);
            Engine.Step();
        }

        static int Talk => DialogueLua.GetVariable("MikePizzeriaConversation").asInt;

        static void Wait(float seconds) => Engine.Run(seconds, 1f / 20f);

        static bool WaitFor(System.Func<bool> condition, float seconds = 20f) => Engine.RunUntil(condition, seconds, 1f / 20f);

        /// <summary>Ends the running talk as its last entry does, with the end event the scene wires.</summary>
        static void End(System.Action endEvent)
        {
            PackageHost.EndConversation();
            endEvent();
        }

        [Fact]
        public void MikeHoldsTheDoorOrdersSitsTextsFetchesHisPizzaTalksThenGoesBackToTheTruck()
        {
            mike.PlayerTalkToMike(); // the truck-stop talk (1), over before he gets out
            End(() => scene.Manager.ConvoOver());

            // Out of the truck to the diner door; when the player comes near he holds it, and after 10 s talks (16).
            mike.GetOut();
            Assert.True(WaitFor(() => mike.state == MikePizzeria.State.WaitingAtDoor));
            Assert.Equal(mike.dinerWaitPoint.position, mike.transform.position);
            mike.OpenDoor();
            Wait(11.3f);
            Assert.False(mike.doorCollider.activeSelf);
            Assert.Equal(16, Talk);
            End(() => { mike.EndConvesation(); mike.CloseDoor(); });

            // At the counter he waits for the player to join the order (the counter trigger), then goes to sit.
            Assert.True(WaitFor(() => mike.state == MikePizzeria.State.InOrderConversation));
            Assert.True(mike.orderConvoTrigger.activeSelf);
            mike.TriggerOrderConversation();
            Assert.Equal(4, Talk);
            End(() => { mike.ExitOrderConversation(); mike.GoSitDown(); });
            Assert.True(WaitFor(() => mike.state == MikePizzeria.State.Sitting));
            Wait(0.1f);
            Assert.Equal(mike.sitDownTransform.position, mike.transform.position);
            Assert.Equal(3, mike.animator.GetInteger("State"));

            // The player sits with him: the first click is talk 7, after which the group texts come and Mike is on his phone.
            PizzeriaKit.Click(scene.Player, scene.Chair.gameObject);
            Wait(2.1f);
            PizzeriaKit.Click(scene.Player, mike.gameObject);
            Assert.Equal(7, Talk);
            End(mike.EndConvesationSitting);
            Assert.True(WaitFor(() => mike.phone.activeSelf, 8f));
            Assert.Equal("Esc", PizzeriaKit.Controls(scene.UI));
            PizzeriaKit.Click(scene.Player, mike.gameObject);
            Assert.Equal(18, Talk); // busy on his phone
            End(mike.EndConvesationSitting);
            Wait(4f);
            Assert.True(scene.Texts.characters[0].batches[2].message[0].activeSelf);
            Engine.Tap(KeyCode.Escape);
            Assert.True(scene.UI.phoneUI.isPaused);
            Assert.True(WaitFor(() => !mike.phone.activeSelf, 6f));
            Assert.True(scene.Texts.characters[0].batches[3].message[0].activeSelf); // the player's reply
            Engine.Tap(KeyCode.Escape);
            Assert.False(scene.UI.phoneUI.isPaused);

            // The second sitting talk (8); 3 s after it the cashier calls the pizza (9) and Mike goes for it when the player gets up.
            PizzeriaKit.Click(scene.Player, mike.gameObject);
            Assert.Equal(8, Talk);
            End(mike.EndConvesationSitting);
            Wait(3.1f);
            Assert.Equal(9, Talk);
            Assert.Equal(Chef.ConvoState.PizzaServed, scene.Chef.convoState);
            End(() => { mike.EndConvesationSitting(); scene.Manager.GetUpEnable(); });
            Engine.Tap(KeyCode.Space);
            Assert.True(WaitFor(() => mike.mikeGotThePizzaInHand));
            Assert.True(WaitFor(() => mike.eatingPizza));
            Assert.True(mike.pizzaBoxOnTable.activeSelf);
            Assert.Equal(4, mike.animator.GetInteger("State"));

            // Eating, he answers the standing player (19) frozen mid-bite, then eats on.
            PizzeriaKit.Click(scene.Player, mike.gameObject);
            Assert.Equal(19, Talk);
            Wait(0.6f);
            Assert.False(mike.animator.enabled);
            Assert.True(mike.applyHeadMovement);
            End(mike.EndConversationStandingOrSitting);
            Assert.True(mike.animator.enabled);

            // When the hiker has left (his exit), Mike talks about him: 13 as the player said no.
            mike.TriggerHikerConversation();
            Wait(5.1f);
            Assert.Equal(13, Talk);
            End(mike.EndConvesationSitting);
            Assert.Equal(4, mike.animator.GetInteger("State"));

            // After the meal (the player standing up after the burp) he throws his box away, hands over the keys (14) and
            // sits back in the truck, where 10 s later he starts the road talk (17).
            mike.GetupFromTableTrashCan();
            Assert.Equal(Chef.ConvoState.PizzaEaten, scene.Chef.convoState);
            Assert.True(WaitFor(() => mike.mikeThrowPizza));
            Assert.False(mike.pizzaBox.activeSelf);
            mike.TriggerKeyConversation(); // the trash can's trigger
            Assert.Equal(14, Talk);
            End(scene.Manager.TakeKeys);
            Assert.True(WaitFor(() => mike.state == MikePizzeria.State.WaitingInCar));
            Assert.Same(mike.mikeTruckParent, mike.transform.parent);
            Assert.Equal(5, mike.animator.GetInteger("State"));
            Wait(10.1f);
            Assert.Equal(17, Talk);
            Assert.Equal(PizzeriaGameManager.PlayerState.Talking, scene.Manager.currentPlayerState);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
