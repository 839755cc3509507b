/*
 * Drives the GameControler scene through messages to its controller and checks the start-up state
 * and how each command swaps the ship, planet, star or skybox material, moves and pauses the
 * camera, changes quality settings and times the loading plane. Objects the controller creates are
 * found by names ending in "(Clone)", the suffix that Object.Instantiate adds. An object that has
 * been swapped out tests equal to null because Destroy flags it, even though the reference to it
 * still exists.
 */
using System;
using System.Linq;
using Aubergine;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-14: the GameControler scene as the player builds it, driven with SendMessage.</summary>
public class GameControlerTests : SceneTest
{
    readonly GameControler control;

    public GameControlerTests() : base("GameControler") { control = controller.GetComponent<GameControler>(); }

    [Fact]
    public void StartUpBuildsTheSceneOnceWithItsSettings()
    {
        Assert.Empty(EffectsOn());
        Assert.Equal(new Vector3(-160, 100, -440), Find("06-TriSun(Clone)").transform.position);
        Assert.NotNull(Find("06-TriSun(Clone)").GetComponent<ProFlare>());
        Assert.Equal(new Vector3(100, 20, -311), Find("X01-capsule_Static(Clone)").transform.position);
        var planet = Find("P01-Earth(Clone)").transform;
        // The planet starts at the far camera target's position, (-70, 25, -550).
        Assert.Equal((new Vector3(-70, 25, -550), new Vector3(100, 100, 100)), (planet.position, planet.localScale));
        Assert.True(control.PartStars.isPlaying);
        Assert.Equal(50, Application.targetFrameRate);
        Assert.Equal(0.035f, orbit.autoRotateSpeed, 4);
        Assert.Equal(2.8f, orbit.xSpeed, 4);
        Assert.Same(control.CamTargets[0], orbit.target);
        Assert.Equal(100, orbit.distance);

        // The controller is active, so Instantiate runs the copy's Awake, and by the time
        // Instantiate returns the copy is already destroyed while Instance still names the first
        // controller.
        var copy = UnityEngine.Object.Instantiate(controller);
        Assert.True(copy == null);
        Assert.Same(control, GameControler.Instance);
    }

    [Fact]
    public void ShowShipSwapsTheShipAndTheShownOneLoadsNothing()
    {
        var old = Find("X01-capsule_Static(Clone)");
        Send("ShowShip", "02");
        Assert.True(old == null);
        var ship = Find("X02-capsule_Anim(Clone)");
        Assert.Equal(new Vector3(100, 20, -311), ship.transform.position);
        Assert.True(ship.activeSelf);

        // Asking again for the ship already shown keeps the same object alive and adds no second
        // ship.
        Send("ShowShip", "02");
        Assert.True(ship);
        Assert.Single(Engine.Objects, o => o.name.StartsWith("X0"));
    }

    [Fact]
    public void ShowPlanetsSwapsThePlanetAndArrangesIt()
    {
        var old = Find("P01-Earth(Clone)");
        Send("ShowPlanets", "03");
        Assert.True(old == null);
        var planet = Find("P03-RingPlanet(Clone)").transform;
        Assert.Equal((new Vector3(-70, 25, -550), new Vector3(100, 100, 100)), (planet.position, planet.localScale));
    }

    [Fact]
    public void CameraLookAtBringsThePlanetNearOrSendsItBack()
    {
        var planet = Find("P01-Earth(Clone)").transform;
        var ship = Find("X01-capsule_Static(Clone)");
        Send("CameraLookAt", "0");
        // Looking at target 0 puts the planet one unit above the near target at (100, 25, -300),
        // shrinks it to 25 and hides the ship; target 1 undoes all three.
        Assert.Equal((new Vector3(100, 26, -300), new Vector3(25, 25, 25), false), (planet.position, planet.localScale, ship.activeSelf));
        Send("CameraLookAt", "1");
        Assert.Equal((new Vector3(-70, 25, -550), new Vector3(100, 100, 100), true), (planet.position, planet.localScale, ship.activeSelf));
    }

    [Fact]
    public void ShowNebulaPutsACopyOnTheSkyboxAndDestroysThePrevious()
    {
        var skybox = mainCamera.GetComponent<Skybox>();
        Send("ShowNebula", "03");
        var first = skybox.material;
        Assert.Equal("SkyboxPurpleNebula_Material(Clone)", first.name);
        Send("ShowNebula", "05");
        Assert.Equal("QHD_BLUE(Clone)", skybox.material.name);
        // The material shown before was destroyed, so only the new copy remains.
        Assert.True(first == null);
    }

    [Fact]
    public void ShowLoadingHidesThePlaneAfterOneAndAHalfSeconds()
    {
        Send("ShowLoading", "");
        // Start-up set targetFrameRate to 50, so frames are 0.02 s and Run(1.4) covers about 70 of
        // them; the plane stays up until about a second and a half has passed.
        Engine.Run(1.4f);
        Assert.True(control.LoadingPlane.activeSelf);
        Engine.Run(0.2f);
        Assert.False(control.LoadingPlane.activeSelf);
    }

    [Fact]
    public void APausedSceneKeepsTheLoadingPlaneUp()
    {
        Send("ShowLoading", "");
        Send("SetCamActive", "no");
        // Frame multiplies deltaTime by a timeScale of 0, so three seconds of frames pass no
        // scaled time and the plane stays up; after resuming, 1.6 s of frames are enough.
        Engine.Run(3);
        Assert.True(control.LoadingPlane.activeSelf);
        Send("SetCamActive", "yes");
        Engine.Run(1.6f);
        Assert.False(control.LoadingPlane.activeSelf);
    }

