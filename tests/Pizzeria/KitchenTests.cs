using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.Pizzeria
{
    public class KitchenTests : GameTest
    {
        [Fact]
        public void TheWorkerFoldsTenBoxesTalkingPausesHimAndTheStackIsCarriedAway()
        {
            var scene = new PizzeriaScene();
            PizzaBoxesManager boxes = scene.Boxes;
            scene.FoldingGuy.conversationaNumber = 4;
            var worker = Get<Animator>(boxes, "workerAnimator");
            var folding = Get<AudioSource>(boxes, "foldingAS");
            PizzeriaScene.Sound(folding, 3f);
            BoxAnimEventCall boxClipEvents = null;
            Engine.Build(() => boxClipEvents = PizzeriaScene.On<BoxAnimEventCall>("AnimatedBox"));
            Set(boxClipEvents, "pizzaBoxManager", boxes);
            var stacker = Get<StackingWorker>(boxes, "stackingWorker");
            Get<Transform>(stacker, "pickupPoint").position = new Vector3(5f, 0f, 0f);
            Get<Transform>(stacker, "dropPoint").position = new Vector3(-5f, 0f, 0f);
            Engine.Step();

            // Fetching: he is busy and a click does not start a talk.
            Assert.Equal(PizzaBoxesManager.BoxFoldingWorkerState.Fetch, boxes.CurrentAnimationState);
            PizzeriaKit.Click(scene.Player, scene.FoldingGuy.gameObject);
            Assert.Null(PackageHost.Conversation);

            Engine.Run(3.4f);
            Assert.Equal(PizzaBoxesManager.BoxFoldingWorkerState.Fold, boxes.CurrentAnimationState);
            PizzeriaKit.Click(scene.Player, scene.FoldingGuy.gameObject);
            Assert.Equal("Pizzeria Civilian", PackageHost.Conversation);
            Assert.Equal(4, DialogueLua.GetVariable("PizzeriaCivilianConversation").asInt);
            Assert.Equal(0f, worker.speed);
            Assert.False(folding.isPlaying);
            Assert.Equal(PizzeriaGameManager.PlayerState.Talking, scene.Manager.currentPlayerState);
            Engine.Run(10f, 0.5f);
            Assert.Equal(PizzaBoxesManager.BoxFoldingWorkerState.Fold, boxes.CurrentAnimationState);

            PackageHost.EndConversation();
            scene.FoldingGuy.ExitConversation(); // the conversation's end event
            Assert.Equal(1f, worker.speed);
            Assert.Equal(PizzeriaGameManager.PlayerState.Normal, scene.Manager.currentPlayerState);
            Engine.Run(5.3f);
            Assert.Equal(PizzaBoxesManager.BoxFoldingWorkerState.Stack, boxes.CurrentAnimationState);
            boxClipEvents.CallLerpFunction(); // the box clip's event as it reaches the stack
            Engine.Run(2.4f);
            Assert.Equal(PizzaBoxesManager.BoxFoldingWorkerState.Idle, boxes.CurrentAnimationState);
            var stack = Get<List<GameObject>>(boxes, "foldedPizzaBoxes");
            Transform stackBase = Get<Transform>(boxes, "foldedStacksPosition");
            Assert.Single(stack);
            Assert.True(stack[0].activeSelf);
            Assert.Equal(stackBase.position.y + 0.066f, Get<Transform>(boxes, "animatedPizzaBox").position.y, 3);

            // Ten boxes make a stack, which the stacking worker fetches and carries off (about 28 s).
            Assert.True(Engine.RunUntil(() => stacker.CurrentState == StackingWorker.State.WalkToPickUpArea, 160f, 0.5f));
            Assert.Empty(stack);
            Transform carried = Get<Animator>(stacker, "stackParentAnimator").transform.GetChild(0);
            Assert.Equal("FoldedPizzaStack", carried.name);
            Assert.Equal(10, carried.childCount);
            Assert.True(Engine.RunUntil(() => stacker.CurrentState == StackingWorker.State.TransferFoldedBoxes, 20f, 0.25f));
            Assert.Same(stacker.transform, carried.parent);
            Engine.Run(10.5f, 0.5f);
            Assert.False(carried.gameObject.activeSelf);
            Assert.Equal(StackingWorker.State.WaitIdle, stacker.CurrentState);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
