/*
 * Walks the office computer from sitting down to leaving the desk in one long scenario. The
 * desktop turns on and ambience is muted. Scripted typing spells the rental site only after the
 * coffee, call and restroom tasks are done, and the booking pages, picture browser, error popup
 * and sheets window are then exercised. Escape returns the player to the desk. The build wires
 * each search field's value-change event by hand to the computer's per-character display method,
 * and TypeEach feeds single characters one frame apart to drive them.
 */
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Office
{
    public class ComputerTests : GameTest
    {
        /// <summary>
        /// Each character gets its own frame, so the field's change listener runs once per
        /// keystroke; typing 8 characters spells the 8 letters of Woodbury.
        /// </summary>
        static void TypeEach(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Type("a");
                Engine.Step();
            }
        }

        [Fact]
        public void DesktopSpellsTheRentalSiteAndTownBooksACabinShowsTheErrorPopupAndExitsBackToTheDesk()
        {
            ComputerFatalError error = null;
            CabinContainer pictures = null;
            var office = OfficeRig.Build(o =>
            {
                o.Computer.searchBarText = OfficeRig.Text("");
                o.Computer.searchBarTextCabin = OfficeRig.Text("");
                o.Computer.linkText = OfficeRig.Text("");
                // The scene wires each search field's value change to its scripted typing.
                o.Computer.inputField.onValueChanged.AddListener(_ => o.Computer.DisplayNextCharacter());
                o.Computer.inputFieldCabin.onValueChanged.AddListener(_ => o.Computer.DisplayNextCharacterCabin());
                error = SceneKit.Make<ComputerFatalError>("ErrorPopup", o.Computer.parentObject.transform);
                Get<GameObject>(error, "errorWindow").transform.SetParent(error.transform);
                pictures = SceneKit.Make<CabinContainer>("CabinPictures");
                pictures.sprites = new[] { Engine.CreateAsset<Sprite>("cabin0"), Engine.CreateAsset<Sprite>("cabin1") };
            });
            office.Start();
            Engine.Run(1f);
            office.Click(office.Monitor.gameObject);
            Assert.True(Engine.RunUntil(() => office.Computer.isDesktopOn, 3f));
            ComputerManager pc = office.Computer;
            Engine.Run(2f);
            // At the desktop the AmbienceVolume parameter reads -80, and it is back at 0 after
            // leaving.
            office.Mixer.GetFloat("AmbienceVolume", out float ambience);
            Assert.Equal(-80f, ambience, 1);
            Engine.Tap(KeyCode.A);
            Assert.Contains(Engine.Played, p => p.source == pc.keyboardAS);

            // Before the coffee, the call and the restroom, the keys spell nothing, and a "k" typed
            // in the search does not print.
            pc.inputField.ActivateInputField();
            Engine.Tap(KeyCode.K);
            Engine.Run(0.2f);
            // Player control is still enabled after K is typed into the focused field.
            Assert.True(office.Player.enabled);
            TypeEach(15);
            Assert.Equal("", pc.searchBarText.text);
            Assert.True(Logged("coffee or restroom use or mike's call not done"));
            // Once they are done, a field typed past the site's name spells all of it.
            pc.coffeeDone = pc.callDone = office.Table.usedRestroom = true;
            // Rentacabin.com has 14 characters, so the 15 earlier keystrokes already passed its
            // length. One more keystroke after the tasks are done spells the whole name and locks
            // the field.
            TypeEach(1);
            Assert.Equal("Rentacabin.com", pc.searchBarText.text);
            Assert.False(pc.inputField.interactable);
            // Enter shows the loading icon and the link, and three seconds later the site page has
            // replaced the icon.
            Engine.Tap(KeyCode.KeypadEnter);
            Assert.True(pc.loadingIcon.activeSelf);
            Assert.Equal("www.rentacabin.com", pc.linkText.text);
            Engine.Run(3f);
            Assert.True(pc.AirbnbPage.activeSelf);
            Assert.False(pc.loadingIcon.activeSelf);

            pc.inputFieldCabin.ActivateInputField();
            TypeEach(8);
            Assert.Equal("Woodbury", pc.searchBarTextCabin.text);
            pc.searchCabinButton();
            Engine.Run(3f);
            Assert.True(pc.cabinListPage.activeSelf);
            // With two pictures, a single NextImage reaches the last one and hides the right
            // arrow.
            pictures.NextImage();
            Assert.Equal("cabin1", pictures.cabin.sprite.name);
            Assert.False(pictures.rightButton.activeSelf);
            pc.BookCabinButton();
            Engine.Run(3f);
            Assert.True(pc.mainCabinPage.activeSelf);
            // Booking opens the cabin page, which has its own link.
            Assert.Equal("www.rentacabin.com/cabins/828304", pc.linkText.text);
            pc.ConfirmationPopup();
            Assert.True(pc.confirmationPopup.activeSelf);
            pc.ShowOverBudgetSub();
            Assert.Equal("OverBudget", office.Subtitle.text);

            // The error window opens at once, and its subtitle follows within 0.3 seconds.
            error.ToggleMessage();
            Assert.True(Get<GameObject>(error, "errorWindow").activeSelf);
            Engine.Run(0.3f);
            Assert.Equal("pcErrorSub", office.Subtitle.text);
            // Toggling the sheets window closes it and gives its tab the inactive sprite.
            pc.ToggleSheetsWindow();
            Engine.Run(0.4f);
            Assert.False(pc.sheetWindow.activeSelf);
            Assert.Same(pc.UnactiveTabSprite, pc.sheetsTabImage.sprite);

            // Escape leaves the desktop at once. The player stops using the computer within four
            // seconds, the screen goes back to its own material with a texture, the table camera
            // is main again and the player is sitting.
            Engine.Tap(KeyCode.Escape);
            Assert.False(pc.isDesktopOn);
            Assert.True(Engine.RunUntil(() => !office.Table.usingComputer, 4f));
            Assert.False(pc.parentObject.activeSelf);
            Assert.Same(pc.screenMaterial, pc.screenMesh.sharedMaterial);
            Engine.Run(2f);
            office.Mixer.GetFloat("AmbienceVolume", out ambience);
            Assert.Equal(0f, ambience, 1);
            Assert.NotNull(pc.screenMaterial.mainTexture);
            Assert.Same(office.TableCamera, Camera.main);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.Sitting, office.Game.currentPlayerState);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