    [Fact]
    public void ShowStarSwapsTheStarAndRaycastsItsFlare()
    {
        var old = Find("06-TriSun(Clone)");
        Send("ShowStar", "02");
        Assert.True(old == null);
        var star = Find("02-DistantSun(Clone)");
        Assert.Equal(new Vector3(-160, 100, -440), star.transform.position);
        Assert.True(star.GetComponent<ProFlare>().RaycastPhysics);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }

    [Fact]
    public void ShowStarsStopsAndPlaysTheParticles()
    {
        Send("ShowStars", "no");
        Assert.False(control.PartStars.isPlaying);
        Send("ShowStars", "yes");
        Assert.True(control.PartStars.isPlaying);
    }

    [Fact]
    public void SetCamEffectLeavesOneEffectOnAtMost()
    {
        Send("SetCamEffect", "01");
        Assert.Equal(new[] { "PP_SecurityCamera" }, EffectsOn());
        Send("SetCamEffect", "06");
        Assert.Equal(new[] { "PP_Desaturate" }, EffectsOn());
        Assert.Equal(0.5f, mainCamera.GetComponent<PP_Desaturate>().amount);
        Send("SetCamEffect", "09");
        Assert.Empty(EffectsOn());
    }

    [Fact]
    public void SetQLevelAndSpeedsScaleByTheMultiplier()
    {
        Send("SetQLevel", "3");
        Assert.Equal((40, 0), (Application.targetFrameRate, QualitySettings.vSyncCount));
        Assert.Equal(0.0087f, orbit.zoomSpeed, 5);
        Send("SetAutoRotate", "0.1");
        Send("SetCamMove", "2");
        // After SetQLevel 3 the speeds sent are scaled by 0.87: 0.1 gives 0.087 and a CamMove of 2
        // gives a ySpeed of 1.74.
        Assert.Equal(0.087f, orbit.autoRotateSpeed, 4);
        Assert.Equal(1.74f, orbit.ySpeed, 4);
    }

    [Fact]
    public void SetCamTargetAndMoveCameraZoomAndTurn()
    {
        Send("SetCamTarget", "1");
        Assert.Same(control.CamTargets[1], orbit.target);
        Send("MoveCamera", "0,1");
        Engine.Frame();
        Assert.Equal((125f, 1f), (orbit.distance, orbit.autoRotateReverseValue));
    }

    [Fact]
    public void MoveCameraNeverReachesMinOrMaxAndNeedsAComma()
    {
        // A second zoom the same way leaves the distance where it is, at 125 going in and 100
        // coming back.
        foreach (var (zoom, distance) in new[] { ("1", 125f), ("1", 125f), ("0", 100f), ("0", 100f) })
        {
            Send("MoveCamera", "1," + zoom);
            Engine.Frame();
            Assert.Equal(distance, orbit.distance);
        }
        Assert.Throws<IndexOutOfRangeException>(() => Send("MoveCamera", "1"));
    }

    [Fact]
    public void SendTouchXYDragsTheOrbitUntilAFrameWithoutChange()
    {
        var before = mainCamera.transform.rotation;
        Send("SendTouchXY", "100,300");
        Send("SendTouchXY", "200,300");
        Engine.Frame();
        Assert.Equal((0.125f, 1f), (orbit.MdeltaPosition.x, orbit.autoRotateReverseValue));
        Assert.NotEqual(before, mainCamera.transform.rotation);
        Engine.Frame();
        // With no new touches, the next frame sets the drag back to zero.
        Assert.Equal(new Vector2(0, 0), orbit.MdeltaPosition);

        Send("SendTouchXY", "100,300");
        Send("SendTouchXY", "0,600");
        Engine.Frame();
        // A drag of -100 by 300 pixels gives -100/800 and -300/600, and turning by it must not
        // make the rotation NaN.
        Assert.Equal(new Vector2(-0.125f, -0.5f), orbit.MdeltaPosition);
        Assert.False(float.IsNaN(mainCamera.transform.rotation.w));
    }

    [Fact]
    public void SetCamActivePausesAndResumes()
    {
        Send("SetCamActive", "no");
        Assert.Equal((false, false, 0f), (control.MyCamera.enabled, control.ProFlareCamera.enabled, Time.timeScale));
        Send("SetCamActive", "yes");
        Assert.Equal((true, true, 1f), (control.MyCamera.enabled, control.ProFlareCamera.enabled, Time.timeScale));
    }

    [Fact]
    public void FlareRaycastsOnlyWhileTheCameraFacesTheStar()
    {
        var flare = Find("06-TriSun(Clone)").GetComponent<ProFlare>();
        Assert.False(flare.RaycastPhysics);
        // The orbit camera's LateUpdate rewrites the rotation from its own yaw and pitch at the
        // end of the first frame. By the second frame the camera no longer faces the star, so
        // raycasting stops and the step returns to 10.
        mainCamera.transform.rotation = Quaternion.Euler(20, 120, 0);
        Engine.Frame();
        Assert.Equal((true, 0.02f), (flare.RaycastPhysics, Time.fixedDeltaTime));
        Engine.Frame();
        Assert.Equal((false, 10f), (flare.RaycastPhysics, Time.fixedDeltaTime));
    }
}
