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

        public CustomerTests() => scene = new PizzeriaScene();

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
            Set(diner, "eatingSounds", new[] { Engine.CreateAsset<AudioClip>("Chew", 1f), Engine.CreateAsset<AudioClip>("Slurp", 1f) });
            return diner;
        }

        [Fact]
        public void TheSeatedPairTheWanderingManAndTheHikerEachTalkWithThePlayerWhoWalks()
        {
            PizzeriaNPC npc = Table(2, null);
            AudioSource eating = npc.eatingAudioSource, mumbling = Get<AudioSource>(scene.Hobo, "mumbleAudioSource");
            Engine.Step();
            Engine.Run(3f);
            Assert.True(Heard(eating) >= 2);
            Assert.True(Heard(mumbling) >= 1);
            Assert.NotEqual(Vector3.zero, scene.Hobo.transform.position);

            // Either diner of the pair opens the pair's talk.
            PizzeriaKit.Click(scene.Player, npc.pizzeriaNPCOther.gameObject);
            Assert.Equal("Pizzeria Civilian", PackageHost.Conversation);
            Assert.Equal(2, Talk);
            Assert.Same(npc, scene.Player.currentPizzeriaNPC);
            Assert.Equal(PizzeriaGameManager.PlayerState.Talking, scene.Manager.currentPlayerState);
            Assert.Equal(0f, npc.GetComponent<Animator>().speed);
            int chewed = Heard(eating);
            Engine.Run(3f);
            Assert.Equal(chewed, Heard(eating));
            PackageHost.EndConversation();
            npc.ExitConversation(); // the conversation's end event
            Engine.Step();
            Assert.True(Heard(eating) > chewed);
            Assert.Equal(PizzeriaGameManager.PlayerState.Normal, scene.Manager.currentPlayerState);
            Assert.True(scene.Walker.enabled);

            // The wandering man stops and turns to the player (talk 9), then walks on.
            PizzeriaKit.Click(scene.Player, scene.Hobo.gameObject);
            Assert.Equal(9, Talk);
            Assert.Equal(Hobo.State.StopToTalk, scene.Hobo.state);
            Assert.True(scene.Hobo.GetComponent<NavMeshAgent>().isStopped);
            PackageHost.EndConversation();
            scene.Hobo.ExitConversationStanding();
            Assert.Equal(Hobo.State.RandomWalking, scene.Hobo.state);
            Assert.False(scene.Hobo.GetComponent<NavMeshAgent>().isStopped);

            // The hiker's standing talk (10).
            PizzeriaKit.Click(scene.Player, scene.Hiker.gameObject);
            Assert.Equal(10, Talk);
            Assert.Equal(PizzeriaHiker.State.StopToTalk, scene.Hiker.state);
            PackageHost.EndConversation();
            scene.Hiker.ExitConversationStanding();
            Assert.Equal(PizzeriaHiker.State.RandomWalking, scene.Hiker.state);
            Assert.False(scene.UI.inCoversation);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
