using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    public EffectTests()
    {
        Engine.NewScene();
    }

    [Fact]
    public void DebrisRewindsAndPlaysWithANewRateOnEachActivation()
    {
        var debris = Program.Debris();
        var rates = new List<float>();
        for (var activation = 0; activation < 10; activation++)
        {
            debris.time = 1.5f;
            debris.gameObject.SetActive(true);
            Assert.Equal(0f, debris.time);
            Assert.InRange(debris.emissionRate, 5f, 30f);
            Assert.True(debris.isPlaying);
            rates.Add(debris.emissionRate);
            debris.gameObject.SetActive(false);
        }
        Assert.True(rates.Distinct().Count() > 1);
    }

    [Fact]
    public void ConstraintsAreExactlyTheTickedToggles()
    {
        var body = new GameObject("Body");
        var rigidbody = body.AddComponent<Rigidbody>();
        rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
        var freeze = body.AddComponent<OverrideRigidBodyConstraints>();
        new GameObject("No Body").AddComponent<OverrideRigidBodyConstraints>();
        freeze.freezePosition.y = true;
        freeze.freezeRotation.z = true;
        Engine.Frame(Program.FrameTime);
        Assert.Equal(RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ, rigidbody.constraints);

        freeze.freezeRotation.z = false;
        Engine.Frame(Program.FrameTime);
        Assert.Equal(RigidbodyConstraints.FreezePositionY, rigidbody.constraints);

        freeze.freezePosition.x = freeze.freezePosition.z = true;
        freeze.freezeRotation.x = freeze.freezeRotation.y = freeze.freezeRotation.z = true;
        Engine.Frame(Program.FrameTime);
        Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ
            | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ, rigidbody.constraints);
    }
}
