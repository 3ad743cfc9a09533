/*
 * Drives Mike through the board-game sequence in a built kitchen scene and checks the dialogue
 * variables, sounds, positions and movement each step produces. BuildBasement adds a spirit board
 * to the kitchen build, hooks its yes and round-end events to counters the tests read, and fetches
 * the manager's Jenga controller. Both tests then call PickingBoardGames to reach the talk that
 * opens the sequence. The first test follows the board from the basement talk, through the
 * planchette's drift to yes and the round's end, to Mike's run to the door. The second raises the
 * Jenga controller's private turn events by reflection and checks Mike's answers.
 */
using System.Collections.Generic;
using Player;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinGames
{
    /// <summary>Mike at the games: the spirit board in the basement, and his answers at the Jenga table.</summary>
    public class BoardGameTests : KitchenTest
    {
        /// <summary>
        /// Created afresh by each BuildBasement, so it is only usable after that call.
        /// </summary>
        OuijaController board;
        /// <summary>
        /// The board's yes point, placed at (-0.3, 0, 0.2); once the yes event fires, the board's
        /// parent must sit exactly here.
        /// </summary>
        Transform yes;
        /// <summary>
        /// Receives every value OnRoundEnd passes, in order; the first test expects exactly one
        /// value, 0.
        /// </summary>
        readonly List<int> roundsEnded = new List<int>();
        /// <summary>
        /// Counts OnReachingYesPoint raises; the drift test waits until this reaches 1.
        /// </summary>
        int yesReached;

        /// <summary>
        /// Moves the transform held in one of Mike's named fields to a fixed world position and
        /// returns it, so the test knows where he will walk.
        /// </summary>
        Transform Point(string field, Vector3 position)
        {
            Transform point = Get<Transform>(mike, field);
            point.position = position;
            return point;
        }

        /// <summary>
        /// Runs as the kitchen build's scene callback, so the board and its handlers exist before
        /// the tests drive it.
        /// </summary>
        void BuildBasement() => BuildKitchen(r =>
        {
            // Needed for the shared sound references the first test checks (the ambient piano and
            // the low drone); Sounding gives their sources clips.
            CabinRig.Sounding(SceneKit.Make<GenericAudioReferences>("Audio"));
            board = CabinRig.Sounding(SceneKit.Make<OuijaController>("SpiritBoard"));
            Transform boardParent = Get<Transform>(board, "parentTransform");
            // The planchette becomes a child of the board's parent, so its localPosition measures
            // the mouse pull relative to the moving board.
            Get<Transform>(board, "planchetteTransform").SetParent(boardParent);
            var letter = new GameObject("LetterM").transform;
            letter.position = new Vector3(0f, 0f, 0.3f);
            // A single target at z 0.3 makes the drift predictable: after a second of play the
            // parent is expected at z 0.3.
            Set(board, "randomPointsOnBoardToMoveTowards", new[] { letter });
            yes = Get<Transform>(board, "yesTransformPoint");
            yes.position = new Vector3(-0.3f, 0f, 0.2f);
            board.OnReachingYesPoint += () => yesReached++;
            board.OnRoundEnd += roundsEnded.Add;
            // Kept so EndTurn can raise this controller's private events.
            jenga = Get<JengaController>(r.Manager, "jengaController");
        });

        JengaController jenga;

        /// <summary>Ends a Jenga turn as the tower's check does: the controller raises its event.</summary>
        void EndTurn(string turnEvent, params object[] args)
            => ((System.Delegate)typeof(JengaController).GetField(turnEvent, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(jenga)).DynamicInvoke(args);

        /// <summary>After the oven, Mike waits outside the kitchen and sends the player for a board game.</summary>
        void PickingBoardGames()
        {
            // Mike waits two units ahead of the origin, and his talk must open within four
            // seconds.
            Point("waitOutsideKitchenPoint", new Vector3(0f, 0f, 2f));
            mike.TurnToKitchenWaitPointThenGoToKitchenWaitPoint();
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 4f));
            // Index 1 is the board-game talk, and the manager's sequence must switch to
            // PickingBoardGame along with it.
            Assert.Equal(1, DialogueLua.GetVariable("BoardGameConvoIndex").asInt);
            Assert.Equal(SequenceType.PickingBoardGame, rig.Manager.CurrentSequence);
            // Closes the talk through Mike's own end handler instead of the manager's ConvoOver.
            rig.EndTalk(mike.EndConvo);
        }

        [Fact]
        public void MikeLeadsToTheBasementTheBoardDriftsToYesAndAfterTheRoundHeRunsOff()
        {
            BuildBasement();
            PickingBoardGames();
            // Picking the board game stores 1 under the board-game preference key.
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.BOARD_GAME));
            // The talk point is 4 units ahead and the door 6 to the side; arrival at each is
            // accepted within 0.1.
            Transform talkPoint = Point("basementConvoPoint", new Vector3(0f, 0f, 4f));
            Point("basementDoorPoint", new Vector3(6f, 0f, 0f));
            mike.EndConvoGoToBasementConvoPoint(); // the end of his "follow me" talk
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 6f));
            Assert.Equal("Board Game Seq", PackageHost.Conversation);
            // Index 45 is the board talk, which must be open once Mike stands at the talk point.
            Assert.Equal(45, DialogueLua.GetVariable("BoardGameConvoIndex").asInt);
            Assert.True(Vector3.Distance(talkPoint.position, mike.transform.position) <= 0.1f);
            // The piano is only checked after two seconds of that talk.
            Engine.Run(2f);
            Assert.True(GenericAudioReferences.instance.ouijaAmbientPiano.isPlaying);
            rig.EndTalk(mike.EndConvo);

            // The board talk starts the play (a dialogue call); the player's mouse pulls the planchette a little.
            board.StartPlaying();
            Assert.True(GenericAudioReferences.instance.lowAndDeep.isPlaying);
            // A positive Mouse X for one frame must pull the planchette to negative local x,
            // staying within 0.5 of the board's parent.
            Engine.SetAxis("Mouse X", 5f);
            Engine.Step();
            Transform planchette = Get<Transform>(board, "planchetteTransform");
            Assert.True(planchette.localPosition.x < 0f && planchette.localPosition.magnitude <= 0.5f);
            Engine.Run(1f);
            Assert.Equal(0.3f, Get<Transform>(board, "parentTransform").position.z, 3);
            // No yes during the first second; the drift must then reach yes within twelve seconds.
            Assert.Equal(0, yesReached);
            Assert.True(Engine.RunUntil(() => yesReached == 1, 12f));
            Assert.Equal(yes.position, Get<Transform>(board, "parentTransform").position);

            // After yes, continuing must end the round within 16 seconds, report 0, stop the drag
            // sound and keep the board still for another second.
            board.ContinuePlaying();
            Assert.True(Engine.RunUntil(() => roundsEnded.Count == 1, 16f));
            Assert.Equal(new[] { 0 }, roundsEnded);
            AudioSource drag = Get<AudioSource>(board, "dragSFXAudioSource");
            Assert.False(drag.isPlaying);
            Vector3 stopped = Get<Transform>(board, "parentTransform").position;
            Engine.Run(1f);
            Assert.Equal(stopped, Get<Transform>(board, "parentTransform").position);

            // The thud: Mike looks at it, then cries out and runs to the basement door.
            mike.LookAtThudSound();
            // Within 0.3 s of looking at the thud, the basement-sound rig is at full weight.
            Engine.Run(0.3f);
            Assert.Equal(1f, Get<UnityEngine.Animations.Rigging.Rig>(mike, "basementSoundRig").weight);
            // The board talk is closed before the cry opens index 57.
            PackageHost.EndConversation();
            mike.StartConvoHolyCrapAndRunAway();
            Assert.Equal(57, DialogueLua.GetVariable("BoardGameConvoIndex").asInt);
            // Mike runs to the door at speed 2 and is back at 1 on arrival; the subtitle goes from
            // Ghosts to Uneasy over the next five seconds.
            Assert.Equal(2f, mike.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
            Engine.Run(4.1f);
            Assert.Equal("Ghosts", rig.Subtitle.text);
            Assert.True(Vector3.Distance(new Vector3(6f, 0f, 0f), mike.transform.position) <= 0.1f);
            Assert.Equal(1f, mike.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
            Engine.Run(5f);
            Assert.Equal("Uneasy", rig.Subtitle.text);
            // Any exception caught during the run fails the test.
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MikeAnswersTheJengaTurnsPraisingAStableOneTeasingAFallenTowerAndPullingHisBlock()
        {
            BuildBasement();
            PickingBoardGames();
            // A turn that leaves the tower standing (true) must give one of the lines indexed 31
            // to 38.
            EndTurn("OnPlayersTurnEnded", true);
            Assert.InRange(DialogueLua.GetVariable("BoardGameConvoIndex").asInt, 31, 38);
            rig.EndTalk(mike.EndConvo);
            // Reset to 0 so the next range check can only pass through a new talk.
            DialogueLua.SetVariable("BoardGameConvoIndex", 0);
            // A fallen tower (false) opens its talk late: none at 1.4 s, open by 1.6 s, with an
            // index from 39 to 43.
            EndTurn("OnPlayersTurnEnded", false);
            Engine.Run(1.4f);
            Assert.Null(PackageHost.Conversation);
            Engine.Run(0.2f);
            Assert.Equal("Board Game Seq", PackageHost.Conversation);
            Assert.InRange(DialogueLua.GetVariable("BoardGameConvoIndex").asInt, 39, 43);
            // The start of Mike's turn must put his state into RemoveJengaBlock.
            EndTurn("OnMikesTurnStarted");
            Assert.Equal("RemoveJengaBlock", Get<object>(mike, "currentState").ToString());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
