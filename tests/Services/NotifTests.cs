/*
 * Tests for the phone's text notifications and the chat dock. ParkingLotRig takes characters with
 * a message count per batch; for example, counts {1, 3} give batches of 1 and 3 messages. The
 * tests drive the phone with Escape taps and Engine.Run. They then read NotifSystem's banner
 * texts, batch message objects, pendingReply flags and played sounds. Window builds DockUI
 * windows, and DockManager gets them through its private dockUI array.
 */
using System.Linq;
using Lean.Gui;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class NotifTests : GameTest
    {
        static DockUI Window(int i)
        {
            // Each window is a RectTransform object whose fields SceneKit.Fill sets.
            var window = new GameObject("ChatWindow" + i, typeof(RectTransform)).AddComponent<DockUI>();
            SceneKit.Fill(window);
            return window;
        }

        [Fact]
        public void HangingUpTheRingingCallBringsMikesTextToTheBannerChatAndDock()
        {
            // Gives the localized key the message text the banner is expected to show.
            Engine.AddLocalizedString("ep5_chats", "PullGarage", "Pull up to the garage");
            // One character with a single batch of 2 messages.
            var scene = new ParkingLotRig(new string[0], ("Mike", new[] { 2 }));
            NotifSystem notifs = scene.notifs;
            DockUI[] windows = null;
            Engine.Build(() =>
            {
                scene.ui.dockManager = SceneKit.Make<DockManager>();
                windows = Enumerable.Range(0, 5).Select(Window).ToArray();
                // All five windows dock at start.
                foreach (DockUI window in windows) window.dockAtStart = true;
                Set(scene.ui.dockManager, "dockUI", windows);
            });
            // A 30 s ring clip keeps the phone ringing past the 4.1 s wait.
            Get<AudioSource>(scene.game, "phoneRingAS").clip = Engine.CreateAsset<AudioClip>("Ring", 30f);
            Engine.Run(4.1f);
            Assert.True(scene.game.isPhoneRinging);
            // The calling pulse fires exactly once while it rings.
            Assert.Equal(1, PackageHost.Pulses(Get<LeanPulse>(scene.phone, "callingLeanPulse")));

            Engine.Tap(KeyCode.Escape); // hangs up
            // Hanging up stops the ringing and does not leave the phone paused.
            Assert.False(scene.game.isPhoneRinging || scene.phone.isPaused);
            // 3.6 s later the banner shows the sender and message. Every message of the batch is
            // active, the notification pulses once with its sound, and the batch awaits a reply.
            Engine.Run(3.6f);
            Assert.Equal("Mike", notifs.senderNameText.text);
            Assert.Equal("Pull up to the garage", notifs.notificationText.text);
            Assert.True(notifs.characters[0].batches[0].message.All(m => m.activeSelf));
            Assert.Equal(1, PackageHost.Pulses(notifs.notif));
            Assert.Equal(notifs.notifSound, Engine.Played[^1].clip);
            Assert.True(notifs.characters[0].batches[0].pendingReply);
            // Mike's chat window comes out of the dock; the others stay docked.
            Engine.Run(0.3f);
            Assert.True(windows[1].open && windows[1].gameObject.activeSelf);
            Assert.False(windows[0].open || windows[0].gameObject.activeSelf);

            Engine.Tap(KeyCode.Escape); // opening the phone takes the text as read
            // Opening the phone clears pendingReply for the batch.
            Assert.False(notifs.characters[0].batches[0].pendingReply);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Two characters, each with two batches: counts 1 and 3 for the first, 1 and 2 for the
        /// second.
        /// </summary>
        static ParkingLotRig Chats() => new ParkingLotRig(new string[0], ("Nora", new[] { 1, 3 }), ("Rick", new[] { 1, 2 }));

        [Fact]
        public void OpeningThePhoneTypesAPendingReplyOfItsOwnCharacterOneByOne()
        {
            var scene = Chats();
            NotifSystem notifs = scene.notifs;
            BatchOfMessages noras = notifs.characters[0].batches[1];
            // Marks the first character's second batch, of 3 messages, to be typed one by one when
            // the phone opens.
            noras.loadReplyOneByOne = noras.pendingReply = true;
            Engine.Run(0.5f);
            Engine.Tap(KeyCode.Escape);
            Engine.Run(1.2f);
            // The first message appears within 0.6 s, the third does not yet show, and it appears
            // within 1.2 s more.
            Assert.True(Engine.RunUntil(() => noras.message[0].activeSelf, 0.6f));
            Assert.False(noras.message[2].activeSelf);
            Assert.True(Engine.RunUntil(() => noras.message[2].activeSelf, 1.2f));
            // The sent sound plays once for each of the 3 messages.
            Assert.Equal(3, Engine.Played.Count(p => p.clip == notifs.messageSentSound));
            // Rick's batch 1 is not typed in place of Nora's.
            Assert.DoesNotContain(notifs.characters[1].batches[1].message, m => m.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ATextWhileThePhoneIsOpenLoadsAtOnceAndNewNotifQueuesItsCharactersNextBatch()
        {
            var scene = Chats();
            NotifSystem notifs = scene.notifs;
            // A NewNotif on the notification object gets its own pair of labels, read after
            // CreateNewNotif.
            var labels = notifs.notif.gameObject.AddComponent<NewNotif>();
            labels.senderNameText = SceneKit.Make<UnityEngine.UI.Text>();
            labels.notificationText = SceneKit.Make<UnityEngine.UI.Text>();
            Engine.Run(0.5f);
            Engine.Tap(KeyCode.Escape);
            // CreateNotif(0, 1) while the phone is open targets the first character's 3-message
            // batch.
            notifs.CreateNotif(0, 1);
            Engine.Run(1.8f);
            // Three messages give the plural banner text "3 Text Messages", and the batch loads at
            // once with no reply pending.
            Assert.Equal("3 Text Messages", notifs.notificationText.text);
            Assert.False(notifs.characters[0].batches[1].pendingReply);
            Assert.Equal(notifs.messageSentSound, Engine.Played[^1].clip);

            Engine.Tap(KeyCode.Escape);
            // With the phone closed again, CreateNewNotif(1, 0) targets the second character's
            // 1-message batch, hence the singular label.
            notifs.CreateNewNotif(1, 0);
            Engine.Run(0.6f);
            Assert.Equal(("Rick", "1 Text Message"), (labels.senderNameText.text, labels.notificationText.text));
            // Rick's messages show; Nora's stay hidden and her next batch is not queued.
            Assert.True(notifs.characters[1].batches[0].message[0].activeSelf);
            Assert.False(notifs.characters[0].batches[0].message[0].activeSelf);
            // The second character's following batch is queued as a pending reply.
            Assert.True(notifs.characters[1].batches[1].pendingReply);
        }

        [Fact]
        public void DockWindowsDockAtStartAndTheDockButtonTogglesThemAll()
        {
            DockManager dock = null;
            DockUI[] windows = null;
            Engine.Build(() =>
            {
                dock = SceneKit.Make<DockManager>();
                windows = Enumerable.Range(0, 4).Select(Window).ToArray();
                // Only window 0 docks at start, and its anchored position is what undocking must
                // restore.
                windows[0].dockAtStart = true;
                windows[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(120, 40);
                Set(dock, "dockUI", windows);
            });
            Engine.Run(0.3f);
            // A dock-at-start window does not stay open.
            Assert.False(windows[0].open || windows[0].gameObject.activeSelf);
            // A docked window sits at local (-350, -350) and is closed and inactive.
            Assert.Equal(new Vector3(-350, -350, 0), windows[0].transform.localPosition);

            // The first EngageDock docks the first three windows; the second call opens them all
            // again.
            dock.EngageDock();
            Engine.Run(0.3f);
            Assert.DoesNotContain(windows.Take(3), w => w.open);
            Assert.True(dock.square.activeSelf);
            dock.EngageDock();
            Engine.Run(0.3f);
            Assert.True(windows.Take(3).All(w => w.open && w.gameObject.activeSelf));
            // Undocking returns window 0 to its old position at full scale.
            Assert.Equal(new Vector3(120, 40, 0), windows[0].transform.localPosition);
            Assert.Equal(Vector3.one, windows[0].transform.localScale);
        }
    }
}
