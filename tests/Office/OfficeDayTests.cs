/*
 * Plays through the office day at the desk: the opening intro and seated start, standing up and
 * sitting back down, and the ringing desk phone and its call. It also covers the work-area hints
 * for unfinished errands, the desk's reminders, and printing the booking, which loads the parking
 * lot scene. Each test builds the scene with OfficeRig, runs it to the seated start with Start,
 * then drives it with simulated time, key taps and clicks. Most tests end by checking that no
 * exception was logged.
 */
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Office
{
    public class OfficeDayTests : GameTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the scene list is installed again before
        /// every test.
        /// </summary>
        public OfficeDayTests() => Scenes.Install();

        [Fact]
        public void OfficeDayOpensWithTheIntroAtTheDeskAndPrintingTheBookingLeavesForTheParkingLot()
        {
            // Both flags start at 1 so the test can see the office start clear them back to 0.
            PlayerPrefs.SetInt("FromMenu", 1);
            PlayerPrefs.SetInt("DiedOnce", 1);
            // One intro text is passed, so textsToShow holds a single text object, read back at
            // index 0.
            var office = OfficeRig.Build(null, "Monday, 9 AM");
            var intro = Get<TMP_Text[]>(Get<WhiteIntroManager>(office.Ui, "whiteIntroManager"), "textsToShow")[0];
            // Game volume starts muted at -80, so the later read shows the office raising it back
            // to 0.
            office.Mixer.SetFloat("GameVolume", -80f);

            // This waits up to 5 seconds for the intro line to be enabled and typed out to its
            // full length. That happens before the seated start that Start waits for.
            Assert.True(Engine.RunUntil(() => intro.enabled && intro.maxVisibleCharacters == intro.text.Length, 5f));
            office.Start();
            Assert.False(intro.enabled);
            Assert.Equal(0, PlayerPrefs.GetInt("FromMenu"));
            Assert.Equal(0, PlayerPrefs.GetInt("DiedOnce"));
            Assert.Same(office.TableCamera, Camera.main);
            // This waits up to 4 seconds for the opening subtitle, the StartSub value that
            // OfficeRig wires into the game manager.
            Assert.True(Engine.RunUntil(() => office.Subtitle.enabled && office.Subtitle.text == "StartSub", 4f));
            office.Mixer.GetFloat("GameVolume", out float gameVolume);
            // The value is compared to one decimal place, so a level that is still fading in would
            // fail.
            Assert.Equal(0f, gameVolume, 1);

            // The booking's print key on the desktop ends the day.
            Engine.Run(2f);
            // Clicking the monitor from the seated camera opens the computer. The desktop is
            // waited for before the key tap.
            office.Click(office.Monitor.gameObject);
            Assert.True(Engine.RunUntil(() => office.Computer.isDesktopOn, 3f));
            Engine.Tap(KeyCode.K);
            var yellow = Get<YellowIntroManager>(office.Game, "yellowIntroManager");
            // The yellow intro is built inactive, so its turning on marks the end of the day. The
            // player controller is switched off with it.
            Assert.True(Engine.RunUntil(() => yellow.gameObject.activeSelf, 5f));
            Assert.False(office.Player.enabled);
            Assert.Equal("ParkingLotScene", PlayerPrefs.GetString("NextScene"));
            // There are two waits because the switch goes through the loading screen first and
            // only then to the scene named by NextScene.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 5f));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "ParkingLotScene", 5f));
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void PlayerGetsUpFromTheDeskSitsBackDownAndClicksIntoTheComputer()
        {
            var office = OfficeRig.Build();
            office.Start();
            // Space right after the seated start doesn't stand the player up: he still sits 2
            // seconds later, and the GetUp hint appears only after that.
            Engine.Tap(KeyCode.Space);
            Engine.Run(2f);
            Assert.True(office.Table.isSitting);
            Assert.True(Engine.RunUntil(() => office.Controls == "GetUp", 3f));

            Engine.Tap(KeyCode.Space);
            // Standing turns the walking body back on, and Camera.main becomes the eyes again.
            Assert.True(Engine.RunUntil(() => office.Fpc.gameObject.activeSelf, 2f));
            Assert.Same(office.Eyes, Camera.main);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.Walking, office.Game.currentPlayerState);
            // The chair turns back to yaw 0 on standing, and to 90 (the customRotation OfficeRig
            // gives it) on sitting again.
            Assert.Equal(0f, office.Chair.transform.eulerAngles.y, 1);
            Assert.True(office.Table.volumetricLightBeamTable.enabled);
            Assert.True(Engine.RunUntil(() => !office.Table.isSitting && office.TableClick.activeSelf, 2f));
            Engine.Run(0.6f);

            office.Click(office.TableClick);
            // Sitting switches the walking body off, which leaves the table camera as the main
            // camera, since both cameras are tagged MainCamera.
            Assert.True(Engine.RunUntil(() => office.Table.isSitting && !office.Fpc.gameObject.activeSelf, 3f));
            Assert.Same(office.TableCamera, Camera.main);
            Assert.Equal(90f, office.Chair.transform.eulerAngles.y, 1);
            Assert.Equal("GetUp", office.Controls);
            // With no errand done, the desk hint asks for coffee first.
            Assert.StartsWith("NeedCoffee", office.Subtitle.text);
            Assert.True(office.Subtitle.enabled);

            // The monitor is waited for before clicking, since it becomes clickable only after
            // sitting down.
            Assert.True(Engine.RunUntil(() => office.Monitor.gameObject.activeSelf, 2f));
            office.Click(office.Monitor.gameObject);
            Assert.True(Engine.RunUntil(() => office.Computer.isDesktopOn, 3f));
            Assert.True(office.Table.usingComputer);
            Assert.True(office.Computer.parentObject.activeSelf);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.InComputer, office.Game.currentPlayerState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RingingDeskPhonePickedUpAtTheDeskStartsMikesCall()
        {
            OfficeMikeVA mike = null;
            var office = OfficeRig.Build(o => mike = SceneKit.Make<OfficeMikeVA>("MikeVoice"));
            office.Start();
            // Running 4.2 seconds, tapping Space, then running 2.2 seconds stands the player up by
            // fixed timing rather than through GetUp.
            Engine.Run(4.2f);
            Engine.Tap(KeyCode.Space);
            Engine.Run(2.2f);
            office.Phone.transform.position = new Vector3(4f, 0f, 0f);

            // Entering the call trigger with the walking body fires OnTrigger, whose event
            // OfficeRig points at StartPhoneRinging. One Step lets that frame run.
            Engine.Trigger(office.PhoneCallTrigger, office.Fpc.GetComponent<Collider>());
            Engine.Step();
            Assert.True(office.Phone.isPhoneRinging);
            Assert.True(office.Phone.ringingAS.isPlaying);
            // While the phone rings, the halo sits at 0.4 and the point light blinks: it is off 2
            // seconds in and on again 1.1 seconds later.
            Assert.Equal(0.4f, office.Phone.HaloLight.intensity, 2);
            Engine.Run(2f);
            Assert.False(office.Phone.pointLight.activeSelf);
            Engine.Run(1.1f);
            Assert.True(office.Phone.pointLight.activeSelf);

            office.Click(office.TableClick);
            // The telephone trigger is on only while the player is seated, so both are waited for,
            // up to 4 seconds.
            Assert.True(Engine.RunUntil(() => office.Table.telephoneTrigger.activeSelf && office.Table.isSitting, 4f));
            office.Click(office.Phone.gameObject);
            Assert.Equal("First Conversation at Office", PackageHost.Conversation);
            // The call's dialogue names Mike on the dialogue canvas (the label hidden since the last
            // talk) and plays his voice lines.
            office.Ui.EnableNPCText();
            office.Ui.SetNPCTextMike();
            Assert.True(office.NpcName.gameObject.activeSelf);
            Assert.Equal("MIKE", office.NpcName.textNPC.text);
            var voice = Get<AudioSource>(mike, "mikeVAAudioSource");
            mike.StartSpeaking(Engine.CreateAsset<AudioClip>("Hey buddy", 2f));
            Assert.True(voice.isPlaying);
            // Picking up sets OfficeConversations to 1, turns the dialogue camera on, marks the
            // call made and switches the state to OnCall.
            Assert.Equal(1, PixelCrushers.DialogueSystem.DialogueLua.GetVariable("OfficeConversations").asInt);
            Assert.True(office.DialogueCamera.activeSelf);
            Assert.True(office.Table.mikeCalled);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.OnCall, office.Game.currentPlayerState);
            Engine.Run(1f);
            Assert.False(office.Phone.ringingAS.isPlaying);
            // One second into the call, the ring has stopped and the table camera has zoomed in to
            // a field of view below 50 degrees.
            Assert.True(office.TableCamera.fieldOfView < 50f);

            // The call's last dialogue entry hangs up, as the scene's dialogue does.
            mike.StopSpeaking();
            Assert.False(voice.isPlaying);
            PackageHost.EndConversation();
            // Calling EndCall after the conversation ends sets the computer's callDone, plays the
            // hang-up sound, and returns the player to Sitting with the GetUp hint.
            office.Table.EndCall();
            Assert.True(office.Computer.callDone);
            Assert.False(office.Table.usingTelephone);
            Assert.True(office.Phone.phoneHangupAS.isPlaying);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.Sitting, office.Game.currentPlayerState);
            Assert.Equal("GetUp", office.Controls);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void LeavingTheWorkAreaHintsTheFirstErrandNotYetDone()
        {
            OnTriggerOfficeBoundsSub bounds = null;
            var office = OfficeRig.Build(o =>
            {
                bounds = SceneKit.Make<OnTriggerOfficeBoundsSub>("WorkAreaBounds");
                bounds.enterGameObject = o.Fpc.gameObject;
                bounds.tableManager = o.Table;
            });
            office.Start();
            office.GetUp();
            // Each hint enters and then exits the bounds, so the next call enters afresh. The
            // subtitle is read while inside.
            string Hint()
            {
                Engine.Trigger(bounds.gameObject, office.Fpc.GetComponent<Collider>());
                string hint = office.Subtitle.text;
                Engine.Trigger(bounds.gameObject, office.Fpc.GetComponent<Collider>(), "Exit");
                return hint;
            }
            // Hints follow errand order: coffee, then restroom, then a ringing phone, then the
            // booking once the phone is silent. Each flag set below moves on to the next.
            Assert.StartsWith("GetCoffee", Hint());
            office.Table.coffeeDone = true;
            Assert.StartsWith("UseRestroom", Hint());
            office.Table.usedRestroom = true;
            office.Phone.StartPhoneRinging();
            Assert.Equal("PickUpPhone", Hint());
            office.Phone.StopPhoneRinging();
            Assert.Equal("BookCabinOut", Hint());
        }

        [Fact]
        public void DeskRemindsTheNextErrandAndASilentPhoneGivesNoAnswer()
        {
            var office = OfficeRig.Build();
            office.Start();
            office.GetUp();
            office.Table.coffeeDone = true;
            office.Click(office.TableClick);
            // With coffee done, sitting down hints the restroom next.
            Assert.True(Engine.RunUntil(() => office.Table.telephoneTrigger.activeSelf && office.Table.isSitting, 4f));
            Assert.StartsWith("UseRestroom", office.Subtitle.text);
            // Clicking a phone that isn't ringing starts the no-answer conversation with its beep,
            // which EndCall stops.
            office.Click(office.Phone.gameObject);
            Assert.Equal("Phone No Answer", PackageHost.Conversation);
            Assert.True(office.Phone.phoneBeepAS.isPlaying);
            PackageHost.EndConversation();
            office.Table.EndCall();
            Assert.False(office.Phone.phoneBeepAS.isPlaying);

            // After Mike's call, the first stand-up reminds the booking twenty seconds later, once.
            office.Table.mikeCalled = true;
            office.GetUp();
            // The reminder hasn't shown 19 seconds after GetUp returns but has one second later,
            // so it fires between those two points.
            Engine.Run(19f);
            Assert.NotEqual("BookReminder", office.Subtitle.text);
            Engine.Run(1f);
            Assert.Equal("BookReminder", office.Subtitle.text);
            Assert.True(office.Table.remindedPlayerAboutBookingACabin);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
