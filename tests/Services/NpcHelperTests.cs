/*
 * Drives two NPC behaviours through the test engine. The first is IdleMovement: it blends a head
 * rig toward the player, sways the bones by hand while the animator is off, and blends back on
 * reset. The second is FootstepSystem, which picks step clips from the ground whose physic
 * material the walker last touched. Each test builds its objects inside Engine.Build and steps
 * once so they start. It then advances time in slices, with checks between them.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using Xunit;

namespace Tests.Services
{
    public class NpcHelperTests : GameTest
    {
        [Fact]
        public void LookingAtThePlayerBlendsTheHeadRigInThenSwaysTheIdlePoseUntilReset()
        {
            // Declared outside the build callback so the assertions below reach the same instance
            // that the callback wires.
            var idle = new IdleMovement();
            Engine.Build(() =>
            {
                // An NPC (coworker, diner customer): the body's animator, its head-look rig and bones.
                var npc = SceneKit.Make<Animator>("Coworker");
                idle.characterAnimator = npc;
                idle.headRigForIdleMovement = SceneKit.Make<Rig>("HeadRig", npc.transform);
                idle.Head = new GameObject("Head").transform;
                idle.LeftArm = new GameObject("LeftArm").transform;
                idle.RightArm = new GameObject("RightArm").transform;
                // The head starts at 10 degrees of yaw. The test expects refAngleHead.y to capture
                // this value, and the swaying head to stay within 5 degrees of it (4.99 to 15.01).
                idle.Head.localEulerAngles = new Vector3(0f, 10f, 0f);
                // IdleMovement is given a component on the NPC's own object to run its coroutines
                // on.
                idle.coroutineHandler = npc.gameObject.AddComponent<CoroutineRunner>();
            });
            Rig rig = idle.headRigForIdleMovement;
            // Starting at zero makes the blend timing checkable: about 0.5 at 0.25 s and exactly 1
            // by 0.55 s, so a blend of roughly half a second is expected.
            rig.weight = 0f;
            Engine.Step();

            idle.LookAtPlayer(); // on talking to him
            Engine.Run(0.25f);
            Assert.InRange(rig.weight, 0.4f, 0.6f);
            Engine.Run(0.3f);
            Assert.Equal(1f, rig.weight);
            // Once fully blended, the animator is expected to be off, manual head movement on, and
            // the reference angle taken from the head's 10 degree yaw.
            Assert.False(idle.characterAnimator.enabled);
            Assert.True(idle.applyHeadMovement);
            Assert.Equal(10f, idle.refAngleHead.y, 3);

            // Collects distinct left-arm rotations over 60 frames; more than 10 distinct values
            // shows that the arm keeps moving rather than holding one pose.
            var poses = new System.Collections.Generic.HashSet<Quaternion>();
            for (int i = 0; i < 60; i++)
            {
                idle.ApplyIdleMovement(); // the NPC's Update while the animator is off
                poses.Add(idle.LeftArm.localRotation);
                Vector3 head = idle.Head.localEulerAngles;
                Assert.InRange(head.y, 4.99f, 15.01f);
                Engine.Step();
            }
            Assert.True(poses.Count > 10);

            // The reset is expected to act at once on the animator and the flag, while the rig
            // weight only reaches 0 after another blend of about half a second.
            idle.LookReset();
            Assert.True(idle.characterAnimator.enabled);
            Assert.False(idle.applyHeadMovement);
            Engine.Run(0.55f);
            Assert.Equal(0f, rig.weight);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AWalkingNpcStepsWithTheSoundsOfTheGroundItReached()
        {
            FootstepSystem steps = null;
            NavMeshAgent agent = null;
            var wood = new PhysicMaterial { name = "Wood" };
            var gravel = new PhysicMaterial { name = "Gravel" };
            // Three clips per surface, so the check below can require that consecutive steps never
            // repeat a clip.
            AudioClip[] woodSteps = Enumerable.Range(0, 3).Select(i => Engine.CreateAsset<AudioClip>("Wood" + i, 0.3f)).ToArray();
            AudioClip[] gravelSteps = Enumerable.Range(0, 3).Select(i => Engine.CreateAsset<AudioClip>("Gravel" + i, 0.3f)).ToArray();
            Engine.Build(() =>
            {
                agent = new GameObject("Mike").AddComponent<NavMeshAgent>();
                steps = new GameObject("Footsteps", typeof(AudioSource)).AddComponent<FootstepSystem>();
                steps.transform.SetParent(agent.transform, false);
                Set(steps, "navAgent", agent);
                // These are base values; the step rate asserted below also depends on the agent's
                // speed.
                Set(steps, "stepInterval", 0.5f);
                Set(steps, "volume", 0.6f);
                steps.GroundTypes.Add(new FirstPersonController.GroundType { name = "CabinFloor", phyMat = wood, footstepSounds = woodSteps });
                steps.GroundTypes.Add(new FirstPersonController.GroundType { name = "Gravel", phyMat = gravel, footstepSounds = gravelSteps });
            });
            var path = new GameObject("Path", typeof(BoxCollider)).GetComponent<BoxCollider>();
            path.sharedMaterial = gravel;
            Engine.Step();
            // Touching a collider whose shared material is gravel should switch currentGround to
            // the name of the GroundType whose phyMat matches.
            Engine.Trigger(steps.gameObject, path);
            Assert.Equal("Gravel", steps.currentGround);

            agent.speed = 2f;
            agent.SetDestination(new Vector3(0f, 0f, 100f));
            Engine.Run(2f);
            // Only clips played through the footstep object's own AudioSource are counted, so
            // other sounds can't skew the tally.
            var played = Engine.Played.Where(p => p.source == steps.GetComponent<AudioSource>()).Select(p => p.clip).ToList();
            // 2 m/s for 2 s: a step every 1/3 s, never the same clip twice in a row.
            Assert.InRange(played.Count, 5, 7);
            Assert.All(played, c => Assert.Contains(c, gravelSteps));
            // Zip pairs each played clip with the next one; any equal neighbours fail the test.
            Assert.All(played.Zip(played.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));

            // The cabin floor is selected by name, with no trigger. At 0.3 m/s the test expects no
            // step at all in a full second.
            steps.SetInsideCabinGroundType();
            agent.speed = 0.3f; // too slow to be heard
            Engine.Played.Clear();
            Engine.Run(1f);
            Assert.Equal("CabinFloor", steps.currentGround);
            Assert.Empty(Engine.Played);
        }
    }
}
