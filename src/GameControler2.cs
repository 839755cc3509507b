/*
 * Runs as a single persistent component that takes string commands and uses them to drive an orbit
 * camera, frame-rate and texture quality, camera post-effects, particle systems and which scene
 * objects are shown. Touch positions arrive through SendTouchXY, which sets moving; Update turns
 * the change in position since the last frame into a screen-fraction delta for the orbit camera.
 * FpsMultipier, set by SetQLevel, only scales speeds that SetAutoRotate and SetCamMove set after
 * it changes, so call order matters. The Show methods hide the object at the stored index and then
 * show the requested one.
 */
using UnityEngine;
using System.Globalization;

public class GameControler2 : MonoBehaviour
{
	//================================
	//Game Controler
	//================================
	private static GameControler2 instance;
    /// <summary>
    /// Zoom limits and zoom step for the orbit camera; SetCamTarget overwrites all three with its
    /// own values.
    /// </summary>
    public int minCAM = 20;
    public int maxCAM = 50;
    public int step = 10;	
	
    public Camera MyCamera;
    public Camera ProFlareCamera;
    private Transform _cacheCameraContainer;
	
	//===SWIPE CAM
	private Quaternion targetRotation;
	
	//===ECO CAM		
	public UltimateOrbitCamera UltimateOrbitCamera;
	public Transform[] CamTargets;


	//SPACE SETUP
	public GameObject[] SpaceShip;
	/// <summary>
	/// Each Current* string holds an index into its array, and the matching Show method parses it
	/// to find the object to hide.
	/// </summary>
	public string CurrentShip = "0";
	private int ShipId;

	public GameObject[] SpacePlanets;
	public string CurrentPlanet = "1";
	private int PlanetId;

	public GameObject[] SpacePlanets2;
	public string CurrentPlanet2 = "1";
	private int PlanetId2;

	public GameObject[] SpaceNebula;
	public string CurrentNebula = "0";
	private int NebulaId;

	public GameObject[] SpaceStar;
	public string CurrentStar = "0";
	private int StarId;
	
	public ParticleSystem PartStars;
    public ParticleSystem PartFog;
	
	//--Touch
	public Vector2 Touch_pos;
    private Vector2 Old_Touch_pos;	
	private Vector2 Delta;
	
	//--Switch
	private bool moving;

	//---SPEED SETUP
	private float AutorotateSpeed;
	private float CamSpeed;

	//-- FPS MULTIPLIER
	public string Qlevel;
	/// <summary>
	/// SetQLevel sets this from 1.45 at 24 fps down to 0.6 at 60 fps.
	/// </summary>
	private float FpsMultipier = 1.0f;

	//=Space Box References=
	public SpaceBoxST SpaceBoxST;
	
	//-- Cam Effect
	private Aubergine.PP_SecurityCamera PP_SecurityCamera;
	private Aubergine.PP_Desaturate PP_Desaturate;
	private Aubergine.PP_LensCircle PP_LensCircle;
	private Aubergine.PP_Vignette PP_Vignette;
	private Aubergine.PP_SimpleBloom PP_SimpleBloom;	

    public static GameControler2 Instance
    {
        get
        {
            // If no instance exists yet, a new GameObject carrying this component is created and
            // returned.
            if (instance == null)
                instance = new GameObject("##GameControler").AddComponent<GameControler2> ();
 
            return instance;
             
        }
    }    

void Awake()
{

	// Startup frame rate; SetQLevel can change it later.
	Application.targetFrameRate = 30;
      
 
        // A second copy destroys its own object and returns before it can take over the instance
        // or cache effects.
        if (instance && instance.GetInstanceID () != GetInstanceID ())
        {
            DestroyImmediate(gameObject);
            return;
        }
 
        // Make this the instance
        instance = this;
 
        // And make sure it persists. If another active object with duplicate behavior arises, it
        // will be destroyed by Unity.
        DontDestroyOnLoad(gameObject);

        // The effect components are looked up once on MyCamera, and SetCamEffect toggles these
        // cached references.
        PP_SecurityCamera = MyCamera.GetComponent<Aubergine.PP_SecurityCamera>();
        PP_Desaturate = MyCamera.GetComponent<Aubergine.PP_Desaturate>();
        PP_LensCircle = MyCamera.GetComponent<Aubergine.PP_LensCircle>();
        PP_Vignette = MyCamera.GetComponent<Aubergine.PP_Vignette>();
        PP_SimpleBloom = MyCamera.GetComponent<Aubergine.PP_SimpleBloom>();
}


