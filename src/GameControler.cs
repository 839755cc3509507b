/*
 * Runs a space-scene viewer as a single persistent component that owns an orbit camera, swaps
 * ship, planet, star and skybox prefabs loaded from Resources, and toggles camera post effects.
 * Each public command takes its argument as a string and parses numbers with int.Parse or
 * invariant-culture float.Parse. SendTouchXY records touch positions, and Update turns their
 * change per frame into an orbit delta. Update also switches flare raycasting and physics timing
 * from the camera's rotation. SetQLevel sets FpsMultipier, which scales the speeds that
 * SetAutoRotate and SetCamMove apply afterwards, so the quality level must be set first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;
using Aubergine;

public class GameControler : MonoBehaviour {
    private static GameControler instance;
    /// <summary>
    /// Creates a new GameObject with this component when none exists; Unity runs Awake during
    /// AddComponent, so that object gets the same setup.
    /// </summary>
    public static GameControler Instance{
        get{
            if (instance == null) {
                instance = new GameObject("##GameControler").AddComponent<GameControler>();
            }
            return instance;
        }
    }
	public Camera MyCamera;
	public Camera ProFlareCamera;
	private Transform _cacheCamera;
	private Quaternion targetRotation;

    public GameObject LoadingPlane;
	public UltimateOrbitCamera UltimateOrbitCamera;
	/// <summary>
	/// SetCamTarget indexes entries 0 and 1, so the array needs at least two.
	/// </summary>
	public Transform[] CamTargets;
	public int minCAM=75;
    public int maxCAM=150;
    public int step=25;
	private GameObject CurentShip;
	private int ShipId = 0;
	private GameObject CurentPlanetobject;
	private int PlanetId = 0;
	private int NebulaId = 0;
	private Skybox MySkyBox;
	private Material OldSkyBox;
	private Material NewSkyBox;
	/// <summary>
	/// Starts at 1, so Start's ShowStar("06") differs and loads a star. ShipId, PlanetId and
	/// NebulaId start at 0, so asking for id 0 first loads nothing.
	/// </summary>
	private int StarId = 1;
	private GameObject CurentStarGameobject;
	/// <summary>
	/// Static so the static SetRaycast can reach the current star's flare; ShowStar replaces it.
	/// </summary>
	private static ProFlare MyFlare;
	public ParticleSystem PartStars;

	public Vector2 Touch_pos;
	private Vector2 Old_Touch_pos;
	private Vector2 Delta;
	private bool moving;
	private float CamSpeed = 4f;
	private float AutorotateSpeed;

    private float FpsMultipier = 1f;
   
	public string Qlevel;

    private PP_SecurityCamera PP_SecurityCamera;
    private PP_Desaturate PP_Desaturate;
    private PP_LensCircle PP_LensCircle;
    private PP_Vignette PP_Vignette;
    private PP_SimpleBloom PP_SimpleBloom;
    private float curRot;
    private float curRotZ;
    private int LookAtId;


    void Awake(){
        Application.targetFrameRate = 30;

        // A second copy destroys its own object at once, so only the first instance survives scene
        // loads.
        if (instance != null && instance.GetInstanceID() != GetInstanceID()) {
            DestroyImmediate(gameObject);
        } else {
            instance = this;
            DontDestroyOnLoad (gameObject);
        }

        MySkyBox = MyCamera.GetComponent<Skybox> ();
        PP_SecurityCamera = MyCamera.GetComponent<PP_SecurityCamera>();
        PP_Desaturate = MyCamera.GetComponent<PP_Desaturate>();
        PP_LensCircle = MyCamera.GetComponent<PP_LensCircle>();
        PP_Vignette = MyCamera.GetComponent<PP_Vignette>();
        PP_SimpleBloom = MyCamera.GetComponent<PP_SimpleBloom>();
        PP_SecurityCamera.enabled = false;
        PP_Desaturate.enabled = false;
        PP_LensCircle.enabled = false;
        PP_Vignette.enabled = false;
        PP_SimpleBloom.enabled = false;
        // "00" matches no effect, so every effect stays disabled.
        SetCamEffect ("00");
    }

    void Start (){
		_cacheCamera = MyCamera.transform;

		ShowStar ("06");
		UltimateOrbitCamera.autoRotateReverse = true;
		moving = false;
		Delta = new Vector2 (0, 0);
		PartStars.Play ();
		SetRaycast (true);
		// Runs before SetAutoRotate and SetCamMove so their speeds use the level-5 multiplier:
		// 0.05 × 0.7 = 0.035 for auto rotation and 4 × 0.7 = 2.8 for orbit speed.
		SetQLevel ("5");
		SetAutoRotate ("0.05");
		SetCamMove ("4");
		SetCamTarget ("0");
		LookAtId = 1;
		CurentShip = null;
		CurentPlanetobject = null;
		ShowShip ("01");
		ShowPlanets ("01");
	}
	
	void Update () {
		if(moving)
		{
			_cacheCamera.rotation = MyCamera.transform.rotation;

			// The distance moved since the last frame as a share of the screen's width and height,
			// so the same swipe moves the camera the same anywhere on the screen.
			Delta.x = (Touch_pos.x-Old_Touch_pos.x)/Screen.width;
			Delta.y = (Touch_pos.y-Old_Touch_pos.y)/Screen.height;
			// Keeps the sign of the last horizontal swipe: rightward gives 1 and leftward gives
			// -1. A purely vertical move leaves it unchanged.
			if(Delta.x>0 && UltimateOrbitCamera.autoRotateReverseValue==-1){UltimateOrbitCamera.autoRotateReverseValue = 1;}
			if(Delta.x<0 && UltimateOrbitCamera.autoRotateReverseValue==1){UltimateOrbitCamera.autoRotateReverseValue = -1;}

			UltimateOrbitCamera.MdeltaPosition = Delta;
			Old_Touch_pos = Touch_pos;
			// A frame with no new position since the last one gives a zero delta, which ends the
			// drag and clears the orbit input.
			if(Delta.x == 0 && Delta.y == 0){moving = false;UltimateOrbitCamera.MdeltaPosition.x=0;UltimateOrbitCamera.MdeltaPosition.y=0;}
		}else{UltimateOrbitCamera.MdeltaPosition.x=0;UltimateOrbitCamera.MdeltaPosition.y=0;}

        // Uses the absolute y and x components of the rotation quaternion, not angles. Raycasting
        // is on only while |y| is in (0.75, 0.95) and |x| is in (0, 1.2), and only changes when
        // its state differs and a star exists.
        curRot = _cacheCamera.rotation.y;
        curRotZ = _cacheCamera.rotation.x;
        if (curRot<0){curRot=-1*curRot;}
        if (curRotZ<0){curRotZ=-1*curRotZ;}
		if (curRot>0.75f && curRot<0.95f && curRotZ>0 && curRotZ<1.2f) {
			if (FlareRaycast == false) {
				if (CurentStarGameobject != null) {
					SetRaycast (true);
				}
			}
		} else {
			if (FlareRaycast == true) {
				if (CurentStarGameobject != null) {
					SetRaycast (false);
				}
			}
		}
	}
    static bool FlareRaycast = true;
    /// <summary>
    /// When off, the fixed step stretches to 10 s so physics steps become rare. FlareRaycast is
    /// updated only when a flare exists, but the time settings always change.
    /// </summary>
    public static void SetRaycast(bool opt)
    {
		if (opt==true) {
			Time.fixedDeltaTime = 0.02f;
			Time.maximumDeltaTime = 0.3333333f;
			if (MyFlare){ 
				FlareRaycast = true;
				MyFlare.RaycastPhysics = true;
			}
		} else {
			Time.fixedDeltaTime = 10f;
			Time.maximumDeltaTime = 10f;
			if (MyFlare){
				FlareRaycast = false;
				MyFlare.RaycastPhysics = false;
			}
		}
	}

    public void SetCamTarget(string opt)
    {
        if (opt == "0"){
			UltimateOrbitCamera.target = CamTargets [0];
			minCAM = 75;
			maxCAM = 150;
			step = 25;
        }
        else{
			UltimateOrbitCamera.target = CamTargets [1];
			minCAM = 75;
			maxCAM = 150;
			step = 25;
        }
		// Makes min and max equal to fix the orbit distance: 75 + 25 gives 100 for both.
		UltimateOrbitCamera.minDistance = minCAM;
		UltimateOrbitCamera.minDistance += step;
		UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;
    }

    public void SetQLevel(string opt)
    {
        // For "5" the cap is 50 fps and zoom speed becomes 0.01 × 0.7 = 0.007. Only "7" turns on
        // vSync.
        if (opt == "1"){ QualitySettings.vSyncCount = 0; Application.targetFrameRate = 30;FpsMultipier = 1.16f;}
        if (opt == "3"){ QualitySettings.vSyncCount = 0; Application.targetFrameRate = 40;FpsMultipier = 0.87f;}
        if (opt == "5"){ QualitySettings.vSyncCount = 0; Application.targetFrameRate = 50;FpsMultipier = 0.7f;}
        if (opt == "6"){ QualitySettings.vSyncCount = 0; Application.targetFrameRate = 60;FpsMultipier = 0.7f;}
        if (opt == "7"){ QualitySettings.vSyncCount = 1; Application.targetFrameRate = 60;FpsMultipier = 0.6f;}
		// The same zoom speed as SetCamMove sets; unknown levels keep the previous multiplier.
		UltimateOrbitCamera.zoomSpeed = 0.01f*FpsMultipier;
    }

   /// <summary>
   /// Expects "r,z": r of "0" or "1" sets the auto-rotate direction, and z of "0" zooms in one step
   /// while "1" zooms out. With step 25, a distance of 100 cannot go in (75 is not above 75) and
   /// 125 cannot go out (150 is not below 150). Fewer than two parts throws
   /// IndexOutOfRangeException.
   /// </summary>
   public void MoveCamera(string swipe)
   {
	   string[] digits = swipe.Split(',');

	   if(digits[0]=="0"){
			UltimateOrbitCamera.autoRotateReverse = false;
	   }
	   if(digits[0]=="1"){
			UltimateOrbitCamera.autoRotateReverse = true;
	   }

	   if(digits[1]=="0" && UltimateOrbitCamera.distance-step>minCAM){
			UltimateOrbitCamera.minDistance -= step;
			UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;
       }
	   if(digits[1]=="1" && UltimateOrbitCamera.distance+step<maxCAM){
			UltimateOrbitCamera.minDistance += step;
			UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;
	   }
   }

   public void SetCamEffect(string opt)
   {
        // All effects are reset first, so at most one is active and an unknown option leaves all
        // off.
        PP_SecurityCamera.enabled = false;
        PP_LensCircle.enabled = false;
        PP_Vignette.enabled = false;
        PP_SimpleBloom.enabled = false;
        PP_Desaturate.enabled = false;
		if (opt=="00"){}
        if (opt=="01"){PP_SecurityCamera.enabled = true;}
        if (opt=="02"){PP_LensCircle.enabled = true;}
        if (opt=="03"){PP_Vignette.enabled = true;}
        if (opt=="04"){PP_SimpleBloom.enabled = true;}
        if (opt=="05"){PP_Desaturate.enabled = true;PP_Desaturate.amount =0.25f;}
        if (opt=="06"){PP_Desaturate.enabled = true;PP_Desaturate.amount =0.50f;}
        if (opt=="07"){PP_Desaturate.enabled = true;PP_Desaturate.amount =1.00f;}

    }
    

	/// <summary>
	/// Takes "x,y" in pixels and flips y against Screen.height: "200,100" on an 800-pixel-high
	/// screen gives (200, 700).
	/// </summary>
	private void SendTouchXY(string xy)
	{   
		string[] digits = xy.Split(',');
		Touch_pos = new Vector2(float.Parse(digits[0], CultureInfo.InvariantCulture),Screen.height-float.Parse(digits[1], CultureInfo.InvariantCulture));
		// Only a drag's first point resets the old position, so the drag does not jump from where
		// the last one ended.
		if(!moving){Old_Touch_pos = Touch_pos;}
		moving = true;
	}

    /// <summary>
    /// Any value other than "yes" disables both cameras and sets timeScale to 0.
    /// </summary>
    public void SetCamActive(string opt)
    {
        if (opt == "yes")
        {
            MyCamera.enabled=true;
		    ProFlareCamera.enabled = true;
			Time.timeScale = 1;
        }
        else
        {
            MyCamera.enabled = false;
		    ProFlareCamera.enabled = false;
			Time.timeScale = 0;
        }
    }


	/// <summary>
	/// Any value other than 0 selects the ship view in ArangeAll.
	/// </summary>
	public void CameraLookAt(string opt){LookAtId = int.Parse(opt);ArangeAll();}

	public void ShowShip(string opt)
    {
		// The prefab is reloaded only when the id changes.
		if(ShipId!=int.Parse(opt)){
			ShipId = int.Parse (opt);
			if(CurentShip != null){Destroy(CurentShip);}
			if(ShipId==0){
				CurentShip = Instantiate(Resources.Load("Prefabs/X00-NoShip", typeof(GameObject))) as GameObject;
                CurentShip.transform.position = new Vector3(100, 25, -300);
			}
			if(ShipId==1){
				CurentShip = Instantiate(Resources.Load("Prefabs/X01-capsule_Static", typeof(GameObject))) as GameObject;
                CurentShip.transform.position = new Vector3(100, 20, -311);
            }
			if(ShipId==2){
				CurentShip = Instantiate(Resources.Load("Prefabs/X02-capsule_Anim", typeof(GameObject))) as GameObject;
                CurentShip.transform.position = new Vector3(100, 20, -311);
            }
			if(ShipId==3){
				CurentShip = Instantiate(Resources.Load("Prefabs/X03-GC1_prefab", typeof(GameObject))) as GameObject;
                CurentShip.transform.position = new Vector3(101, 25, -300);
            }
		}
		// Always returns to the ship view, even when the id did not change.
		CameraLookAt("01");
        // Releases loaded assets that nothing references any more, such as a destroyed ship's
        // prefab.
        Resources.UnloadUnusedAssets();
	}

	public void ShowPlanets(string opt)
    {
		if(PlanetId!=int.Parse(opt)){
			PlanetId=int.Parse(opt);
			if(CurentPlanetobject != null) { Destroy(CurentPlanetobject); }
			if(PlanetId==0){
				CurentPlanetobject = Instantiate(Resources.Load("Prefabs/P00-NoPlanet", typeof(GameObject))) as GameObject;
			}
			if(PlanetId==1){
				CurentPlanetobject = Instantiate(Resources.Load("Prefabs/P01-Earth", typeof(GameObject))) as GameObject;
			}
			if(PlanetId==2){
				CurentPlanetobject = Instantiate(Resources.Load("Prefabs/P02-CrackPlanet_prefab", typeof(GameObject))) as GameObject;
			}
			if(PlanetId==3){
				CurentPlanetobject = Instantiate(Resources.Load("Prefabs/P03-RingPlanet", typeof(GameObject))) as GameObject;
			}
			ArangeAll();
		}
		ArangeAll();
	    Resources.UnloadUnusedAssets();
     }

    /// <summary>
    /// View 0 puts the planet at scale 25 at (100, 26, -300), where the ships sit, and hides the
    /// ship and its children. Any other view puts the planet at scale 100 at (-70, 25, -550) and
    /// shows the ship.
    /// </summary>
    void ArangeAll()
    {
		if(LookAtId==0){
            if (CurentPlanetobject)
            {   
                CurentPlanetobject.transform.localScale = new Vector3(25, 25, 25); 
                CurentPlanetobject.transform.position = new Vector3(100, 26, -300);
            }
            if (CurentShip){
				SetActiveRecursively(CurentShip,false);
            }
		}else{
            if (CurentPlanetobject)
            {
                CurentPlanetobject.transform.localScale = new Vector3(100, 100, 100);
                CurentPlanetobject.transform.position = new Vector3(-70, 25, -550);
            }
            if (CurentShip){
				SetActiveRecursively(CurentShip,true);
            }
		}
        Resources.UnloadUnusedAssets();
    }

	public void ShowNebula(string opt)
    {
        if (NebulaId != int.Parse(opt)){
			NebulaId = int.Parse(opt);
			// Instantiate gives a material copy, so the previous copy can be destroyed once the
			// new one is assigned.
			OldSkyBox = NewSkyBox;
            StartCoroutine(Loading());
			if(NebulaId==0){NewSkyBox = Instantiate(Resources.Load("SkyBox/Dark_Nebula")) as Material;}
			if(NebulaId==1){NewSkyBox = Instantiate(Resources.Load("SkyBox/Green_nebula")) as Material;}
			if(NebulaId==2){NewSkyBox = Instantiate(Resources.Load("SkyBox/HD_BLUE")) as Material;}
			if(NebulaId==3){NewSkyBox = Instantiate(Resources.Load("SkyBox/SkyboxPurpleNebula_Material")) as Material;}
			if(NebulaId==4){NewSkyBox = Instantiate(Resources.Load("SkyBox/SpaceBoxHD_Tinale")) as Material;}
			if(NebulaId==5){NewSkyBox = Instantiate(Resources.Load("SkyBox/QHD_BLUE")) as Material;}
			MySkyBox.material = NewSkyBox;
			Destroy(OldSkyBox);
            OldSkyBox = null;
		}
        Resources.UnloadUnusedAssets();
	}

	public void ShowStar(string opt)
    {
		if(StarId!=int.Parse(opt)){
			StarId = int.Parse (opt);
			if(CurentStarGameobject != null){Destroy(CurentStarGameobject);}
			if(StarId==0){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/00-NoStar", typeof(GameObject))) as GameObject;
			}
			if(StarId==1){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/01-AlienSun", typeof(GameObject))) as GameObject;
			}
			if(StarId==2){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/02-DistantSun", typeof(GameObject))) as GameObject;
			}
			if(StarId==3){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/03-LastSunSet", typeof(GameObject))) as GameObject;
			}
			if(StarId==4){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/04-IceWorld", typeof(GameObject))) as GameObject;
			}
			if(StarId==5){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/05-SpaceSun", typeof(GameObject))) as GameObject;
			}
			if(StarId==6){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/06-TriSun", typeof(GameObject))) as GameObject;
			}
			if(StarId==7){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/07-CoboltFlare", typeof(GameObject))) as GameObject;
			}
			if(StarId==8){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/08-SharpGlow", typeof(GameObject))) as GameObject;
			}
			if(StarId==9){
				CurentStarGameobject = Instantiate(Resources.Load("Stars/09-CreepyGreen", typeof(GameObject))) as GameObject;
			}
            
            // Every star goes to the same point, and its ProFlare becomes MyFlare before
            // raycasting is switched back on.
            CurentStarGameobject.transform.position = new Vector3(-160, 100, -440);
            MyFlare = CurentStarGameobject.GetComponent<ProFlare>();

			SetRaycast (true);
		}
        Resources.UnloadUnusedAssets();
    }

    public void ShowStars(string opt)
    {
        if (opt == "no") { PartStars.Stop(); } else { PartStars.Play(); }
        Resources.UnloadUnusedAssets();
    }

	public void SetAutoRotate(string opt)
    {
		// Uses the multiplier current at this call, so a later quality change does not rescale it
		// until this runs again.
		AutorotateSpeed = float.Parse(opt, CultureInfo.InvariantCulture);
		UltimateOrbitCamera.autoRotateOn = true;
		UltimateOrbitCamera.autoRotateSpeed = AutorotateSpeed*FpsMultipier;
    }

    public void ShowLoading(string opt)
    {
        LoadingPlane.SetActive(true);
        StartCoroutine(Loading());
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so while timeScale is 0 the plane stays visible.
    /// </summary>
    IEnumerator Loading()
    {
        yield return new WaitForSeconds(1.5f);
        LoadingPlane.SetActive(false);
    }

	public void SetCamMove(string opt)
    {
        float moveSpeed = float.Parse(opt, CultureInfo.InvariantCulture);
		UltimateOrbitCamera.xSpeed = moveSpeed*FpsMultipier;
		UltimateOrbitCamera.ySpeed = moveSpeed*FpsMultipier;
		UltimateOrbitCamera.zoomSpeed = 0.01f*FpsMultipier;
	}

    /// <summary>
    /// Walks the hierarchy depth-first, setting every descendant as well as the root.
    /// </summary>
    public void SetActiveRecursively(GameObject rootObject, bool active)
    {
		rootObject.SetActive(active);
		foreach (Transform childTransform in rootObject.transform) {
			SetActiveRecursively(childTransform.gameObject, active);
		}
	}

}
