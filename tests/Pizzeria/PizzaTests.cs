using System.Linq;
using PixelCrushers.DialogueSystem;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Pizzeria
{
    public class PizzaTests : GameTest
    {
        readonly PizzeriaScene scene;
        readonly PizzaSlice[][] options = new PizzaSlice[3][];

        /// <summary>The pizzeria with Mike at his table after his sitting talks (the order is the player's part),
        /// and on the table the player's pizza: three slices, each of two kinds, each eaten in two bites and its crust.</summary>
        public PizzaTests()
        {
            PizzaSlice.isChewing = false; // statics start clear in a new game
            PizzaBox.crustEaten = false;
            scene = new PizzeriaScene();
            Engine.Build(() =>
            {
                GameObject table = scene.Player.pizzaOnTable;
                for (int s = 0; s < 3; s++)
                {
                    options[s] = new PizzaSlice[2];
                    for (int kind = 0; kind < 2; kind++)
                    {
                        PizzaSlice next = null;
                        for (int bite = 2; bite >= 0; bite--)
                        {
                            var slice = SceneKit.Make<PizzaSlice>($"Slice{s}Kind{kind}Bite{bite}", table.transform);
                            slice.pizzeriaGameManager = scene.Manager;
                            slice.pizzeriaPlayerController = scene.Player;
                            slice.pizzaBox = scene.Pizza;
                            slice.next = next;
                            slice.isCrust = bite == 2;
                            slice.gameObject.SetActive(false);
                            next = slice;
                        }
                        options[s][kind] = next;
                    }
                }
                scene.Pizza.slice1 = options[0].Select(o => o.gameObject).ToArray();
                scene.Pizza.slice2 = options[1].Select(o => o.gameObject).ToArray();
                scene.Pizza.slice3 = options[2].Select(o => o.gameObject).ToArray();
                scene.Box.onTable = true; // served on the counter
                scene.Mike.sittingConvo1Done = scene.Mike.sittingConvo2Done = scene.Mike.triggeredTexts = true;
                scene.Mike.pizzaConversationDone = scene.Mike.sittingDownConvoTriggered = true;
            });
            Engine.Step();
            scene.Mike.transform.SetParent(null);
            scene.Mike.navMeshAgent.enabled = true;
            scene.Mike.SitDown();
            Engine.Run(1.1f);
        }

        static int MikeTalk => DialogueLua.GetVariable("MikePizzeriaConversation").asInt;

        void Bite(PizzaSlice slice)
        {
            PizzeriaKit.Click(scene.Player, slice.gameObject);
            Engine.Run(5f, 1f / 30f);
        }

        /// <summary>Ends Mike's sitting talk as its last entry does.</summary>
        void EndMikeTalk()
        {
            PackageHost.EndConversation();
            scene.Mike.EndConvesationSitting();
        }

        [Fact]
        public void OrderPayTakeTheBoxOpenItEatNineBitesAndThrowItAway()
        {
            // The cook talks once the order is taken (the order talk's event); paying fades to Mike's talk at entry 93.
            PizzeriaKit.Click(scene.Player, scene.Chef.gameObject);
            Assert.Null(PackageHost.Conversation);
            scene.Chef.ChangeStateToOrderTaken();
            PizzeriaKit.Click(scene.Player, scene.Chef.gameObject);
            Assert.Equal("Pizzeria Civilian", PackageHost.Conversation);
            Assert.Equal(6, DialogueLua.GetVariable("PizzeriaCivilianConversation").asInt);
            PackageHost.EndConversation();
            scene.Chef.ExitConversationStanding();
            scene.Manager.PayFadeOutIn();
            Assert.Equal(scene.Manager.cashRegisterAS, Engine.Played.Last().source);
            Engine.Run(0.6f);
            Assert.Equal(93, PackageHost.ConversationEntry);
            PackageHost.EndConversation();
            Engine.Run(5f, 1f / 30f);

            // The box on the counter goes into the hand; the cashier's all-set talk (5) follows.
            PizzeriaKit.Click(scene.Player, scene.Box.gameObject);
            Assert.Same(scene.Box, scene.Player.currentHoldingObject);
            Engine.Run(1.1f);
            Assert.Equal(5, MikeTalk);
            PackageHost.EndConversation();
            scene.Mike.ExitCashierConvo();

            // At the table: the lid opens (a click mid-swing is ignored) and the dialogue picks the slices.
            PizzeriaKit.Click(scene.Player, scene.Chair.gameObject);
            Engine.Run(2.1f);
            Assert.True(scene.Player.pizzaOnTable.activeSelf);
            PizzaBoxLid lid = null;
            Engine.Build(() => lid = SceneKit.Make<PizzaBoxLid>("Lid", scene.Player.pizzaOnTable.transform));
            PizzeriaKit.Click(scene.Player, lid.gameObject);
            PizzeriaKit.Click(scene.Player, lid.gameObject);
            Engine.Run(1f);
            Assert.Equal(360f - 151.63f, lid.transform.localEulerAngles.z, 1);
            DialogueLua.SetVariable("PizzaSlice1", 2);
            DialogueLua.SetVariable("PizzaSlice2", 1);
            DialogueLua.SetVariable("PizzaSlice3", 2);
            scene.Pizza.SetSlice();
            Assert.True(options[0][1].gameObject.activeSelf && options[1][0].gameObject.activeSelf && options[2][1].gameObject.activeSelf);

            // A bite: the slice bobs while the bar fills over 4 s, then the next bite shows. The first bite starts Mike's talk 10.
            PizzeriaKit.Click(scene.Player, options[0][1].gameObject);
            Assert.Equal(PizzeriaGameManager.PlayerState.Consuming, scene.Manager.currentPlayerState);
            Assert.Equal(scene.Pizza.eatingPizzaAS, Engine.Played.Last().source);
            Engine.Run(2f);
            Image bar = scene.Pizza.consumeSlider.slider;
            Assert.InRange(bar.fillAmount, 0.45f, 0.6f);
            Engine.Run(2.8f, 1f / 30f);
            Assert.False(scene.Pizza.consumeSlider.sliderParent.activeSelf);
            Assert.True(options[0][1].next.gameObject.activeSelf);
            Assert.Equal(10, MikeTalk);
            EndMikeTalk();
            Bite(options[0][1].next);
            Bite(options[0][1].next.next);
            Assert.Equal(11, MikeTalk); // after the first crust
            EndMikeTalk();

            // The fourth bite brings the hiker over; after his talk, Mike talks about him (12 when the player said yes).
            Bite(options[1][0]);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 10f));
            DialogueLua.SetVariable("YesToHiker", 1);
            PackageHost.EndConversation();
            scene.Hiker.ExitConversation();
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 10f));
            Assert.Equal(12, MikeTalk);
            EndMikeTalk();
            foreach (PizzaSlice bite in new[] { options[1][0].next, options[1][0].next.next, options[2][1], options[2][1].next, options[2][1].next.next })
                Bite(bite);
            Assert.Equal(9, scene.Pizza.slicesEaten);
            Assert.Equal("BurpGetUp", PizzeriaKit.Controls(scene.UI));

            // Up from the table with the empty box, into the trash can; the cook now talks about the meal (8).
            Engine.Tap(KeyCode.Space);
            Engine.Run(2.1f);
            PizzeriaKit.Click(scene.Player, scene.Trash.gameObject);
            Assert.Null(scene.Player.currentHoldingObject);
            Assert.False(scene.Box.gameObject.activeSelf);
            Assert.Equal(scene.Player.trashCan, Engine.Played.Last().source);
            PizzeriaKit.Click(scene.Player, scene.Chef.gameObject);
            Assert.Equal(8, DialogueLua.GetVariable("PizzeriaCivilianConversation").asInt);

            // The ninth bite also sends Nora's last text to the group chat, 15 s later.
            Engine.Run(13.5f, 1f / 30f);
            Assert.True(scene.Texts.characters[0].batches[4].message[0].activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