	void Start () 
	{

		// Each Show call here hides and then re-shows the stored index, so that object ends up
		// active and the others in its array are left as they are.
		SetCamTarget("1");
		ShowShip (CurrentShip);
		ShowPlanets (CurrentPlanet);
		ShowNebula (CurrentNebula);
		ShowStar (CurrentStar);

		UltimateOrbitCamera.autoRotateReverse = true;
		 moving = false;
		Delta = new Vector2(0, 0);
	}

	private static bool camStatus = true;

	void Update () 
	{
       if (moving)
        {
            // This is the distance moved since the last frame as a share of the screen. For example,
            // x going from 200 to 250 on an 800 pixel wide screen gives 0.0625, and its sign sets the
            // auto-rotate direction.
            Delta.x = (Touch_pos.x - Old_Touch_pos.x) / Screen.width;
            Delta.y = (Touch_pos.y - Old_Touch_pos.y) / Screen.height;
			// The direction only flips when the sign of the horizontal movement changes; a zero
			// Delta.x leaves it as it is.
			if(Delta.x > 0 && UltimateOrbitCamera.autoRotateReverseValue == -1)
			{
			UltimateOrbitCamera.autoRotateReverseValue = 1;				
			}
			
			if(Delta.x < 0 && UltimateOrbitCamera.autoRotateReverseValue == 1)
			{
			UltimateOrbitCamera.autoRotateReverseValue = -1;				
			}			
		   UltimateOrbitCamera.MdeltaPosition = Delta;
		   // Storing the position now means the next frame measures only new movement.
		   Old_Touch_pos = Touch_pos;
			
		//-----------------------------
        //End Moving camera swipe
			if(Delta.x == 0 && Delta.y == 0)
			{
			  moving = false;
			 UltimateOrbitCamera.MdeltaPosition.x = 0;
			 UltimateOrbitCamera.MdeltaPosition.y = 0;		
			}
		//-----------------------------
		}
		else
		{
			UltimateOrbitCamera.MdeltaPosition.x = 0;
			UltimateOrbitCamera.MdeltaPosition.y = 0;
		}
	}
	
	/// <summary>
	/// "0" orbits CamTargets[0] within 12 to 30 in steps of 6; any other string orbits
	/// CamTargets[1] within 250 to 475 in steps of 75. Min and max distance are then both set to
	/// minCAM + step, which pins the orbit distance, so "0" starts at 18.
	/// </summary>
	public void SetCamTarget(string opt)
	{

		if(opt == "0")
		{
			UltimateOrbitCamera.target = CamTargets[0];
			  minCAM = 12;
			  maxCAM = 30;
			  step = 6;			
		}
		else
		{
			UltimateOrbitCamera.target = CamTargets[1];
			  minCAM = 250;
			  maxCAM = 475;
			  step = 75;		
		}
			UltimateOrbitCamera.minDistance = minCAM;
			UltimateOrbitCamera.minDistance += step;	
			UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;
	}
	
	/// <summary>
	/// Only "0" to "6" have an effect, and only "6" turns vSync on; any other string changes
	/// nothing.
	/// </summary>
	public void SetQLevel(string opt)
	{
		if(opt == "0")
		{
		 QualitySettings.vSyncCount = 0;
		 Application.targetFrameRate= 24;
		 FpsMultipier = 1.45f;
		}
		if(opt == "1")
		{
		 QualitySettings.vSyncCount = 0;
		 Application.targetFrameRate = 30;
		 FpsMultipier = 1.16f;
		}
		if(opt == "2")
		{
		 QualitySettings.vSyncCount = 0;
		 Application.targetFrameRate= 35;
		 FpsMultipier = 1.0f;
		}
		if(opt == "3")
		{
		 QualitySettings.vSyncCount = 0;
		 Application.targetFrameRate = 40;
		 FpsMultipier = 0.87f;
		}
		if(opt == "4")
		{
		 QualitySettings.vSyncCount = 0;
		 Application.targetFrameRate = 45;
		 FpsMultipier = 0.77f;
		}
		if(opt == "5")
		{
		 QualitySettings.vSyncCount = 0;
		 Application.targetFrameRate = 50;
		 FpsMultipier = 0.70f;
		}
		if(opt == "6")
		{
		 QualitySettings.vSyncCount = 1;
		 Application.targetFrameRate = 60;
		 FpsMultipier = 0.6f;
		}
	}
	
