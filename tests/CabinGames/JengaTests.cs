/*
 * Tests the Jenga table. BuildTable makes 54 pieces and the drag mini-game with one level, cursor,
 * scratch card and start area, wires the JengaController to them by reflection, seats the player
 * and switches the game on. Pull clicks a piece placed in front of the sitting camera. turnsEnded
 * records each bool OnPlayersTurnEnded reports: true for a block taken out by closing the drag
 * loop, false when the tower falls. The second test runs Mike's turn through the controller's own
 * calls before the player's pull.
 */
using System.Collections.Generic;
using System.Linq;
using EPOOutline;
using Player;
using ScratchCardAsset;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.CabinGames
{
    public class JengaTests : GameTest
    {
        CabinRig rig;
        JengaController jenga;
        List<JengaPiece> pieces;
        JengaDragMiniGameController dragGame;
        JengaDragMiniGameLevel level;
        JengaDragMiniGameCursor cursor;
        JengaDragMiniGameStartArea startArea;
        ScratchCardManager scratch;
        /// <summary>
        /// Filled by the handler BuildTable attaches to OnPlayersTurnEnded.
        /// </summary>
        readonly List<bool> turnsEnded = new List<bool>();

        /// <summary>
        /// The dining table: an 18-storey tower (the pieces lie to the side, their grid is what counts),
        /// the drag mini-game's level with its walls and four collectibles, and the player seated.
        /// </summary>
        void BuildTable()
        {
            rig = CabinRig.Build(r =>
            {
                pieces = Enumerable.Range(0, 54).Select(i =>
                {
                    var piece = new GameObject("Piece" + i, typeof(Outlinable), typeof(Rigidbody), typeof(BoxCollider)).AddComponent<JengaPiece>();
                    piece.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Engine.CreateAsset<Material>("Wood");
                    // Piece i lies in row i/3, 0.1 up per row, and column i%3, 0.3 apart along z.
                    // Piece 28 is row 9, middle; pieces 12 and 13 are row 4, left and middle.
                    piece.transform.position = new Vector3(10f, i / 3 * 0.1f, i % 3 * 0.3f);
                    return piece;
                }).ToList();

                dragGame = CabinRig.Sounding(SceneKit.Make<JengaDragMiniGameController>("DragMiniGame"));
                Set(dragGame, "statusText", new GameObject("Status").AddComponent<TextMeshProUGUI>());
                level = SceneKit.Make<JengaDragMiniGameLevel>("Level", dragGame.transform);
                level.shakeScript = level.gameObject.AddComponent<CameraShake>();
                level.levelColliders = new[] { new GameObject("Wall", typeof(Collider2D)).GetComponent<Collider2D>() };
                level.collectibles = Enumerable.Range(0, 4).Select(i => new GameObject("Dot" + i, typeof(Collider2D))).ToList();
                // The four dots and the wall become children of the level.
                foreach (var part in level.collectibles.Append(level.levelColliders[0].gameObject)) part.transform.SetParent(level.transform);
                Set(dragGame, "levels", new[] { level });
                cursor = CabinRig.Sounding(SceneKit.Make<JengaDragMiniGameCursor>("Cursor", dragGame.transform));
                cursor.gameObject.SetActive(false);
                Set(dragGame, "cursor", cursor);
                scratch = SceneKit.Make<ScratchCardManager>("ScratchCard", dragGame.transform);
                Set(dragGame, "scratchCard", scratch);
                startArea = SceneKit.Make<JengaDragMiniGameStartArea>("StartArea", dragGame.transform);
                Set(startArea, "cursor", cursor);
                dragGame.transform.position = new Vector3(0f, 1.2f, 2f);

                SceneKit.Make<CabinSceneChecklist>();
                jenga = CabinRig.Sounding(SceneKit.Make<JengaController>("Jenga"));
                // Kept inactive so the game starts only after the player has sat down.
                jenga.gameObject.SetActive(false);
                Set(jenga, "pieces", pieces);
                Set(jenga, "miniGameController", dragGame);
                Set(jenga, "uiManager", r.Ui);
                Set(jenga, "playerController", r.Player);
                Set(jenga, "sittingCamTransform", r.Player.sittingCam.transform);
                Set(jenga, "sittingCamParentTransform", r.Player.sittingCam.playerBody);
                // Holding A must move the sitting camera's body to this point.
                Get<Transform>(jenga, "leftLeanTarget").position = new Vector3(-0.3f, 0f, 0f);
            });
            rig.Player.MoveToDiningTable(new GameObject("DiningChair").transform);
            // 2.1 s let the player sit; then the game is switched on and given 1.6 s before the
            // tests begin.
            Engine.Run(2.1f);
            // The scene switches the game on when Mike is ready.
            jenga.OnPlayersTurnEnded += turnsEnded.Add;
            jenga.gameObject.SetActive(true);
            Engine.Run(1.6f);
        }

        /// <summary>Puts the piece before the seated player's eyes and clicks it (the game's own ray from the sitting camera).</summary>
        void Pull(JengaPiece piece)
        {
            // One unit ahead of the sitting camera, where the game's click ray hits the piece.
            piece.transform.position = rig.Player.sittingCam.transform.position + Vector3.forward;
            CabinRig.Press(KeyCode.Mouse0);
        }

        [Fact]
        public void APulledBlockSlidesOutAndTheDragLoopAroundTheDotsTakesItOutOfTheTower()
        {
            BuildTable();
            Assert.Equal("JengaSelect", rig.Controls);
            // Layer 0 during the player's turn; on Mike's turn the second test finds layer 2.
            Assert.Equal(0, pieces[28].gameObject.layer);
            Assert.True(Cursor.visible);
            // Holding A leans to leftLeanTarget, and releasing A returns the body to
            // nonLeanTarget.
            Engine.Press(KeyCode.A);
            Engine.Run(0.2f);
            Assert.Equal(new Vector3(-0.3f, 0f, 0f), rig.Player.sittingCam.playerBody.position);
            Engine.Release(KeyCode.A);
            Engine.Run(0.2f);
            Assert.Equal(Get<Transform>(jenga, "nonLeanTarget").position, rig.Player.sittingCam.playerBody.position);

            // Hovering over a piece turns its outline on.
            Engine.Mouse(pieces[28].gameObject, "Enter");
            Assert.True(pieces[28].GetComponent<Outlinable>().enabled);
            Vector3 inTower = rig.Player.sittingCam.transform.position + Vector3.forward;
            Pull(pieces[28]);
            Engine.Run(0.8f);
            // 0.8 s after the click the block has slid 0.1 towards the player along −z. The drag
            // game opens and the camera zooms to 35 degrees.
            Assert.Equal(inTower + Vector3.back * 0.1f, pieces[28].transform.position);
            Assert.True(dragGame.isActiveAndEnabled);
            Assert.Equal("JengaDrag", rig.Controls);
            Assert.Equal(35f, rig.Player.sittingCam.GetComponent<Camera>().fieldOfView, 0);

            // The drag: press on the start area, keep the button down and draw over the card.
            Engine.Press(KeyCode.Mouse0);
            // A Down on the start area while the button is held starts the drag and the "Make a
            // Loop" status.
            Engine.Mouse(startArea.gameObject, "Down");
            Engine.Step();
            Assert.True(cursor.IsDragging);
            Assert.Equal("Make a Loop", Get<TMP_Text>(dragGame, "statusText").text);
            // Moving 40 px right of the screen centre scratches the card and takes the cursor to
            // positive x.
            Engine.MoveMouse(new Vector3(Screen.width / 2f + 40f, Screen.height / 2f));
            Engine.Run(0.1f);
            Assert.True(scratch.Card.GetProgress() > 0f);
            Assert.True(cursor.transform.position.x > 0f);
            // After dots 0–2 and then dot 3, dot 0 stays active and enlarged to 1.5 as the loop's
            // start, and no turn has ended yet.
            foreach (GameObject dot in level.collectibles.Take(3))
                cursor.SendMessage("OnTriggerEnter2D", dot.GetComponent<Collider2D>());
            Assert.True(level.collectibles[0].activeSelf);
            Assert.Equal(Vector3.one * 1.5f, level.collectibles[0].transform.localScale);
            cursor.SendMessage("OnTriggerEnter2D", level.collectibles[3].GetComponent<Collider2D>());
            Assert.Empty(turnsEnded);
            // Coming back to dot 0 closes the loop: the game is won, the block leaves the tower
            // and the turn ends with true.
            cursor.SendMessage("OnTriggerEnter2D", level.collectibles[0].GetComponent<Collider2D>());
            Assert.Equal("Game Won", Get<TMP_Text>(dragGame, "statusText").text);
            Assert.True(level.completeFill.activeSelf);
            Assert.False(pieces[28].gameObject.activeSelf);
            Assert.Equal(new[] { true }, turnsEnded);
            Assert.Equal("", rig.Controls);
            Engine.Release(KeyCode.Mouse0);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void AfterMikesTurnTookASideBlockPullingTheMiddleOfThatRowDropsTheTower()
        {
            BuildTable();
            var mikesTurns = new List<bool>();
            jenga.OnMikesTurnEnded += mikesTurns.Add;
            // The turn's coordinator hands the tower to Mike; his clip's event takes his block out.
            jenga.StartMikesTurn();
            // On Mike's turn the player only gets the lean controls.
            Assert.Equal("JengaLean", rig.Controls);
            Assert.Equal(2, pieces[0].gameObject.layer);
            // Seed 1 fixes Mike's random pick.
            Random.InitState(1);
            jenga.MikeSelectRandomPiece();
            Assert.True(pieces[12].GetComponent<Outlinable>().enabled); // row 4, left
            jenga.HandleTakeOutPiece();
            Assert.False(pieces[12].gameObject.activeSelf);
            Assert.Equal(new[] { true }, mikesTurns);

            // Back to the player, with 1.6 s for the game to hand over control.
            jenga.StartPlayersTurn();
            Engine.Run(1.6f);
            Assert.Equal("JengaSelect", rig.Controls);
            // Piece 13 is the middle of row 4, whose left block Mike removed. Pulling it ends the
            // turn with false, sets every body non-kinematic, plays the fall sound and enables the
            // table collider.
            Pull(pieces[13]);
            Assert.Equal(new[] { false }, turnsEnded);
            Assert.All(pieces, p => Assert.False(p.GetComponent<Rigidbody>().isKinematic));
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(jenga, "jengaFallSFX"));
            Assert.True(Get<BoxCollider>(jenga, "diningTableCollider").enabled);
            Assert.Equal("", rig.Controls);
            Assert.Empty(Engine.Exceptions);
        }

    }
}
