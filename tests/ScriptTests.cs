/*
 * Checks per-frame script behaviour on the GameControler2 scene. Each test picks objects from the
 * built scene, advances the engine with Frame or Run, then asserts on positions, rotations or
 * enabled flags.
 */
using ProFlares;
using UnityEngine;
using Xunit;

/// <summary>Jobs 20-23: the scripts that the engine runs each frame on the player's scene objects.</summary>
public class ScriptTests : SceneTest
{
    public ScriptTests() : base("GameControler2") { }

    [Fact]
    public void SU_PlanetSpinsItsPlanetByPlanetRotationASecond()
    {
        var planet = controller.GetComponent<GameControler2>().SpacePlanets[1].transform;
        Engine.Run(1);
        // Only the quaternion's y component is compared, to 4 decimals, against a 10-degree yaw.
        Assert.Equal(Quaternion.Euler(0, 10, 0).y, planet.rotation.y, 4);
    }

    [Fact]
    public void SU_MoonGoesBackToStartPointOncePastX1000()
    {
        var moon = Find("Moon").transform;
        var start = moon.GetComponent<SU_Moon>().Start_point.position;
        // The moon starts at x 999.9 with the start point's y and z, so after one frame its
        // position must equal the start point exactly.
        moon.position = new Vector3(999.9f, start.y, start.z);
        Engine.Frame();
        Assert.Equal(start, moon.position);
    }

    [Fact]
    public void AddForceToTargetPullsTheBodyOnlyWhileThePhysicsStepRuns()
    {
        var body = Find("Body").transform;
        var target = body.GetComponent<AddForceToTarget>().target;
        float before = Vector3.Distance(body.position, target.position);
        Engine.Run(1);
        Assert.True(Vector3.Distance(body.position, target.position) < before);
        // With raycast switched off, another Run(1) must leave the body exactly where it was.
        GameControler.SetRaycast(false);
        var resting = body.position;
        Engine.Run(1);
        Assert.Equal(resting, body.position);
    }

    [Fact]
    public void CopyRotationValueMakesTheFlareCameraFollowOrSwitchesOff()
    {
        Engine.Frame();
        // The camera must have turned from identity first, or the equality below would pass
        // trivially.
        Assert.NotEqual(new Quaternion(0, 0, 0, 1), mainCamera.transform.rotation);
        Assert.Equal(mainCamera.transform.rotation, Find("ProFlare Camera").transform.rotation);

        // A bare CopyRotationValue with nothing assigned is expected to disable itself on the next
        // frame.
        var copy = new GameObject("Copy").AddComponent<CopyRotationValue>();
        Engine.Frame();
        Assert.False(copy.enabled);
    }
}
