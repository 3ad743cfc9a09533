/*
 * Clicks a suitcase placed in front of a rigged parking-lot player and checks that it ends up held
 * in the right hand. Pressing G then throws it: the suitcase leaves the hand, loses its parent and
 * is non-kinematic again.
 */
using UnityEngine;
using Xunit;

namespace Tests.Player
{
    public class PlayerTests : GameTest
    {
        [Fact]
        public void ClickPicksAHoldableIntoTheHandAndTheThrowKeyThrowsIt()
        {
            var player = Rigs.Player<ParkingLotPlayerController>();
            Suitcase suitcase = null;
            Engine.Build(() => suitcase = new GameObject("Suitcase", typeof(Rigidbody)).AddComponent<Suitcase>());
            Engine.Step();

            Rigs.Click(player, suitcase.gameObject);
            Assert.Same(suitcase, player.GetHoldingObject());
            Assert.Equal("rightHand", suitcase.transform.parent.name);

            Engine.Tap(KeyCode.G);
            Assert.Null(player.GetHoldingObject());
            Assert.Null(suitcase.transform.parent);
            Assert.False(suitcase.GetComponent<Rigidbody>().isKinematic);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
