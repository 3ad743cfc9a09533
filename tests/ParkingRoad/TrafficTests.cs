/*
 * Builds traffic pieces from scratch (straight lanes, car prefabs with a front stopping trigger,
 * controllers, triggers and spawners) and checks where pooled cars appear, how fast they move,
 * when they stop and when they disappear. It also checks a pedestrian spawner and a walking cop,
 * both on NavMesh agents. Every expected position follows from the lane coordinates, displacements
 * and speeds set here and the seconds the engine is run.
 */
using System.Linq;
using PathCreation;
using Player;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests.ParkingRoad
{
    public class TrafficTests : GameTest
    {
        /// <summary>Prefabs are kept under an inactive holder: they do not run, their clones do.</summary>
        readonly Transform prefabs = new GameObject("Prefabs").transform;

        public TrafficTests() => prefabs.gameObject.SetActive(false);

        /// <summary>
        /// Each lane runs from z 0 to z 1000 at a fixed x, so a car's z equals the distance from
        /// the lane start, and a spline displacement maps straight onto z.
        /// </summary>
        static PathCreator Lane(string name, float x)
        {
            var lane = SceneKit.Make<PathCreator>(name);
            PackageHost.SetPath(lane, new Vector3(x, 0f, 0f), new Vector3(x, 0f, 1000f));
            return lane;
        }

        /// <summary>A car prefab: the vehicle that follows the lane, with its stopping trigger in front.</summary>
        CarInALoop CarPrefab(params GameObject[] stoppers)
        {
            // Made under the inactive holder, so the prefab itself never runs.
            var car = SceneKit.Make<CarInALoop>("Car", prefabs);
            var front = SceneKit.Make<MultipleObjectsInFrontOfVehicle>("FrontTrigger", car.transform);
            Set(front, "movingCarScript", car);
            Set(front, "honkingClip", Engine.CreateAsset<AudioClip>("Honk", 1f));
            // Keeps the honk source quiet when it is created, so the honks counted in
            // Engine.Played come from the stopper alone.
            Get<AudioSource>(front, "honkAS").playOnAwake = false;
            // Objects whose entry into the front trigger makes the car stop; the list is empty
            // when none are passed.
            front.gameObjectsThatStop = stoppers.ToList();
            return car;
        }

        /// <summary>A controller whose cars all take one lane (no FPS controller to pick the other).</summary>
        static TrafficController OneLaneTraffic(string name, CarInALoop car)
        {
            var traffic = SceneKit.Make<TrafficController>(name);
            Set(traffic, "cars", new[] { car });
            Set(traffic, "defaultPath", Lane(name + "Lane", 0f));
            Set(traffic, "fpsControllerGO", null);
            return traffic;
        }

        /// <summary>
        /// Only active cars, so the inactive clones waiting in the pool are left out; this is how
        /// the tests tell sent cars from the pool.
        /// </summary>
        static CarInALoop[] Active() => Object.FindObjectsOfType<CarInALoop>();

        [Fact]
        public void TruckPassingARoadsideTriggerSendsAPooledCarAlongALaneUntilItsTimeIsUp()
        {
            RoadTripTrafficTrigger trigger = null;
            var truck = new GameObject("MikeTruck", typeof(BoxCollider));
            var player = new GameObject("FPSController");
            Engine.Build(() =>
            {
                var traffic = SceneKit.Make<RoadTripTrafficController>("Traffic");
                Set(traffic, "cars", new[] { CarPrefab() });
                Set(traffic, "defaultPath", Lane("Lane", 2f));
                Set(traffic, "oppositeLanePath", Lane("OppositeLane", -2f));
                Set(traffic, "fpsControllerGO", player);
                trigger = SceneKit.Make<RoadTripTrafficTrigger>("TrafficTrigger");
                Set(trigger, "roadTripTrafficController", traffic);
                Set(trigger, "playerTruck", truck);
                trigger.splineDisplacement = 100f;
                trigger.overrideSpeed = false; // the car runs at its own speed (1 m/s)
            });
            Engine.Step();
            // After one step the controller holds a pool of ten clones, none of them active until
            // a trigger sends one.
            Assert.Equal(10, Object.FindObjectsOfType<CarInALoop>(true).Count(c => c.name == "Car(Clone)"));
            Assert.Empty(Active());

            // A collider other than the truck's must send nothing.
            Engine.Trigger(trigger.gameObject, new GameObject("Deer", typeof(BoxCollider)).GetComponent<Collider>());
            Assert.Empty(Active());
            Engine.Trigger(trigger.gameObject, truck.GetComponent<Collider>());
            // The trigger switches itself off after its one use.
            Assert.False(trigger.gameObject.activeSelf);
            var car = Assert.Single(Active());
            // Either lane is accepted: x is 2 on the default lane and -2 on the opposite one.
            Assert.Equal(2f, Mathf.Abs(car.transform.position.x));
            // Worked timing: the car appears at z 100 (its displacement) and is at 101 after 1 s
            // at its own 1 m/s. It must still be active 9.8 s after spawning and gone by 10.2 s.
            Assert.Equal(100f, car.transform.position.z);
            Engine.Run(1f);
            Assert.Equal(101f, car.transform.position.z, 0.2f);
            Engine.Run(8.8f);
            Assert.True(car.gameObject.activeSelf);
            Engine.Run(0.4f);
            Assert.False(car.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StreetCarBrakesAndHonksWhileThePlayerIsInFrontAndNoCarIsSentMeanwhile()
        {
            // Tagged Player and given to the car prefab as its only stopper.
            var player = new GameObject("Player", typeof(CapsuleCollider)) { tag = "Player" };
            TrafficController traffic = null;
            TrafficTrigger zone = null;
            Engine.Build(() =>
            {
                traffic = OneLaneTraffic("StreetTraffic", CarPrefab(player));
                zone = SceneKit.Make<TrafficTrigger>("TrafficZone");
                Set(zone, "trafficController", traffic);
                // Two cars at 5 m/s, displaced 0 m and 40 m along the lane.
                Set(zone, "traffic", new[] { new TrafficCars { splineDisplacement = 0f, carSpeed = 5f }, new TrafficCars { splineDisplacement = 40f, carSpeed = 5f } });
            });
            Engine.Step();
            Engine.Trigger(zone.gameObject, player.GetComponent<Collider>());
            Assert.Equal(2, Active().Length);
            // Picks the car sent at displacement 0.
            var car = Active().First(c => c.transform.position.z < 1f);
            var front = car.GetComponentInChildren<MultipleObjectsInFrontOfVehicle>();
            var honk = Get<AudioSource>(front, "honkAS");
            Engine.Run(1f);

            // With the player in front, the controller stops allowing spawns and the car honks as
            // it brakes.
            Engine.Trigger(front.gameObject, player.GetComponent<Collider>());
            Assert.False(traffic.canSpawnVehicle);
            Assert.True(ParkingLot.Played(honk, "Honk"));
            Engine.Run(2.1f);
            float stoppedAt = car.transform.position.z;
            Assert.InRange(stoppedAt, 9f, 11f); // 5 m in the first second, about 5 more while braking
            // A send while canSpawnVehicle is false must add no car.
            traffic.SendACar();
            Assert.Equal(2, Active().Length);
            Engine.Run(2f);
            Assert.Equal(stoppedAt, car.transform.position.z);
            // Over 2 more seconds the stopped car holds its z, and two honks have been recorded.
            Assert.Equal(2, Engine.Played.Count(p => p.source == honk));

            Engine.Trigger(front.gameObject, player.GetComponent<Collider>(), "Exit");
            // Within 3.1 s of the exit the car is active again and spawning is back on; it then
            // covers 5 m per second and does not honk again.
            Engine.Run(3.1f);
            Assert.True(car.carIsActive && traffic.canSpawnVehicle);
            float z = car.transform.position.z;
            Engine.Run(1f);
            Assert.Equal(z + 5f, car.transform.position.z, 0.2f);
            Engine.Run(2f);
            Assert.Equal(2, Engine.Played.Count(p => p.source == honk));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CabinRoadSpawnerSendsACarEveryInterval()
        {
            CabinTimedTrafficSpawner spawner = null;
            Engine.Build(() =>
            {
                var traffic = OneLaneTraffic("CabinTraffic", CarPrefab());
                spawner = SceneKit.Make<CabinTimedTrafficSpawner>("TimedSpawner");
                Set(spawner, "cabinTrafficController", traffic);
                // Worked timing with a 4 s interval: no car at 3.9 s, one at 4.1 s placed near z
                // 50, and a second by 8.1 s.
                Set(spawner, "spawnInterval", 4f);
                spawner.splineDisplacement = 50f;
            });
            Engine.Run(3.9f);
            Assert.Empty(Active());
            Engine.Run(0.2f);
            Assert.Equal(50f, Assert.Single(Active()).transform.position.z, 1f);
            Engine.Run(4f);
            Assert.Equal(2, Active().Length);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PedestrianSpawnsOnAPathWalksItsWaypointsAndIsRemovedAtTheEnd()
        {
            NavmeshPedsSpawner spawner = null;
            Engine.Build(() =>
            {
                var path = SceneKit.Make<WaypointsPath>("Sidewalk");
                // Three waypoints: 4 m along z, then 4 m along x, 8 m of walking in all.
                for (int i = 0; i < 3; i++)
                    new GameObject("Waypoint" + i).transform.SetParent(path.transform, false);
                path.transform.GetChild(0).position = new Vector3(0f, 0f, 0f);
                path.transform.GetChild(1).position = new Vector3(0f, 0f, 4f);
                path.transform.GetChild(2).position = new Vector3(4f, 0f, 4f);
                var ped = new GameObject("Pedestrian", typeof(NavMeshAgent), typeof(Animator));
                // Under the inactive holder, so only the spawned copy walks.
                ped.transform.SetParent(prefabs, false);
                SceneKit.Fill(ped.AddComponent<NavmeshPathAgent>());
                spawner = SceneKit.Make<NavmeshPedsSpawner>("PedsSpawner");
                Set(spawner, "pedsPrefab", new[] { ped });
                Set(spawner, "possiblePath", new[] { path });
            });
            Assert.Equal(0, spawner.transform.childCount);
            // Child count is how the test counts live pedestrians, as each spawned one sits under
            // the spawner.
            Assert.True(Engine.RunUntil(() => spawner.transform.childCount == 1, 5f));
            Transform walker = spawner.transform.GetChild(0);
            Assert.Equal(Vector3.zero, walker.position);
            Engine.Run(1.5f);
            // After 1.5 s the walker is 2.8 to 3.1 m along the first leg, about 2 m/s. Its
            // remaining 5 m take about 2.5 s, inside the 3 s allowed for it to be destroyed.
            Assert.InRange(walker.position.z, 2.8f, 3.1f);
            // Unity's equality makes a destroyed object compare equal to null.
            Assert.True(Engine.RunUntil(() => walker == null, 3f));
            Assert.Equal(0, spawner.transform.childCount);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CopWaitsThenWalksToHisPointAndStandsThereOnThePhone()
        {
            WalkingCopController cop = null;
            Engine.Build(() =>
            {
                cop = SceneKit.Make<WalkingCopController>("Cop");
                // The point to walk to sits at z 7, turned to a yaw of 90 degrees.
                Get<Transform>(cop, "walkToPoint").SetPositionAndRotation(new Vector3(0f, 0f, 7f), Quaternion.Euler(0f, 90f, 0f));
                Set(cop, "navmeshAgent", cop.gameObject.AddComponent<NavMeshAgent>());
                Set(cop, "walkingAnimString", "Walking");
                Set(cop, "idlePhoneAnimString", "IdlePhone");
            });
            var animator = Get<Animator>(cop, "animator");
            // The cop holds still for about 9 s: at the origin at 8.9 s, walking by 9.1 s.
            Engine.Run(8.9f);
            Assert.Equal(Vector3.zero, cop.transform.position);
            Engine.Run(0.2f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Walking"));
            // On arrival the animation switches to IdlePhone within 2.5 s; the cop must be within
            // 0.2 m of the point, turned to its yaw, with the NavMesh agent disabled.
            Assert.True(Engine.RunUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("IdlePhone"), 2.5f));
            Assert.InRange(cop.transform.position.z, 6.8f, 7f);
            Assert.Equal(90f, cop.transform.eulerAngles.y, 0.1f);
            Assert.False(cop.GetComponent<NavMeshAgent>().enabled);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
