using System.Linq;
using PixelCrushers.DialogueSystem;
using Player;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests.Pizzeria
{
    public class CustomerTests : GameTest
    {
        readonly PizzeriaScene scene;

        /// <summary>
        /// A fresh pizzeria for each test, since xUnit makes a new instance for each test.
        /// </summary>
        public CustomerTests() => scene = new PizzeriaScene();

        /// <summary>
        /// The civilian talk picked: a table's number, 9 for the wandering man, and 5, 10 or 11 for
        /// the hiker.
        /// </summary>
        static int Talk => DialogueLua.GetVariable("PizzeriaCivilianConversation").asInt;

        static int Heard(AudioSource source) => Engine.Played.Count(p => p.source == source);

        /// <summary>A table of two diners eating, the first one leading the talk.</summary>
        PizzeriaNPC Table(int conversation, TalkativeAchievement talkative)
        {
            PizzeriaNPC npc = null;
            Engine.Build(() =>
            {
                npc = Diner<PizzeriaNPC>("Diner" + conversation);
                npc.conversationaNumber = conversation;
                Set(npc, "talkativeAchievement", talkative);
                npc.pizzeriaNPCOther = Diner<PizzeriaNPCOther>("DinerOther" + conversation);
                // Linked both ways, so the other diner hands clicks to the main one.
                npc.pizzeriaNPCOther.mainNPC = npc;
            });
            return npc;
        }

        T Diner<T>(string name) where T : MonoBehaviour
        {
            T diner = PizzeriaScene.On<T>(name, typeof(Animator));
            Set(diner, "pizzeriaPlayerController", scene.Player);
            Set(diner, "pizzerriaUIManager", scene.UI);
            var idle = Get<IdleMovement>(diner, "idleMovement");
            SceneKit.Fill(idle);
            idle.characterAnimator = diner.GetComponent<Animator>();
            // Two one-second clips.
            Set(diner, "eatingSounds", new[] { Engine.CreateAsset<AudioClip>("Chew", 1f), Engine.CreateAsset<AudioClip>("Slurp", 1f) });
            return diner;
        }

        [Fact]
        public void TheSeatedPairTheWanderingManAndTheHikerEachTalkWithThePlayerWhoWalks()
        {
            PizzeriaNPC npc = Table(2, null);
            AudioSource eating = npc.eatingAudioSource, mumbling = Get<AudioSource>(scene.Hobo, "mumbleAudioSource");
            Engine.Step();
            // In 3 s a diner chews at least twice and the wandering man mumbles.
            Engine.Run(3f);
            Assert.True(Heard(eating) >= 2);
            Assert.True(Heard(mumbling) >= 1);

            // Either diner of the pair opens the pair's talk.
            PizzeriaKit.Click(scene.Player, npc.pizzeriaNPCOther.gameObject);
            Assert.Equal("Pizzeria Civilian", PackageHost.Conversation);
            Assert.Equal(2, Talk);
            // A click on the other diner is credited to the main one, which holds the talk.
            Assert.Same(npc, scene.Player.currentPizzeriaNPC);
            Assert.Equal(PizzeriaGameManager.PlayerState.Talking, scene.Manager.currentPlayerState);
            // No chewing while talking. It starts again only after the end event.
            int chewed = Heard(eating);
            Engine.Run(3f);
            Assert.Equal(chewed, Heard(eating));
            PackageHost.EndConversation();
            npc.ExitConversation(); // the conversation's end event
            Engine.Step();
            Assert.True(Heard(eating) > chewed);
            Assert.Equal(PizzeriaGameManager.PlayerState.Normal, scene.Manager.currentPlayerState);

            // The wandering man stops and turns to the player (talk 9), then walks on.
            PizzeriaKit.Click(scene.Player, scene.Hobo.gameObject);
            Assert.Equal(9, Talk);
            Assert.Equal(Hobo.State.StopToTalk, scene.Hobo.state);
            PackageHost.EndConversation();
            scene.Hobo.ExitConversationStanding();
            Assert.Equal(Hobo.State.RandomWalking, scene.Hobo.state);

            // The hiker's standing talk (10).
            PizzeriaKit.Click(scene.Player, scene.Hiker.gameObject);
            Assert.Equal(10, Talk);
            Assert.Equal(PizzeriaHiker.State.StopToTalk, scene.Hiker.state);
            PackageHost.EndConversation();
            scene.Hiker.ExitConversationStanding();
            Assert.Equal(PizzeriaHiker.State.RandomWalking, scene.Hiker.state);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SeatedOnlyTheHikerTalksHeComesOverThenLeavesThroughTheDoor()
        {
            Engine.Step();
            PizzeriaKit.Click(scene.Player, scene.Chair.gameObject);
            // About 2 s to sit down.
            Engine.Run(2.1f);
            // While the player is seated, clicking the wandering man or the hiker starts nothing.
            PizzeriaKit.Click(scene.Player, scene.Hobo.gameObject);
            PizzeriaKit.Click(scene.Player, scene.Hiker.gameObject);
            Assert.Empty(PackageHost.ConversationsStarted);

            scene.Hiker.GoToPlayer(); // the pizza box, at the fourth slice
            // He reaches the player's table within 10 s and talks while the player stays seated.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 10f));
            Assert.Equal(5, Talk);
            Assert.Equal(scene.Hiker.playerPosition.position, scene.Hiker.transform.position);
            Assert.Equal(PizzeriaGameManager.PlayerState.TalkingSitting, scene.Manager.currentPlayerState);
            PackageHost.EndConversation();
            scene.Hiker.ExitConversation(); // the conversation's end event
            // After his talk he heads outside, and the player is left sitting.
            Assert.Equal(PizzeriaHiker.State.GoToOutside, scene.Hiker.state);
            Assert.Equal(PizzeriaGameManager.PlayerState.Sitting, scene.Manager.currentPlayerState);

            // Once he has asked, a click at the table opens his last talk (11), and he heads out again.
            PizzeriaKit.Click(scene.Player, scene.Hiker.gameObject);
            Assert.Equal(11, Talk);
            Assert.Equal(PizzeriaHiker.State.StopToTalk, scene.Hiker.state);
            PackageHost.EndConversation();
            scene.Hiker.ExitConversation2();
            Assert.Equal(PizzeriaHiker.State.GoToOutside, scene.Hiker.state);
            // His way out ends at the far point.
            Assert.Equal(scene.Hiker.farawayTransform.position, scene.Hiker.GetComponent<NavMeshAgent>().destination);

            // His walk's animation events: he opens the diner door, waves, and closes it behind him.
            scene.Hiker.OpenDoor();
            Assert.True(scene.Door.isOpen);
            scene.Hiker.Wave();
            // Waving sets State 6 for about a second, then State 1.
            Assert.Equal(6, scene.Hiker.animator.GetInteger("State"));
            Engine.Run(1.1f);
            Assert.Equal(1, scene.Hiker.animator.GetInteger("State"));
            scene.Hiker.CloseDoor();
            // The door takes about a second to shut.
            Engine.Run(1.1f);
            Assert.False(scene.Door.isOpen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TalkingWithThreeDifferentTablesUnlocksTalkative()
        {
            TalkativeAchievement talkative = null;
            Engine.Build(() =>
            {
                SceneKit.Make<SteamManager>();
                SceneKit.Make<steamAch>();
                talkative = SceneKit.Make<TalkativeAchievement>();
            });
            PizzeriaNPC[] tables = { Table(1, talkative), Table(2, talkative), Table(3, talkative) };
            // Talking does not need the eating sound.
            tables[2].eatingAudioSource = null; // a table that eats without a sound still talks
            Engine.Step();
            void TalkWith(PizzeriaNPC npc)
            {
                PizzeriaKit.Click(scene.Player, npc.gameObject);
                Assert.Equal(npc.conversationaNumber, Talk);
                PackageHost.EndConversation();
                npc.ExitConversation();
            }

            TalkWith(tables[0]);
            // A second talk at the same table does not count again; talks at three different
            // tables do.
            TalkWith(tables[0]);
            TalkWith(tables[1]);
            Assert.False(new Steamworks.Data.Achievement("TALKATIVE").State);
            TalkWith(tables[2]);
            Assert.True(new Steamworks.Data.Achievement("TALKATIVE").State);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
