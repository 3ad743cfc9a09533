/*
 * Checks the pause phones of two scenes and two phone widgets. In the parking lot rig, Escape
 * toggles the phone canvas together with pause, cursor state and signal display, and is ignored
 * during a conversation. In the office, Escape toggles the dead-battery screen unless the computer
 * is in use or the janitor has taken phone access. The middle test wires a gallery thumbnail's
 * button and a voice note slider by hand, then follows the note's playback to its end.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Services
{
    public class PhoneTests : GameTest
    {
        [Fact]
        public void EscOpensThePausePhoneWithItsSignalBarsAndClosesIt()
        {
            // No intro lines and no chats: these checks need only the scene's wiring.
            var scene = new ParkingLotRig(new string[0]);
            Phone phone = scene.phone;
            // Bar2 is expected to light the first two bars (alpha 1) and dim the other two to 0.1.
            phone.networkStatus = Phone.NetworkStatus.Bar2;
            // One chat scrollbar, moved away from 0 so that its reset to 0 after opening is
            // visible.
            phone.scrollB = new[] { SceneKit.Make<Scrollbar>("ChatScroll") };
            phone.scrollB[0].value = 0.8f;
            Engine.Run(0.5f);
            Assert.False(phone.phoneCanvas.activeSelf);

            Engine.Tap(KeyCode.Escape);
            Assert.True(phone.phoneCanvas.activeSelf && phone.isPaused && scene.game.isPaused);
            // Open means a confined, visible cursor; closed (below) means locked and hidden.
            Assert.Equal((CursorLockMode.Confined, true), (Cursor.lockState, Cursor.visible));
            Assert.True(phone.networkBarsObj.activeSelf && !phone.noServiceObj.activeSelf);
            Assert.Equal(new[] { 1f, 1f, .1f, .1f }, new[] { phone.bar1, phone.bar2, phone.bar3, phone.bar4 }.Select(b => b.color.a));
            // The scroll reset is checked a tenth of a second later, not right after the tap.
            Engine.Run(0.1f);
            Assert.Equal(0f, phone.scrollB[0].value);

            Engine.Tap(KeyCode.Escape);
            Assert.False(phone.phoneCanvas.activeSelf || phone.isPaused || scene.game.isPaused);
            Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));

            scene.ui.inCoversation = true; // no phone while a conversation holds the screen
            Engine.Tap(KeyCode.Escape);
            Assert.False(phone.isPaused);
            scene.ui.inCoversation = false;
            // NoService swaps which object shows: the no-service object instead of the bars.
            phone.networkStatus = Phone.NetworkStatus.NoService;
            Engine.Tap(KeyCode.Escape);
            Assert.True(phone.noServiceObj.activeSelf && !phone.networkBarsObj.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GalleryThumbnailFillsTheMainImageAndTheVoiceNotePlaysWithItsTime()
        {
            PhonePhotoChanger thumbnail = null;
            VoiceNoteUI voiceNote = null;
            Engine.Build(() =>
            {
                thumbnail = SceneKit.Make<PhonePhotoChanger>("Thumbnail");
                thumbnail.thisImage.sprite = Engine.CreateAsset<Sprite>("LakePhoto");
                voiceNote = SceneKit.Make<VoiceNoteUI>("VoiceNote");
                // An 8 s clip; the slider and the time text below count in seconds against it.
                Get<AudioSource>(voiceNote, "voiceNoteAudioSource").clip = Engine.CreateAsset<AudioClip>("NoraVoiceNote", 8f);
            });
            // The scene wires the thumbnail's button and the slider's change event.
            var button = thumbnail.gameObject.AddComponent<Button>();
            button.onClick.AddListener(thumbnail.OnClickOnThisImage);
            var slider = Get<Slider>(voiceNote, "voiceNoteSlider");
            // The slider's change event is routed to the voice note, so setting slider.value below
            // acts as a seek.
            slider.onValueChanged.AddListener(_ => voiceNote.OnSliderValueChanged());
            var time = Get<Text>(voiceNote, "voiceNoteTimeText");
            int heardFiveSeconds = 0;
            // Counts the event; within the span after the seek it should fire exactly once.
            voiceNote.OnPlayedVoiceNoteTill5Seconds += () => heardFiveSeconds++;
            Engine.Step();

            button.onClick.Invoke();
            // The thumbnail's sprite is copied to the phone's main image.
            Assert.Equal("LakePhoto", thumbnail.phoneImage.sprite.name);

            voiceNote.PlayVoiceNote();
            Assert.True(Get<GameObject>(voiceNote, "pauseButton").activeSelf);
            Engine.Run(3.2f);
            // Time is shown as mm:ss, so 3.2 s reads 00:03.
            Assert.Equal("00:03", time.text);
            Assert.InRange(slider.value, 3f, 3.3f);
            slider.value = 6f; // dragging while it plays seeks
            Engine.Run(1.9f);
            // Fires once, even though playback jumped from about 3.2 s straight to 6 s and then
            // ran to about 7.9 s.
            Assert.Equal(1, heardFiveSeconds);
            Engine.Run(0.5f); // it ends at 8 s: rewound, play button back
            Assert.Equal((0f, "00:00"), (slider.value, time.text));
            Assert.True(Get<GameObject>(voiceNote, "playButton").activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OfficeEscTogglesTheDeadBatteryScreenUnlessSomethingHoldsThePlayer()
        {
            // The office player rig; its InputManager is handed to the phone below, which reads
            // Escape through it.
            var player = Rigs.Player<OfficeLayoutPlayerController>();
            PhoneNoBattery phone = null;
            OfficeJanitor janitor = null;
            TableManager table = null;
            OfficeLayoutGameManager game = null;
            Engine.Build(() =>
            {
                // The office's managers run their own jobs; the phone only reads their flags.
                var managers = new GameObject("OfficeManagers");
                // Because the object is inactive, Unity calls none of these managers' Awake or
                // Update, so only the fields the test sets affect the phone.
                managers.SetActive(false);
                janitor = managers.AddComponent<OfficeJanitor>();
                table = managers.AddComponent<TableManager>();
                game = managers.AddComponent<OfficeLayoutGameManager>();
                phone = SceneKit.Make<PhoneNoBattery>();
                // The dead-battery screen starts hidden; its toggling is what the test measures.
                phone.phoneNoBattery.SetActive(false);
                Set(phone, "inputManager", Get<InputManager>(player, "inputManager"));
                Set(phone, "tableManager", table);
                Set(phone, "officeLayoutGameManager", game);
                Set(phone, "officeLayoutUIManager", SceneKit.Make<OfficeLayoutUIManager>());
                Set(phone, "officeLayoutPlayerController", player);
                Set(phone, "officeJanitor", janitor);
            });
            Engine.Step();

            Engine.Tap(KeyCode.Escape);
            // Opening pauses the game, disables player movement and shows the cursor; the second
            // tap reverses each of these.
            Assert.True(phone.phoneNoBattery.activeSelf && phone.UsingPhone && game.isPaused);
            Assert.False(player.firstPersonController.enabled);
            Assert.True(Cursor.visible);
            Engine.Tap(KeyCode.Escape);
            Assert.False(phone.phoneNoBattery.activeSelf || phone.UsingPhone || game.isPaused);
            Assert.True(player.firstPersonController.enabled);

            // While the computer is in use, the tap is expected to do nothing.
            table.usingComputer = true;
            Engine.Tap(KeyCode.Escape);
            Assert.False(phone.phoneNoBattery.activeSelf);
            table.usingComputer = false;
            // This tap opens the phone again, so the janitor flag is checked against an open
            // phone.
            Engine.Tap(KeyCode.Escape);
            janitor.disablePhoneAccess = true; // the janitor's talk closes a phone left open
            // With disablePhoneAccess set, this Escape is expected to leave the screen closed and
            // UsingPhone false.
            Engine.Tap(KeyCode.Escape);
            Assert.False(phone.phoneNoBattery.activeSelf || phone.UsingPhone);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
