/*
 * Takes the pizzeria ATM from the player's click through card insertion, PIN entry, withdrawal,
 * balance enquiry and leaving. The tests call the manager's state methods directly where screen
 * buttons or animation events would. The constructor wires the player, UI, ATM manager, ATM camera
 * and clickable screen to one another. Each test begins with StartAtTheMachine, which ends with
 * the card-inserted event that opens PIN entry. Money fields are compared to C2 currency
 * formatting of the expected sums.
 */
using Player;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Pizzeria
{
    public class ATMTests : GameTest
    {
        PizzeriaPlayerController player;
        PizzerriaUIManager ui;
        ATMManager atm;
        ATMCamera atmCamera;
        ATMTrigger machine;

        public ATMTests()
        {
            player = Rigs.Player<PizzeriaPlayerController>();
            Engine.Build(() =>
            {
                ui = PizzeriaKit.UI(player);
                atm = PizzeriaKit.Make<ATMManager>("ATM");
                atmCamera = SceneKit.Make<ATMCamera>("ATMCamera");
                atmCamera.transform.position = new Vector3(3f, 1.5f, 4f);
                atmCamera.atmManager = atm;
                Set(atmCamera, "playerCamera", player.firstPersonController.playerCamera.transform);
                Set(atmCamera, "playerController", player.gameObject);
                Set(atmCamera, "pizzerriaUIManager", ui);
                Set(atm, "atmCamera", atmCamera);
                machine = SceneKit.Make<ATMTrigger>("ATMScreen");
                Set(machine, "atmCamera", atmCamera);
            });
            Engine.Step();
        }

        /// <summary>
        /// Reads a TMP text field of the manager by its field name.
        /// </summary>
        string Text(string field) => Get<TMP_Text>(atm, field).text;
        GameObject Screen(string field) => Get<GameObject>(atm, field);

        void EnterPin()
        {
            // Four key taps make the PIN before the select screen is asked for; with fewer than
            // four the manager stays on the PIN screen (see the three-key test).
            foreach (KeyCode key in new[] { KeyCode.Alpha4, KeyCode.Alpha2, KeyCode.Alpha4, KeyCode.Alpha2 }) Engine.Tap(key);
            atm.GoToSelectScreenState();
        }

        void StartAtTheMachine()
        {
            PizzeriaKit.Click(player, machine.gameObject);
            // The click hands the view to the ATM camera, and 1.1 s is allowed for that before the
            // card event fires.
            Engine.Run(1.1f);
            atm.CardInsertedSwitchToEnterPin(); // the card clip's animation event
        }

        [Fact]
        public void TheCardGoesInThePinIsTypedAThousandIsWithdrawnAndTheBalanceShowsWhatIsLeft()
        {
            StartAtTheMachine();
            Assert.True(atm.inUse);
            Assert.False(player.gameObject.activeSelf);
            Assert.True(atm.atmCard.activeSelf);
            Assert.True(Get<Animator>(atm, "cardAnimator").GetBool("insertCard"));
            // While the player is at the machine, the cursor is freed and the controls hint reads
            // SpaceGetBack.
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.Equal("SpaceGetBack", PizzeriaKit.Controls(ui));

            EnterPin();
            Assert.Equal("****", Text("pinField"));
            atm.GoToTypeOfAccountState();
            atm.GoToWithdrawalState();
            ATMWithdrawAmountButton fiveHundred = null;
            Engine.Build(() => fiveHundred = SceneKit.Make<ATMWithdrawAmountButton>("500"));
            Set(fiveHundred, "atmManager", atm);
            Set(fiveHundred, "withdrawalValue", 500f);
            // Two clicks of the 500 button add up to 1000 in the field.
            fiveHundred.OnButtonClick();
            fiveHundred.OnButtonClick();
            Assert.Equal(1000f.ToString("C2"), Text("withdrawalAmountField"));

            atm.GoToWaitState();
            // After about 5 s of waiting, the success screen shows the starting balance 4355.71
            // less 1000, which is 3355.71.
            Engine.Run(5.1f);
            Assert.True(Screen("successScreen").activeSelf);
            Assert.True(Screen("dispensedCash").activeSelf);
            Assert.Equal((4355.71f - 1000f).ToString("C2"), Text("successBalanceField"));

            // Picking up the notes hides them and plays the pickup sound; about 2 s later the
            // welcome screen is back.
            atm.OnClickingBankNotes();
            Assert.False(Screen("dispensedCash").activeSelf);
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(atm, "cashPickupSound"));
            Engine.Run(2.1f);
            Assert.True(Screen("welcomeScreen").activeSelf);

            // The welcome screen's button asks for the PIN again; the balance shows, then the view goes back to the player.
            atm.GoToEnterPinState();
            EnterPin();
            atm.GoToBalanceState();
            Assert.Equal((4355.71f - 1000f).ToString("C2"), Text("enquiryBalanceField"));
            // About 5 s after the balance shows, the card is taken back; about 1 s later the
            // player returns with the cursor locked.
            Engine.Run(5.1f);
            Assert.False(atm.atmCard.activeSelf);
            Engine.Run(1.1f);
            Assert.True(player.gameObject.activeSelf);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OnlyFourKeysMakeThePinAndClicksDoNotCount()
        {
            StartAtTheMachine();
            // A right click must not count as a key, but letters do, so three letters give three
            // stars and the select screen is refused.
            Engine.Tap(KeyCode.Mouse1);
            foreach (KeyCode key in new[] { KeyCode.A, KeyCode.B, KeyCode.C }) Engine.Tap(key);
            atm.GoToSelectScreenState();
            Assert.Equal("***", Text("pinField"));
            Assert.True(Screen("pinScreen").activeSelf);
            Engine.Tap(KeyCode.D);
            // A fifth key is ignored and the field stays at four stars.
            Engine.Tap(KeyCode.E);
            Assert.Equal("****", Text("pinField"));
            atm.GoToSelectScreenState();
            Assert.True(Screen("selectScreen").activeSelf);
        }

        [Fact]
        public void AnAmountOverTheLimitOrNoAmountWarnsAndStartsAgainAtZero()
        {
            StartAtTheMachine();
            EnterPin();
            atm.GoToTypeOfAccountState();
            atm.GoToWithdrawalState();
            // Worked limit: 800 fits, but adding 300 to make 1100 is refused with a warning and
            // the field keeps 800. With 1000 allowed in the first test, the limit lies from 1000
            // up to under 1100; after about 4 s the field resets to the text $0.0.
            atm.AddWithdrawalAmount(800f);
            atm.AddWithdrawalAmount(300f);
            Assert.True(Screen("maxLimitWarningScreen").activeSelf);
            Assert.Equal(800f.ToString("C2"), Text("withdrawalAmountField"));
            Engine.Run(4.1f);
            Assert.Equal("$0.0", Text("withdrawalAmountField"));
            // Waiting with no amount shows the zero-entry warning, and after about 4 s the
            // withdrawal screen returns.
            atm.GoToWaitState();
            Assert.True(Screen("zeroEntryWarningScreen").activeSelf);
            Engine.Run(4.1f);
            Assert.True(Screen("withdrawalScreen").activeSelf);
        }

        [Fact]
        public void SpaceLeavesTheMachineAndWalkingOffWithTheCardInShowsTheSubtitleOnce()
        {
            CardProximityDialogue reminder = null;
            Engine.Build(() =>
            {
                // The reminder sits on the player and watches the card left in the machine.
                reminder = player.gameObject.AddComponent<CardProximityDialogue>();
                Set(reminder, "atmCard", atm.atmCard);
            });
            StartAtTheMachine();
            // Space leaves without the card: the player is back after 1.1 s, the card is still
            // shown and the machine is free.
            Engine.Tap(KeyCode.Space);
            Engine.Run(1.1f);
            Assert.True(player.gameObject.activeSelf);
            Assert.True(atm.atmCard.activeSelf);
            Assert.False(atm.inUse);

            // At 1.5 m from the card no subtitle shows; at 2.5 m the LeftATMCard subtitle shows
            // and the reminder disables itself, so it cannot show again.
            player.transform.position = atm.atmCard.transform.position + new Vector3(0f, 0f, 1.5f);
            Engine.Step();
            Assert.NotEqual("LeftATMCard", PizzeriaKit.Subtitle);
            player.transform.position += new Vector3(0f, 0f, 1f);
            Engine.Step();
            Assert.Equal("LeftATMCard", PizzeriaKit.Subtitle);
            Assert.False(reminder.enabled);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