	public void SetQTex(string opt)
	{
		if(opt == "0")//Low
		{
      		// A limit of 1 drops the top mip level, so textures load at half resolution.
      		QualitySettings.masterTextureLimit = 1;
		}
		if(opt == "1")//High
		{
      		QualitySettings.masterTextureLimit = 0;
		}
	}
	
	public void ActivatePH(string opt)
	{
		// Strings other than "0" and "1" are ignored.
		if(opt == "0")
		{
		GameControler.SetRaycast(false);
		}
		if(opt == "1")
		{
		GameControler.SetRaycast(true);
		}
	}
	
	public void MoveCamera(string swipe)
	{
		// The format is "direction,zoom", for example "1,0". A string with no comma has no
		// digits[1], so the zoom check throws.
		string[] digits = swipe.Split(","[0]);
		
		//Set rotation direction
		if(digits[0] == "0")
		{
		UltimateOrbitCamera.autoRotateReverse = false;
		}
		if(digits[0] == "1")
		{
		UltimateOrbitCamera.autoRotateReverse = true;
		}
		
		//Zoom in or out
		if(digits[1] == "0" && UltimateOrbitCamera.distance - step > minCAM)
		{
		UltimateOrbitCamera.minDistance = UltimateOrbitCamera.minDistance - step;
		UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;			
		}
		if(digits[1] == "1" && UltimateOrbitCamera.distance + step < maxCAM)
		{
		UltimateOrbitCamera.minDistance = UltimateOrbitCamera.minDistance + step;
		UltimateOrbitCamera.maxDistance = UltimateOrbitCamera.minDistance;
		}
	}
	
	public void SetCamEffect(string opt)
	{
		// Every effect is switched off first, so at most one stays on and an unknown code leaves
		// all of them off.
		PP_SecurityCamera.enabled = false;
		PP_LensCircle.enabled  = false;
		PP_Vignette.enabled  = false;
		PP_SimpleBloom.enabled  = false;
		PP_Desaturate.enabled  = false;		
		if(opt == "00")//none
		{
		}
		if(opt == "01")//Security Cam
		{
		PP_SecurityCamera.enabled = true;	
		}
		if(opt == "02")//Circle Radar
		{
		PP_LensCircle.enabled = true;
		}
		if(opt == "03")//Vignette
		{
		PP_Vignette.enabled = true;
		}
		if(opt == "04")//Bloom
		{
		PP_SimpleBloom.enabled = true;		
		}
		if(opt == "05")//B&W
		{
		PP_Desaturate.enabled = true;
		PP_Desaturate.amount = 0.25f;			
		}
		if(opt == "06")//B&W
		{
		PP_Desaturate.enabled = true;
		PP_Desaturate.amount = 0.50f;			
		}
		if(opt == "07")//B&W
		{
		PP_Desaturate.enabled = true;
		PP_Desaturate.amount = 1.00f;			
		}
	}	
	
	//=========
	//--Move Camera
	//=========	
	private void SendTouchXY(string xy)
    {
		
		// Takes "x,y" in invariant culture and flips y by subtracting it from Screen.height, so y
		// = 100 on an 800-pixel screen becomes 700.
		string[] TouchXY = xy.Split(","[0]);
		Touch_pos = new Vector2(float.Parse(TouchXY[0], CultureInfo.InvariantCulture), Screen.height - float.Parse(TouchXY[1], CultureInfo.InvariantCulture));
        // When a swipe starts, the old position is set to the new one.
        if (!moving)
        {
            Old_Touch_pos = Touch_pos;
        }
        moving = true;
	}
	
	//======
	//Set Cam Active
	//======	
	public void SetCamActive(string opt)
	{
        // Any string other than "yes" disables both cameras and sets timeScale to 0, which makes
        // Time.deltaTime zero for motion that depends on it.
        if (opt == "yes")
        {
			MyCamera.enabled = true;
			ProFlareCamera.enabled = true;
			Time.timeScale = 1f;
		}
		else
		{
			MyCamera.enabled = false;
			ProFlareCamera.enabled = false;
			Time.timeScale = 0f;
		}
	}	
	
