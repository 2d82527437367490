/*
 * Checks free-roam scripts in the mission scene, entered by PlayButton in the constructor. The ai
 * and wheels commands set the traffic AI outputs and wheel compressions, and the tests read what
 * the scene's scripts make of them.
 */
using UnityEngine;
using Xunit;

public class WorldTests : Session
{
    public WorldTests() => Run("press PlayButton");

    [Fact]
    public void TrafficAiOutputsDriveThePedestrian()
    {
        var walker = GameObject.Find("Pedestrian");
        Run("ai 0.7 0.2 0.5");
        Assert.Equal(0.5f, walker.GetComponent<Animator>().GetFloat("Speed"), 4);
        Assert.Equal(22.5f, walker.GetComponent<Animator>().GetFloat("Direction"), 4);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, walker.GetComponent<Rigidbody>().constraints);

        Run("ai 0.2 0.7 0");
        Assert.Equal(0f, walker.GetComponent<Animator>().GetFloat("Speed"));

        // The AI is told the walking speed, whichever way the walker goes.
        walker.GetComponent<Rigidbody>().velocity = new Vector3(-0.6f, 0, -0.8f);
        // (-0.6, 0, -0.8) has length √(0.36 + 0.64) = 1, so the reported speed is positive even
        // though both parts are negative.
        walker.GetComponent<TSTrafficAI>().UpdateCarSpeed(out var speed);
        Assert.Equal(1f, speed, 4);
    }

    [Fact]
    public void AntiRollBarGivesEqualAndOppositeForces()
    {
        Run("wheels 0.3 0.2");
        // Equal size, opposite sign on the two wheels.
        Assert.Equal(600f, GameObject.Find("Wheel1").GetComponent<TSSimpleCar_Wheel>().AntiRollBarForce, 2);
        Assert.Equal(-600f, GameObject.Find("Wheel2").GetComponent<TSSimpleCar_Wheel>().AntiRollBarForce, 2);
    }

    [Fact]
    public void PickupsTurnOneDegreeAFrame()
    {
        var pick = GameObject.Find("pick1").transform;
        var before = pick.rotation.eulerAngles.y;
        Run("wait 1");
        // A 60-degree turn means one second is 60 frames here; % 360 matches how Euler angles
        // wrap.
        Assert.Equal((before + 60) % 360, pick.rotation.eulerAngles.y, 3);
    }
}
