/*
 * Drives the GameControler2 scene through messages to its controller and checks what the
 * controller shows and hides, which particle systems play, the speed, quality, effect and physics
 * settings it changes, and how far the orbit camera may zoom for each target. xUnit makes a new
 * instance for each test, so the base constructor builds the scene again each time and control is
 * read from that new controller.
 */
using System.Globalization;
using System.Linq;
using Aubergine;
using UnityEngine;
using Xunit;

/// <summary>Jobs 15-19: the GameControler2 scene as the player builds it, driven with SendMessage.</summary>
public class GameControler2Tests : SceneTest
{
    readonly GameControler2 control;

    public GameControler2Tests() : base("GameControler2") { control = controller.GetComponent<GameControler2>(); }

    [Fact]
    public void StartUpShowsTheCurrentContentAndEachShowHidesThePrevious()
    {
        Assert.Equal((control.CamTargets[1], 325f), (orbit.target, orbit.distance));
        var arrays = new[] { control.SpaceShip, control.SpacePlanets, control.SpacePlanets2, control.SpaceNebula, control.SpaceStar };
        // Lists, joined by commas, the indexes of the active objects in an array; when none is
        // shown the result is "", so "" below means the whole array is hidden.
        string Shown(GameObject[] objects) { return string.Join(",", Enumerable.Range(0, objects.Length).Where(i => objects[i].activeSelf)); }
        Assert.Equal(new[] { "0", "1", "", "0", "0" }, arrays.Select(Shown));
        foreach (var method in new[] { "ShowShip", "ShowPlanets", "ShowPlanets2", "ShowNebula", "ShowStar" })
            Send(method, "3");
        // Sending index 3 to each array leaves only element 3 active, so the element shown at
        // start-up was hidden again.
        Assert.Equal(new[] { "3", "3", "3", "3", "3" }, arrays.Select(Shown));
    }

    [Fact]
    public void ShowStarsAndShowFogStopAndPlayTheirParticles()
    {
        Send("ShowFog", "yes");
        Send("ShowStars", "no");
        Assert.Equal((true, false), (control.PartFog.isPlaying, control.PartStars.isPlaying));
        Send("ShowFog", "no");
        Send("ShowStars", "yes");
        Assert.Equal((false, true), (control.PartFog.isPlaying, control.PartStars.isPlaying));
    }

    [Fact]
    public void CameraCommandsSetQualityTexturesDragAndPause()
    {
        Send("SetAutoRotate", "1");
        Send("SetQLevel", "0");
        // SetQLevel 0 left the earlier speed of 1 as it was; the speeds sent after it are scaled
        // by 1.45, so 1 gives 1.45 and a CamMove of 2 gives an xSpeed of 2.9.
        Assert.Equal((24, 0, 1f), (Application.targetFrameRate, QualitySettings.vSyncCount, orbit.autoRotateSpeed));
        Send("SetAutoRotate", "1");
        Send("SetCamMove", "2");
        Assert.Equal(1.45f, orbit.autoRotateSpeed, 4);
        Assert.Equal(2.9f, orbit.xSpeed, 4);
        var culture = CultureInfo.CurrentCulture;
        // The German culture writes decimals with a comma; 0.725 is half of 1.45, so "0.5" was
        // still read as one half and not as 5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Send("SetAutoRotate", "0.5");
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(0.725f, orbit.autoRotateSpeed, 4);
        Send("SetQTex", "0");
        Assert.Equal(1, QualitySettings.masterTextureLimit);
        Send("SetQTex", "1");
        Assert.Equal(0, QualitySettings.masterTextureLimit);

        Send("SendTouchXY", "150,300");
        Send("SendTouchXY", "300,300");
        Engine.Frame();
        // 0.1875 equals the 150-pixel drag divided by the 800-pixel screen width.
        Assert.Equal((0.1875f, 1f), (orbit.MdeltaPosition.x, orbit.autoRotateReverseValue));
        Send("SetCamActive", "no");
        Assert.Equal((false, 0f), (mainCamera.GetComponent<Camera>().enabled, Time.timeScale));
    }

    [Fact]
    public void EachTargetHasItsOwnRangeThatMoveCameraStaysInside()
    {
        // Zooming twice each way keeps the distance between 325 and 400 for the far target and
        // between 18 and 24 for the near one.
        foreach (var (target, distances) in new[] { ("1", new[] { 400f, 400f, 325f, 325f }), ("0", new[] { 24f, 24f, 18f, 18f }) })
        {
            Send("SetCamTarget", target);
            Engine.Frame();
            for (int i = 0; i < 4; i++)
            {
                Send("MoveCamera", i < 2 ? "1,1" : "1,0");
                Engine.Frame();
                Assert.Equal(distances[i], orbit.distance);
            }
        }
        Assert.Same(control.CamTargets[0], orbit.target);
    }

    [Fact]
    public void SetCamEffectLeavesOneEffectOnAtMost()
    {
        Send("SetCamEffect", "03");
        Assert.Equal(new[] { "PP_Vignette" }, EffectsOn());
        Send("SetCamEffect", "07");
        Assert.Equal(new[] { "PP_Desaturate" }, EffectsOn());
        Assert.Equal(1f, mainCamera.GetComponent<PP_Desaturate>().amount);
    }

    [Fact]
    public void ActivatePHSwitchesThePhysicsStep()
    {
        Send("ActivatePH", "0");
        // A 10 s step means the frames, which are far shorter, run almost no physics steps.
        Assert.Equal(10f, Time.fixedDeltaTime);
        Send("ActivatePH", "1");
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }
}