	//=========
	//ShowShip
	//=========
	public void ShowShip(string opt)
	{
		// A non-numeric string throws before anything changes. An index past the array throws only
		// after the old ship is hidden, and CurrentShip keeps its old value.
		ShipId = int.Parse(opt);
			SetActiveRecursively(SpaceShip[ int.Parse (CurrentShip)] , false);
			SetActiveRecursively(SpaceShip[ShipId] , true);    
			CurrentShip = ShipId.ToString();
	}
	
	//=========
	//ShowPlanets
	//=========
	public void ShowPlanets(string opt)
	{
		// This follows the same hide-then-show pattern as ShowShip, as do ShowPlanets2, ShowNebula
		// and ShowStar.
		PlanetId = int.Parse(opt);
			SetActiveRecursively(SpacePlanets[ int.Parse (CurrentPlanet)] , false);
			SetActiveRecursively(SpacePlanets[PlanetId] , true);    
			CurrentPlanet = PlanetId.ToString();
	}
	
		//=========
	//ShowPlanets2
	//=========
	public void ShowPlanets2(string opt)
	{
		PlanetId2 = int.Parse(opt);
			SetActiveRecursively(SpacePlanets2[ int.Parse (CurrentPlanet2)] , false);
			SetActiveRecursively(SpacePlanets2[PlanetId2] , true);    
			CurrentPlanet2 = PlanetId2.ToString();
	}	
	
	//=========
	//ShowNebula
	//=========
	public void ShowNebula(string opt)
	{
		NebulaId = int.Parse(opt);
			SetActiveRecursively(SpaceNebula[ int.Parse (CurrentNebula)] , false);
			SetActiveRecursively(SpaceNebula[NebulaId] , true);    
			CurrentNebula = NebulaId.ToString();
	}
	
	//=========
	//ShowStar
	//=========
	public void ShowStar(string opt)
	{
		StarId = int.Parse(opt);
			SetActiveRecursively(SpaceStar[ int.Parse (CurrentStar)] , false);
			SetActiveRecursively(SpaceStar[StarId] , true);    
			CurrentStar = StarId.ToString();
	}
	
	//=========
	//ShowStars
	//=========
	public void ShowStars(string opt)
	{
        // Any string other than "no" plays the particle system.
        if (opt == "no")
        {
		PartStars.Stop();
		}
		else
		{
		PartStars.Play ();	
		}
	}
	
	//=========
	//ShowFog
	//=========
	public void ShowFog(string opt)
	{
        if (opt == "no")
        {
		PartFog.Stop();
		}
		else
		{
		PartFog.Play ();	
		}
	}

	//Deactivate Space Objects
    public void SetActiveRecursively(GameObject rootObject, bool active)
    {
        // Each descendant is set explicitly, depth-first, so its own active flag changes as well,
        // not just the root's.
        rootObject.SetActive(active);
        foreach (Transform childTransform in rootObject.transform)
        {
            SetActiveRecursively(childTransform.gameObject, active);
        }
    }

//Rotation Speed
	public void SetAutoRotate(string opt)
	{
		// The speed is scaled at the moment of this call, so "10" after quality level "0" gives
		// 14.5, and auto-rotation is switched on.
		AutorotateSpeed = float.Parse(opt, CultureInfo.InvariantCulture);
		UltimateOrbitCamera.autoRotateOn = true;
		UltimateOrbitCamera.autoRotateSpeed = AutorotateSpeed * FpsMultipier;	

	}
	
//CAM Speed
	public void SetCamMove(string opt)
	{
		// "2" after quality level "6" gives x and y speeds of 1.2 and a zoom speed of 0.006.
		float moveSpeed = float.Parse(opt, CultureInfo.InvariantCulture);
		UltimateOrbitCamera.xSpeed = moveSpeed * FpsMultipier;
		UltimateOrbitCamera.ySpeed = moveSpeed * FpsMultipier;		
		UltimateOrbitCamera.zoomSpeed = 0.01f * FpsMultipier;
	}	
}
