/*
 * Tests for the small glue components that turn clicks, trigger volumes, keys, mouse events, scene
 * start and activation into UnityEvents or actions. Each test records listener calls into one list
 * of strings and compares the whole list at the end, so both which handlers ran and their order
 * are checked. Most listeners are added after Engine.Build. The awake and start listeners are
 * added inside Build, so they already exist when those callbacks fire.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.Services
{
    public class GlueTests : GameTest
    {
        [Fact]
        public void ClickingWiredObjectsRunsTheirEventsAndActions()
        {
            var player = Rigs.Player<CabinPlayerController>();
            var said = new List<string>();
            OnInteractableClicked sign = null;
            TriggerEventOnInteract bell = null;
            TriggerActionOnInteract oven = null;
            Engine.Build(() =>
            {
                sign = new GameObject("Sign").AddComponent<OnInteractableClicked>();
                bell = new GameObject("Bell").AddComponent<TriggerEventOnInteract>();
                oven = new GameObject("Oven").AddComponent<TriggerActionOnInteract>();
            });
            // The scene wires the events; the cooking code hands the oven its action.
            Get<UnityEvent>(sign, "OnClicked").AddListener(() => said.Add("sign"));
            bell.triggerEvent.AddListener(() => said.Add("bell"));
            // One Step lets the components start before any click.
            Engine.Step();

            // This first oven click comes before any action is set, so it must add nothing and
            // throw nothing; "oven" appears only once in the list.
            Rigs.Click(player, oven.gameObject);
            oven.SetActionToTrigger(() => said.Add("oven"));
            Rigs.Click(player, oven.gameObject);
            // All three objects start at the origin; each one clicked is moved far off so the next
            // click has only its own target there.
            oven.transform.position = Vector3.one * 50f;
            Rigs.Click(player, bell.gameObject);
            bell.transform.position = Vector3.one * 60f;
            Rigs.Click(player, sign.gameObject);
            Assert.Equal(new[] { "oven", "bell", "sign" }, said);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TriggerZonesFireOnTheirObjectAndOnlyOnceWhenAsked()
        {
            var said = new List<string>();
            GameObject player = null, cat = null;
            OnTrigger zone = null;
            TriggerEventInvoker doorway = null;
            Engine.Build(() =>
            {
                player = new GameObject("Player", typeof(CapsuleCollider));
                cat = new GameObject("Cat", typeof(SphereCollider));
                zone = new GameObject("Zone", typeof(BoxCollider)).AddComponent<OnTrigger>();
                // Only the player object counts for the zone, and onlyOnce limits it to a single
                // enter.
                zone.enterGameObject = player;
                zone.onlyOnce = true;
                doorway = new GameObject("Doorway", typeof(BoxCollider)).AddComponent<TriggerEventInvoker>();
                doorway.enterGameObject = player;
                // onlyOnce is private on the invoker, so it is set through Set.
                Set(doorway, "onlyOnce", true);
            });
            zone.triggerEvent.AddListener(() => said.Add("enter"));
            zone.triggerEventExit.AddListener(() => said.Add("exit"));
            zone.triggerEventStay.AddListener(() => said.Add("stay"));
            doorway.onTriggerEnterEvent.AddListener(() => said.Add("doorway"));
            Collider body = player.GetComponent<Collider>();

            // The cat's collider is not enterGameObject, so the zone records nothing for it.
            Engine.Trigger(zone.gameObject, cat.GetComponent<Collider>());
            // Stay and exit still fire after the first enter; the second Enter adds nothing
            // because of onlyOnce.
            foreach (string phase in new[] { "Enter", "Stay", "Exit", "Enter" }) Engine.Trigger(zone.gameObject, body, phase);
            Engine.Trigger(doorway.gameObject, body);
            Assert.Equal(new[] { "enter", "stay", "exit", "doorway" }, said);
            // After firing once, the invoker marks itself triggered and deactivates its own
            // object.
            Assert.True(doorway.isTriggered);
            Assert.False(doorway.gameObject.activeSelf);
        }

        [Fact]
        public void SceneStartKeysMouseAndActivationRaiseTheirEvents()
        {
            var said = new List<string>();
            KeyPressEvent key = null;
            OnTriggerMouseActions mouse = null;
            GameObjectActivationNotifier notifier = null;
            Engine.Build(() =>
            {
                var awake = new GameObject("OnAwake").AddComponent<OnAwakeEvent>();
                Get<UnityEvent>(awake, "OnAwake").AddListener(() => said.Add("awake"));
                var start = new GameObject("OnStart").AddComponent<OnStartEvent>();
                Get<UnityEvent>(start, "OnStart").AddListener(() => said.Add("start"));
                key = new GameObject("Key").AddComponent<KeyPressEvent>();
                // keyToPress is private; with E set, the Space tap below must be ignored.
                Set(key, "keyToPress", KeyCode.E);
                key.OnKeyPressed.AddListener(() => said.Add("E"));
                mouse = new GameObject("Hover", typeof(BoxCollider)).AddComponent<OnTriggerMouseActions>();
                mouse.onMouseEnter.AddListener(() => said.Add("hover"));
                mouse.onMouseDown.AddListener(() => said.Add("down"));
                notifier = new GameObject("Panel").AddComponent<GameObjectActivationNotifier>();
            });
            Engine.Step();
            Engine.Tap(KeyCode.Space);
            Engine.Tap(KeyCode.E);
            // The second E adds nothing, because the object deactivates itself after its first
            // press.
            Engine.Tap(KeyCode.E);
            Assert.False(key.gameObject.activeSelf);
            Engine.Mouse(mouse.gameObject, "Enter");
            Engine.Mouse(mouse.gameObject, "Down");
            // These listeners are added only after Build, so earlier activation of the panel is
            // not recorded.
            notifier.OnGameObjectDisabled += () => said.Add("off");
            notifier.OnGameObjectEnabled += () => said.Add("on");
            notifier.gameObject.SetActive(false);
            notifier.gameObject.SetActive(true);
            // Awake precedes start, and the off/on pair follows the two SetActive calls in order.
            Assert.Equal(new[] { "awake", "start", "E", "hover", "down", "off", "on" }, said);
        }
    }
}
