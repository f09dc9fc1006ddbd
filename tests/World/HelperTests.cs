/*
 * Drives three small scene helpers by fixed host steps and checks their transforms or result: a
 * loading spinner, a reward box turner, and a timer that measures how long the car takes to reach
 * a target speed.
 */
using Tests.Helpers;
using UnityEngine;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// J39: the small scene helpers
    /// </summary>
    public class HelperTests : PlayerTest
    {
        [Fact]
        public void ALoadingSpinnerTurnsOnZWhilePausedAndKeepsItsTilt()
        {
            var spinner = new GameObject("Spinner").AddComponent<DRATAVIORotate>();
            spinner.transform.localEulerAngles = new Vector3(30f, 0f, 0f);
            // With timeScale at 0 the spinner still turns, 20° about z over ten 0.1 s steps. Its
            // turning therefore ignores the time scale, and it leaves the 30° x tilt alone.
            Time.timeScale = 0f;
            Host.RunUntil(() => false, 10, 0.1f);

            var euler = spinner.transform.localEulerAngles;
            Assert.Equal(30f, euler.x, 1);
            Assert.Equal(0f, euler.y, 1);
            Assert.Equal(20f, euler.z, 1);
        }

        [Fact]
        public void ARewardBoxTurnsOneStepPerTick()
        {
            var box = new GameObject("RewardBox").AddComponent<RewardRotation>();
            box.rotationPerTick = 10f;
            // Ten steps give 50°, five turns of 10°, so a tick does not fire on every frame.
            Host.RunUntil(() => false, 10, 0.1f);
            Assert.Equal(50f, box.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void TheVigilantTimesTheCarFromRestToTheTargetSpeedOnce()
        {
            var car = CarTests.PlayerCar(new Vector3(0f, 0.5f, 0f));
            var vigilant = car.gameObject.AddComponent<CarControllerVigilant>();
            vigilant.controller = car;
            vigilant.targetSpeed = 100f;
            vigilant.checkActive = true;
            var body = car.GetComponent<Rigidbody>();
            // The body gains 0.5 m/s on each 0.02 s step, and the loop ends early once the timer
            // clears checkActive. The expected 1 to 1.2 s spans steps 50 to 60, velocities of 25
            // to 30 m/s.
            for (int i = 1; i <= 100 && vigilant.checkActive; ++i)
            {
                body.velocity = new Vector3(0f, 0f, i * 0.5f);
                Host.Step(0.02f);
            }
            Assert.False(vigilant.checkActive);
            Assert.InRange(vigilant.ResultTime, 1f, 1.2f);
        }
    }
}
