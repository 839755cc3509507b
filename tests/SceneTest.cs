using System.Linq;
using Aubergine;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene as the player builds it, run for its first frame.</summary>
public abstract class SceneTest
{
    protected readonly GameObject controller;
    protected readonly GameObject mainCamera;
    protected readonly UltimateOrbitCamera orbit;

    protected SceneTest(string scene)
    {
        controller = Player.Build(scene);
        Engine.Frame();
        mainCamera = Find("Main Camera");
        orbit = mainCamera.GetComponent<UltimateOrbitCamera>();
    }

    protected static GameObject Find(string name) { return Engine.Objects.SingleOrDefault(o => o.name == name); }
    protected void Send(string method, string value) { controller.SendMessage(method, value); }

    protected string[] EffectsOn()
    {
        return new Behaviour[] { mainCamera.GetComponent<PP_SecurityCamera>(), mainCamera.GetComponent<PP_LensCircle>(), mainCamera.GetComponent<PP_Vignette>(),
                                 mainCamera.GetComponent<PP_SimpleBloom>(), mainCamera.GetComponent<PP_Desaturate>() }
            .Where(e => e.enabled).Select(e => e.GetType().Name).ToArray();
    }
}
