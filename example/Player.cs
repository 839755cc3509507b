// The console player: stands in for the Unity player and for the host that sends the commands.
// It builds in code the scene that a Unity scene file would hold, runs its frames, and hands each
// typed line "<Method> <argument>" to the controller's GameObject with SendMessage;
// "wait <seconds>" runs frames for that long and prints the scene.
using System;
using System.Globalization;
using System.Linq;
using Aubergine;
using ProFlares;
using UnityEngine;

public static class Player
{
    /// <summary>
    /// Set by Build and read by Print; each Build replaces it with the new scene's camera, so Print
    /// always describes the scene built last.
    /// </summary>
    static GameObject mainCamera;

    public static void Main(string[] args)
    {
        // With no argument the GameControler scene is built, and so is it for any name other than
        // "GameControler2", since Build tests only for that one name.
        var controller = Build(args.FirstOrDefault() ?? "GameControler");
        // The first frame runs Start on the controller and on every other enabled behaviour of an
        // active object, then Update and LateUpdate; it lasts 1/60 s because Reset left
        // targetFrameRate unset, which is shorter than the 0.02 s physics step, so no FixedUpdate
        // runs yet.
        Engine.Frame();
        Print();
        // ReadLine gives null at the end of input, which ends the player.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Splitting into at most two parts keeps the rest of the line as one argument, so
            // "MoveCamera 1,0" passes "1,0"; a line with no space yields one word, and the method
            // then gets "" as its argument.
            var words = line.Trim().Split(' ', 2);
            // A bad number, a method that nothing receives (SendMessage throws then) and any
            // exception from the receiving method are printed with the line that caused them, and
            // reading goes on.
            try
            {
                if (words[0] == "wait")
                {
                    // The invariant culture makes "1.5" mean one and a half seconds on any
                    // machine; "wait" with no argument fails on words[1] and is reported by the
                    // catch below.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    Print();
                }
                else if (words[0] != "") controller.SendMessage(words[0], words.Length > 1 ? words[1] : "");
            }
            catch (Exception e) { Console.WriteLine(line + ": " + e.Message); }
        }
    }

    /// <summary>Builds a fresh scene, GameControler's or GameControler2's, and returns its controller's GameObject, awake but not started.</summary>
    public static GameObject Build(string scene)
    {
        // Reset destroys the previous scene's objects and restores the time and quality settings,
        // so Build can be called again and gives the same starting state each time.
        Engine.Reset();
        mainCamera = new GameObject("Main Camera");
        var camera = mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<Skybox>();
        mainCamera.AddComponent<PP_SecurityCamera>();
        mainCamera.AddComponent<PP_Desaturate>();
        mainCamera.AddComponent<PP_LensCircle>();
        mainCamera.AddComponent<PP_Vignette>();
        mainCamera.AddComponent<PP_SimpleBloom>();
        var orbit = mainCamera.AddComponent<UltimateOrbitCamera>();
        orbit.autoRotateOn = true;
        orbit.autoRotateSpeed = 0.05f;
        var flareCamera = new GameObject("ProFlare Camera").AddComponent<Camera>();
        var targets = new[] { new GameObject("CamTarget near").transform, new GameObject("CamTarget far").transform };
        targets[0].position = new Vector3(100, 25, -300);
        targets[1].position = new Vector3(-70, 25, -550);
        var stars = new GameObject("PartStars").AddComponent<ParticleSystem>();
        flareCamera.gameObject.AddComponent<CopyRotationValue>().target = mainCamera.transform;
        var moonStart = new GameObject("Moon Start").transform;
        moonStart.position = new Vector3(-300, 60, -600);
        var moon = new GameObject("Moon");
        moon.transform.position = moonStart.position;
        moon.transform.rotation = Quaternion.Euler(0, 90, 0);
        moon.AddComponent<SU_Moon>().Start_point = moonStart;
        var body = new GameObject("Body");
        body.transform.position = new Vector3(0, 100, -450);
        body.AddComponent<Rigidbody>();
        var pull = body.AddComponent<AddForceToTarget>();
        pull.target = targets[0];
        pull.force = 0.0005f;

        // The controller stays inactive while its component is added and its fields are filled:
        // AddComponent runs Awake only on an active object, so Awake waits for SetActive(true)
        // below and sees every reference already set.
        var controller = new GameObject("##GameControler");
        controller.SetActive(false);
        if (scene == "GameControler2")
        {
            var control2 = controller.AddComponent<GameControler2>();
            control2.MyCamera = camera;
            control2.ProFlareCamera = flareCamera;
            control2.UltimateOrbitCamera = orbit;
            control2.CamTargets = targets;
            control2.PartStars = stars;
            control2.PartFog = new GameObject("PartFog").AddComponent<ParticleSystem>();
            // The show and hide commands switch these placeholders on and off, and Print lists
            // only the ones shown.
            control2.SpaceShip = Blanks("SpaceShip", 4);
            control2.SpacePlanets = Blanks("SpacePlanets", 4);
            foreach (var planet in control2.SpacePlanets) planet.AddComponent<SU_Planet>().planetRotation = new Vector3(0, 10, 0);
            control2.SpacePlanets2 = Blanks("SpacePlanets2", 4);
            control2.SpaceNebula = Blanks("SpaceNebula", 6);
            control2.SpaceStar = Blanks("SpaceStar", 10);
        }
        else
        {
            var loadingPlane = new GameObject("LoadingPlane");
            loadingPlane.SetActive(false);
            var control = controller.AddComponent<GameControler>();
            control.MyCamera = camera;
            control.ProFlareCamera = flareCamera;
            control.LoadingPlane = loadingPlane;
            control.UltimateOrbitCamera = orbit;
            control.CamTargets = targets;
            control.PartStars = stars;
        }
        // Activating runs the controller's Awake now; its Start waits for the next Engine.Frame.
        controller.SetActive(true);
        return controller;
    }

    /// <summary>
    /// Makes count inactive, empty objects numbered from 0: Blanks("SpaceShip", 4) gives "SpaceShip
    /// 0" to "SpaceShip 3".
    /// </summary>
    static GameObject[] Blanks(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            var blank = new GameObject(name + " " + i);
            blank.SetActive(false);
            return blank;
        }).ToArray();
    }

    public static void Print()
    {
        // Objects print in the order they were created; a destroyed object has already left
        // Engine.Objects, and a hidden one is skipped.
        foreach (var go in Engine.Objects.Where(o => o.activeSelf))
        {
            var line = go.name + ": position " + go.transform.position + " rotation " + go.transform.rotation + " scale " + go.transform.localScale;
            // GetComponent gives null when the component is missing, and null converts to false,
            // so only cameras report on or off.
            if (go.GetComponent<Camera>()) line += go.GetComponent<Camera>().enabled ? ", on" : ", off";
            if (go.GetComponent<ParticleSystem>()) line += go.GetComponent<ParticleSystem>().isPlaying ? ", playing" : ", stopped";
            if (go.GetComponent<ProFlare>()) line += ", RaycastPhysics " + go.GetComponent<ProFlare>().RaycastPhysics;
            Console.WriteLine(line);
        }
        var orbit = mainCamera.GetComponent<UltimateOrbitCamera>();
        Console.WriteLine($"orbit: target {orbit.target.gameObject.name}, distance {orbit.distance}, x/y/zoom speed {orbit.xSpeed}/{orbit.ySpeed}/{orbit.zoomSpeed}, auto-rotate {orbit.autoRotateOn} at {orbit.autoRotateSpeed} x {orbit.autoRotateReverseValue}");
        var sky = mainCamera.GetComponent<Skybox>().material;
        // The effects print in this fixed order, and only the enabled ones; PP_Desaturate also
        // shows its amount.
        var effects = new Behaviour[] { mainCamera.GetComponent<PP_SecurityCamera>(), mainCamera.GetComponent<PP_LensCircle>(), mainCamera.GetComponent<PP_Vignette>(),
                                        mainCamera.GetComponent<PP_SimpleBloom>(), mainCamera.GetComponent<PP_Desaturate>() };
        // A skybox with no material, or with one that has been destroyed, converts to false and
        // prints "none".
        Console.WriteLine("skybox: " + (sky ? sky.name : "none") + "; effects on: " + string.Join(", ", effects.Where(e => e.enabled)
            .Select(e => e.GetType().Name + (e is PP_Desaturate d ? " " + d.amount : ""))));
        Console.WriteLine($"timeScale {Time.timeScale}, fixedDeltaTime {Time.fixedDeltaTime}, targetFrameRate {Application.targetFrameRate}, vSyncCount {QualitySettings.vSyncCount}, masterTextureLimit {QualitySettings.masterTextureLimit}");
    }
}
