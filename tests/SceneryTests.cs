/*
 * Checks the ambient scenery behaviours, one component per test. Each test builds objects through
 * the shared EngineTest helpers and advances the engine either by a set time or by single steps.
 * It then compares transform, light, audio or material state against values worked out from a rate
 * times the time run.
 */
using UnityEngine;
using Xunit;

public class SceneryTests : EngineTest
{
    [Fact]
    public void LighthouseTurnsFortyDegreesASecond()
    {
        var lighthouse = Add<Lighthouse>("Lighthouse");
        Engine.Run(1f);
        // At 40 degrees a second, one second of running gives a yaw of 40.
        Assert.Equal(40f, lighthouse.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void RadarSweepTurnsHalfACircleASecond()
    {
        var radar = Obj("Radar");
        var sweep = Obj("Sweep", radar);
        radar.AddComponent<Radar>();
        Engine.Run(0.5f);
        // The Radar component sits on the parent but moves the child named Sweep. Half a circle a
        // second for half a second is a 90 degree turn, and eulerAngles reports 270 here, the same
        // angle as -90 about z.
        Assert.Equal(270f, sweep.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void RotateGameObjectSpinsLocallyInRadiansOrByAllThreeSpeedsInWorld()
    {
        var local = Add<RotateGameObject>("Local");
        local.local = true;
        local.rot_speed_x = 1f;
        var tilted = Add<RotateGameObject>("Tilted");
        tilted.local = true;
        tilted.rot_speed_x = 1f;
        tilted.transform.rotation = Quaternion.Euler(90, 0, 0);
        var world = Add<RotateGameObject>("World");
        world.rot_speed_x = 10f;
        Engine.Run(1f);
        // The 90 degree pitch already points the tilted object's up along world z. Up staying
        // there after a second shows the local spin turns about the object's own up axis, not
        // world y.
        Near(new Vector3(0, 0, 1), tilted.transform.up);
        // One radian is about 57.3 degrees, so in local mode a speed of 1 is read as radians per
        // second. The angle to the starting rotation measures the turn whatever the tilt.
        Assert.Equal(57.3f, Quaternion.Angle(Quaternion.Euler(90, 0, 0), tilted.transform.rotation), 0);
        Assert.Equal(57.3f, local.transform.eulerAngles.y, 0);
        Assert.Equal(0f, local.transform.eulerAngles.x, 1);
        // Without local, the speed is read as degrees per second about world x, so 10 for one
        // second gives 10.
        Assert.Equal(10f, world.transform.eulerAngles.x, 1);
    }

    [Fact]
    public void BoatBobsAroundItsStartingHeightWithItsPhase()
    {
        var boat = Add<BoatAnimation>("Boat");
        boat.transform.position = new Vector3(3, 2, 4);
        boat.magnitude = 0.5f;
        boat.offset = 1f;
        Engine.Run(1f);
        // The starting height 2 is the centre of the bob. With magnitude 0.5 and offset 1, one
        // second gives 2 + sin(2) * 0.5, about 2.455, so time and offset combine into the sine
        // argument 2.
        Assert.Equal(2 + Mathf.Sin(2f) * 0.5f, boat.transform.position.y, 3);
        // Scaling by (1, 0, 1) drops the height, so this checks that x and z stay at 3 and 4 while
        // only y moves.
        Assert.Equal(new Vector3(3, 0, 4), Vector3.Scale(boat.transform.position, new Vector3(1, 0, 1)));
    }

    [Fact]
    public void NetGrowsToHalfAUnitMoreAndBack()
    {
        var net = Add<NetAnimation>("Net");
        Engine.Run(1f);
        // After one second, x and z have grown half a unit from 1 to 1.5, and y is untouched.
        Assert.Equal(1.5f, net.transform.localScale.x, 2);
        Assert.Equal(1.5f, net.transform.localScale.z, 2);
        Assert.Equal(1f, net.transform.localScale.y);
        Engine.Run(1f);
        // One more second brings x back to 1, so the growth and the shrink each take a second.
        Assert.Equal(1f, net.transform.localScale.x, 1);
    }

    [Fact]
    public void LedIsOnThenOffInTurn()
    {
        // The object starts inactive so that onTime, offTime and the Light are all set before the
        // component first runs on SetActive.
        var led = Add<LedFlicker>("Led", active: false);
        var light = led.gameObject.AddComponent<Light>();
        light.enabled = false;
        led.onTime = 0.5f;
        led.offTime = 0.3f;
        led.gameObject.SetActive(true);
        Engine.Step();
        // One step turns the disabled light on, so the cycle starts in its on phase.
        Assert.True(light.enabled);
        Engine.Run(0.5f);
        // After onTime of 0.5 the light is off.
        Assert.False(light.enabled);
        Engine.Run(0.3f);
        // After offTime of 0.3 it is on again.
        Assert.True(light.enabled);
    }

    [Fact]
    public void EachEntryIntoMusicSwapsTheClip()
    {
        var old = new AudioClip("old");
        var source = Add<AudioSource>("Sea");
        source.clip = old;
        var detector = Add<SurfaceDetector>("Diver");
        detector.gameObject.AddComponent<Collider>();
        detector.newAudioClip = new AudioClip("surface");
        detector.oldClip = old;
        detector.targetGameObject = source.gameObject;
        // The trigger tagged music sits at height 10. Moving the detector onto it and back out
        // makes one entry per loop pass.
        var music = Obj("Surface", tag: "music").AddComponent<Collider>();
        music.isTrigger = true;
        music.transform.position = new Vector3(0, 10, 0);
        // The detector starts at the origin, outside the trigger, so the first move into it is a
        // fresh entry.
        Engine.Step();
        for (int i = 0; i < 2; i++)
        {
            detector.transform.position = new Vector3(0, 10, 0);
            Engine.Step();
            // The first entry swaps in the new clip and the second restores oldClip, so entries
            // alternate between the two. The source is playing either way.
            Assert.Equal(i == 0 ? detector.newAudioClip : old, source.clip);
            Assert.True(source.isPlaying);
            detector.transform.position = Vector3.zero;
            // Leaving the trigger before the next pass lets the next move count as a new entry.
            Engine.Step();
        }
    }

    [Fact]
    public void ArrowKeysSpinTheWheelAndTheMotionAmountIsClamped()
    {
        var wheel = Add<ExampleWheelController>("Wheel");
        wheel.acceleration = 10;
        wheel.motionVectorRenderer = Add<Renderer>("Tyre");
        int id = Shader.PropertyToID("_MotionAmount");
        Engine.Hold(KeyCode.UpArrow);
        Engine.Step();
        // With acceleration 10, one step holding UpArrow gives a motion amount of 0.1 on the
        // renderer's material.
        Assert.Equal(0.1f, wheel.motionVectorRenderer.material.GetFloat(id), 3);
        Engine.Run(0.2f);
        // After 0.2 seconds more the amount stops at 0.25 even though the spin keeps growing,
        // reaching -100 about x. Holding UpArrow drives x negative.
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat(id), 3);
        Assert.Equal(-100f, wheel.GetComponent<Rigidbody>().angularVelocity.x, 1);
        Engine.Release(KeyCode.UpArrow);
        Engine.Hold(KeyCode.DownArrow);
        Engine.Step();
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat(id), 3);
        // One step of DownArrow moves the spin from -100 to -90, a change of 10. The motion amount
        // stays at the clamp of 0.25.
        Assert.Equal(-90f, wheel.GetComponent<Rigidbody>().angularVelocity.x, 1);
    }
}
