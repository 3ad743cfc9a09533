/*
 * Plays the kitchen coffee corner end to end on a rig of the office scene. Dispensers hand out
 * pods, cups, creamers, lids, tea and stir sticks, the tap fills cups, and the machine advances
 * one state per click with half-second gaps. BuildCorner wires these objects with their prefabs
 * and subtitle entries, and Walking starts the office and stands the player up. Each test then
 * drives the corner with clicks, key taps and elapsed time, reading the held object, the cup's
 * coffeeItem, the machine state and the subtitle text. xUnit creates a new instance per test, so
 * the corner fields are rebuilt every time.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Office
{
    public class CoffeeTests : GameTest
    {
        CoffeeMachineManager machine;
        GameObject pods, cups, creamers, lids, teas, sticks, tap;

        /// <summary>
        /// Creates a dispenser of type T as a named child, sets its prefab field through
        /// GameTest.Set, and returns the GameObject that tests click.
        /// </summary>
        static GameObject Dispenser<T>(string name, string prefabField, Holdable prefab) where T : Component
        {
            T dispenser = OfficeRig.Child<T>(new GameObject(name).transform, name);
            GameTest.Set(dispenser, prefabField, prefab);
            return dispenser.gameObject;
        }

        /// <summary>The kitchen's coffee corner: machine, tap and the five dispensers.</summary>
        void BuildCorner(OfficeRig o)
        {
            // The machine is given a single subtitle entry, PutPodIn, for the OpenPod state while
            // pods are in hand, and the first test reads it back.
            machine = OfficeRig.Child<CoffeeMachineManager>(new GameObject("Kitchen").transform, "CoffeeMachine");
            machine.gameObject.AddComponent<AudioSource>();
            OfficeRig.Wire(machine, ("gameManager", o.Game), ("officeLayoutUIManager", o.Ui),
                ("switchObjectLayer", machine.gameObject.AddComponent<SwitchObjectLayer>()),
                ("coffeeMachineSubs", new[] { new CoffeeMachineSub { coffeeMachineState = CoffeeMachineManager.CoffeeMachineState.OpenPod,
                    coffeeItemStates = new[] { ICoffeeSequenceItem.CoffeeItem.CoffeePods }, coffeeMachineSubText = "PutPodIn" } }));
            Get<MeshRenderer>(machine, "panelMeshRenderer").sharedMaterial = Engine.CreateAsset<Material>("Panel");
            var cup = OfficeRig.CupPrefab();
            pods = Dispenser<CoffeePodDispenser>("PodDispenser", "pod", OfficeRig.Prefab<CoffeePod>("CoffeePod"));
            cups = Dispenser<CupDispenser>("CupDispenser", "coffeeCup", cup);
            creamers = Dispenser<CreamerDispenser>("CreamerDispenser", "creamer", OfficeRig.Prefab<Creamer>("Creamer"));
            lids = Dispenser<LidDispenser>("LidDispenser", "lid", OfficeRig.Prefab<Lid>("Lid"));
            teas = Dispenser<TeaDispenser>("TeaDispenser", "tea", OfficeRig.Prefab<Tea>("Tea"));
            sticks = Dispenser<StickDespenser>("StickDispenser", "stick", OfficeRig.Prefab<Stick>("Stick"));
            var tapController = OfficeRig.Child<TapController>(new GameObject("Sink").transform, "Tap");
            // The tap has a single subtitle entry, TapFilling, for an empty cup.
            OfficeRig.Wire(tapController, ("gameManager", o.Game), ("coffeeMachineManager", machine),
                ("tapSubs", new[] { new TapController.TapSub { coffeeItemStates = new[] { ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty }, coffeeMachineSubText = "TapFilling" } }));
            tap = tapController.gameObject;
            // The Steam managers are present so that the creamer achievement can be checked.
            SceneKit.Make<SteamManager>();
            SceneKit.Make<steamAch>();
        }

        OfficeRig Walking()
        {
            var office = OfficeRig.Build(BuildCorner);
            office.Start();
            office.GetUp();
            return office;
        }

        [Fact]
        public void CoffeeIsMadeFromPodWaterAndCupThenCreamedLiddedAndDrunk()
        {
            var office = Walking();
            // The first click with a pod opens the pod flap. The second click inserts the pod only
            // because 0.6 seconds have passed, which is longer than the half-second step gap.
            office.Click(pods);
            Assert.IsType<CoffeePod>(office.Player.GetHoldingObject());
            office.Click(machine.gameObject);
            Assert.Equal(CoffeeMachineManager.CoffeeMachineState.OpenPod, machine.GetCoffeeMachineState());
            Assert.Equal("PutPodIn", office.Subtitle.text);
            Engine.Run(0.6f);
            office.Click(machine.gameObject);
            Assert.True(machine.isPodAdded);
            Assert.Null(office.Player.GetHoldingObject());

            office.Click(cups);
            var cup = Assert.IsType<CoffeeCup>(office.Player.GetHoldingObject());
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty, cup.coffeeItem);
            // The tap turns an empty cup into a cup holding water after about 2.6 seconds.
            office.Click(tap);
            Assert.Equal("TapFilling", office.Subtitle.text);
            Engine.Run(2.6f);
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.HasWater, cup.coffeeItem);
            // Pouring the water into the machine returns the cup to empty, and the next click sets
            // the cup in the machine and empties the hand.
            office.Click(machine.gameObject);
            Engine.Run(2.6f);
            Assert.True(machine.isWaterAdded);
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty, cup.coffeeItem);
            office.Click(machine.gameObject);
            Assert.True(machine.isCupPlaced);
            Assert.Null(office.Player.GetHoldingObject());

            // Once the pod, water and cup are in, a click starts the pour. Clicking the cup
            // mid-pour does not pick it up, and after about ten seconds in total the coffee is
            // ready and the pour particles are off.
            office.Click(machine.gameObject);
            Assert.True(Get<GameObject>(machine, "coffeePourParticle").activeSelf);
            Assert.True(Get<ParticleSystem>(machine, "coffeePourPS").isPlaying);
            Engine.Run(5f);
            office.Click(cup.gameObject);
            Assert.Null(office.Player.GetHoldingObject());
            Engine.Run(5.2f);
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.HasCoffee, cup.coffeeItem);
            Assert.Equal(CoffeeMachineManager.CoffeeMachineState.CoffeeReady, machine.GetCoffeeMachineState());
            Assert.False(Get<GameObject>(machine, "coffeePourParticle").activeSelf);

            // Adding creamer uses up the creamer object and unlocks the CREAMY achievement.
            office.Click(creamers);
            var creamer = office.Player.GetHoldingObject();
            office.Click(cup.gameObject);
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.AddedCreamer, cup.coffeeItem);
            Assert.False(creamer.gameObject.activeSelf);
            Assert.Equal("FirstCreamer", office.Subtitle.text);
            Assert.True(new Steamworks.Data.Achievement("CREAMY").State);
            office.Click(lids);
            office.Click(cup.gameObject);
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.HasLid, cup.coffeeItem);
            Assert.True(Get<GameObject>(cup, "lid").activeSelf);
            // Once the cup has a lid, clicking it takes it out of the machine into the hand, and
            // the machine's coffeeCup reference is cleared.
            office.Click(cup.gameObject);
            Assert.Same(cup, office.Player.GetHoldingObject());
            Assert.Null(machine.coffeeCup);

            // The right mouse button drinks, which moves the game into DrinkCoffee and marks
            // coffee done on both the table and the computer.
            Engine.Tap(KeyCode.Mouse1);
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.DrankCoffee, cup.coffeeItem);
            Assert.Equal(OfficeLayoutGameManager.GameState.DrinkCoffee, office.Game.currentState);
            Assert.True(office.Table.coffeeDone);
            Assert.True(office.Computer.coffeeDone);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void MachineTakesOneStepPerHalfSecondAndHintsTheEarliestMissingStep()
        {
            // Clicking with empty hands only gives the random coffee line.
            var office = Walking();
            office.Click(machine.gameObject);
            Assert.Equal("randomCoffeeSub", office.Subtitle.text);
            // The two clicks come with no wait between them, so the flap opens but the second
            // click falls inside the half-second gap and the pod stays out.
            office.Click(pods);
            office.Click(machine.gameObject);
            office.Click(machine.gameObject);
            Assert.False(machine.isPodAdded);
            Assert.Equal(CoffeeMachineManager.CoffeeMachineState.OpenPod, machine.GetCoffeeMachineState());
            Engine.Run(0.6f);
            office.Click(machine.gameObject);
            Assert.True(machine.isPodAdded);
            // After the pod, the machine asks for water. Holding a cup does not let it be placed,
            // because water is still the earliest missing step.
            Engine.Run(0.6f);
            office.Click(machine.gameObject);
            Assert.Equal("NeededWater", office.Subtitle.text);
            office.Click(cups);
            office.Click(machine.gameObject);
            Assert.Equal("NeededWater", office.Subtitle.text);
            Assert.False(machine.isCupPlaced);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CupTakesCreamerAndLidFromAClickThatPassesNoHandCallback()
        {
            // The cup is set up by hand as free-standing and full of coffee, so creamer and lid
            // can be applied without the machine.
            var office = Walking();
            office.Click(cups);
            var cup = (CoffeeCup)office.Player.GetHoldingObject();
            cup.SetForUse();
            cup.transform.SetParent(null);
            cup.coffeeItem = ICoffeeSequenceItem.CoffeeItem.HasCoffee;
            office.Click(creamers);
            // The creamer is kept so the test can see that it is used up when Clicked is then
            // called on the cup directly, without the hand callback that a normal click passes.
            var creamer = office.Player.GetHoldingObject();

            ((Iinteractable)cup).Clicked();
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.AddedCreamer, cup.coffeeItem);
            Assert.False(creamer.gameObject.activeSelf);
            Assert.Null(office.Player.GetHoldingObject());
            office.Click(lids);
            ((Iinteractable)cup).Clicked();
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.HasLid, cup.coffeeItem);
            Assert.Null(office.Player.GetHoldingObject());
        }

        [Fact]
        public void TeaAndStirSticksAreHandedOutButTheTapMachineAndCupTurnThemAway()
        {
            // With tea in hand, the cup dispenser refuses with HandsFull, the tap asks for a cup,
            // and the machine reacts as it does to empty hands.
            var office = Walking();
            office.Click(teas);
            var tea = Assert.IsType<Tea>(office.Player.GetHoldingObject());
            office.Click(cups);
            Assert.Same(tea, office.Player.GetHoldingObject());
            Assert.Equal("HandsFull", office.Subtitle.text);
            office.Click(tap);
            Assert.Equal("tapNeededACup", office.Subtitle.text);
            office.Click(machine.gameObject);
            Assert.Equal("randomCoffeeSub", office.Subtitle.text);
            Assert.Equal(CoffeeMachineManager.CoffeeMachineState.AllFlapsClosed, machine.GetCoffeeMachineState());
            // G drops the held item and leaves it unparented in the scene.
            Engine.Tap(KeyCode.G);
            Assert.Null(office.Player.GetHoldingObject());
            Assert.Null(tea.transform.parent);

            // A stir stick is handed out active and tagged IsStick, but the tap leaves it in the
            // hand.
            office.Click(sticks);
            var stick = Assert.IsType<Stick>(office.Player.GetHoldingObject());
            Assert.True(stick.gameObject.activeSelf);
            Assert.Equal(ICoffeeSequenceItem.CoffeeItem.IsStick, stick.coffeeItem);
            office.Click(tap);
            Assert.Same(stick, office.Player.GetHoldingObject());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
