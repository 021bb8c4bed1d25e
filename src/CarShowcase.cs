/*
 * Shows one car model on a spawn point and lets the player spin the camera around it. ShowCar
 * spawns or reuses the model from CarManager data and sets its paint, decal, plate and front flare
 * position, while the SetCurrentCar methods restyle the shown model in place. Drag input arrives
 * through Pressed, Dragged and Released, which feed rotationSpeed. Update turns the active camera
 * pivot by that speed, clamps the angles, decays the speed and writes the tier-based field of
 * view. SetForDealer or SetForCustomize picks the pivot and camera that Update reads, so one of
 * them has to run first.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class CarShowcase : MonoBehaviour {
    public bool isFocused;

	public Transform cameraPivot;
	public Transform cameraPivot2;
	/// <summary>
	/// Active pivot that Update rotates; SetForDealer and SetForCustomize swap it and deactivate
	/// the previous one.
	/// </summary>
	public Transform currentCameraPivot;

    public float minCameraDistance, maxCameraDistance;

	public float minCameraXRot = -15f;
	public float maxCameraXRot = 15f;
	public float minCameraYRot = -15f;
	public float maxCameraYRot = 15f;

	/// <summary>
	/// When true, the yaw is clamped to minCameraYRot..maxCameraYRot; otherwise it turns without
	/// limit.
	/// </summary>
	public bool yRotClamped;

	public float rotationSpeedFactor = 1f;

    Vector2 lastTouchPosition;
    /// <summary>
    /// Angular speed in degrees per second: x drives the pivot's y angle and y drives its z angle.
    /// Dragged adds to it and Update decays it every frame.
    /// </summary>
    public Vector2 rotationSpeed;

	/// <summary>
	/// Per-frame multiplier applied to rotationSpeed while the showcase is not held; while held,
	/// Update uses 0.8 instead.
	/// </summary>
	public float rotationDrag = 0.99f;

	bool isHeld = false;

	public Transform spawnPoint;
	CarModel model;
    string currentCarId;

    public Transform particleAnchor;

    public Transform debugQuad;

	public float defaultCarLength = 1f;
	/// <summary>
	/// currentFov is what Update writes to the camera; targetFov is the value ShowCar picks and
	/// snaps or tweens currentFov toward.
	/// </summary>
	float currentFov = 50f;
	float targetFov = 50f;

    [Header( "DealerSpawn" )]
	public Vector3 dealerSpawnPosition;
    public Vector3 dealerSpawnEulers;

    [Header( "CustomizeSpawn" )]
	public Vector3 customizeSpawnPosition;
    public Vector3 customizeSpawnEulers; 


    /// <summary>
    /// Moves the spawn point to the dealer pose and switches to cameraPivot2, turning off the
    /// previously active pivot so only one camera is live; SetForCustomize does the same with
    /// cameraPivot.
    /// </summary>
    public void SetForDealer()
    {
        spawnPoint.localPosition = dealerSpawnPosition;
        spawnPoint.localEulerAngles = dealerSpawnEulers;

        if( currentCameraPivot )
        {
            currentCameraPivot.gameObject.SetActive( false );
        }

        currentCameraPivot = cameraPivot2;
        currentCameraPivot.gameObject.SetActive( true );
        currentCamera = GetCurrentCamera();
    }

    public void SetForCustomize()
    {
		spawnPoint.localPosition = customizeSpawnPosition;
		spawnPoint.localEulerAngles = customizeSpawnEulers;

        if( currentCameraPivot )
        {
            currentCameraPivot.gameObject.SetActive( false );
        }

        currentCameraPivot = cameraPivot;
        currentCameraPivot.gameObject.SetActive( true );
        currentCamera = GetCurrentCamera();
    }

	/// <summary>
	/// Model reuse hinges on currentCarId: a different id destroys the old model and spawns a new
	/// one, while the same id only re-applies colour and decal to the existing model. With an
	/// unknown car or an empty modelId the method stops and resets currentCarId to empty, so a
	/// later call with any id spawns a fresh model.
	/// </summary>
	public void ShowCar(string carId, int colorId = 0, string decalId = PlayerCar.NoDecalId)
    {
        if( carId != currentCarId )
        {
            ClearModel();
        }

        CarData carData = CarManager.Instance.GetCar( carId );
		if( carData == null || string.IsNullOrEmpty( carData.modelId ) )
		{
            currentCarId = string.Empty;
			return;
		}
	
        if( carId != currentCarId )
        {
			model = CarModel.Spawn( carData.modelId );
        }

        if( model )
        {
            model.Setup( CarManager.Instance.GetColor(colorId), decalId, false );
            // Parenting to the spawn point and resetting the local transform makes the car take
            // whichever pose SetForDealer or SetForCustomize set.
            model.transform.parent = spawnPoint;
            model.transform.ResetLocal();

            model.SetForMenu();
            model.SetPlate( carData.tier );

            if( model.HasFrontFlares() )
            {
                // Places the flare particles relative to the car's length: a car 4.6 long gives
                // 4.6 / 2 - 2.32 + 0.3 = 0.28 on local z.
                particleAnchor.SetLocalPositionZ( model.GetLength() / 2f - 2.32f + 0.3f);
                particleAnchor.gameObject.SetActive( true );
            }
            else
            {
                particleAnchor.gameObject.SetActive( false );
            }

            // Applied after the local reset; a garageScale of 1 leaves the prefab size as it is.
            if( !Mathf.Approximately( model.garageScale, 1f ) )
            {
				model.transform.localScale *= model.garageScale;
            }

            bool tierUpdated = false;
            // Tier 4 uses maxFovGroup's field of view and every other tier uses minFovGroup's.
            // currentTier starts at -1, so the first car shown always counts as a tier change.
            if( currentTier != carData.tier )
            {
                if( carData.tier == 4 )
                {
                    targetFov = maxFovGroup.fov;
                }
                else
                {
                    targetFov = minFovGroup.fov;
                }

                currentTier = carData.tier;
                
                tierUpdated = true;
            }

            if( tierUpdated )
            {
                // The first change snaps the FOV, and later changes tween it over 0.5 s. The
                // shared tween id lets a new tier change kill a running tween before starting its
                // own, so two tweens never write currentFov at once.
                if( hasChangedFovAlready )
                {
                    DOTween.Kill( "showcaseFovTween" );
                    Tween fovTween = DOTween.To( ( float newFov ) => { currentFov = newFov; }, currentFov, targetFov, 0.5f)
                    .SetEase( Ease.InOutSine )
                    ;

                    fovTween.SetId( "showcaseFovTween" );
                }
                else
                {
                    currentFov = targetFov;
                    hasChangedFovAlready = true;
                }
            }

            currentCarId = carId;
        }
    }

    int currentTier = -1;

    /// <summary>
    /// Serializable so each group can be edited in the Inspector; ShowCar reads only the fov of
    /// each pair.
    /// </summary>
    [System.Serializable]
    public class LengthFovPair
    {
        public float length;
        public float fov;
    }

	[Header("Fov/Model Length")]
    public LengthFovPair minFovGroup;
    public LengthFovPair maxFovGroup;

	Camera currentCamera;

	public float fovChangeLength;
    bool hasChangedFovAlready;


    /// <summary>
    /// Shows the player's current car with its saved colour and decal, then applies the decal
    /// colour, which ShowCar does not take. Nothing happens when there is no current player car.
    /// </summary>
    public void ShowCurrentPlayerCar()
    {
        PlayerCar playerCar = CarManager.Instance.CurrentPlayerCar;
        if( playerCar != null )
        {
            ShowCar( playerCar.carId, playerCar.currentColorId, playerCar.GetCurrentDecalId() );
            SetCurrentCarDecalColorId( playerCar.currentDecalColorId );
        }
    }

	/// <summary>
	/// Resolves the colour through the shown car's id and an index, where SetCurrentCarColorId
	/// passes only a colour id. Like the setters below, it does nothing while no model is shown.
	/// </summary>
	public void SetCurrentCarColorIndex( int colorIndex )
	{
        if( model )
        {
            model.SetColor( CarManager.Instance.GetColor( currentCarId, colorIndex ) );
        }
	}

	public void SetCurrentCarColorId( int colorId )
	{
        if( model )
        {
            model.SetColor( CarManager.Instance.GetColor( colorId ) );
        }
	}

    public void SetCurrentCarColor( CarColorPreset color )
    {
        if( model )
        {
            model.SetColor( color );
        }
    }

	public void SetCurrentCarDecalColorId( int colorId )
	{
        if( model )
        {
			model.SetDecalColor( CarManager.Instance.GetDecalColor( colorId ) );
        }
	}

    public void SetCurrentCarDecalColor( Color color )
    {
        if( model )
        {
            model.SetDecalColor( color );
        }
    }

	public void SetCurrentCarDecal( string id )
	{
		if( model )
		{
			model.SetDecal( id );
		}
	}

    public void SetCurrentCarDecalToDefault()
    {
        if( model )
        {
            // Applies the first decal in the car's data with its default colour; a car with no
            // decals keeps its current decal.
            CarDecalData[] decals = CarManager.Instance.GetCar( currentCarId ).decals;
            if( decals.Length > 0 )
            {
                model.SetDecal( decals[ 0 ].decalId );
                model.SetDecalColor( CarManager.Instance.GetDecalColor( decals[ 0 ].defaultColorId ) );
            }
        }
    }

	public void SetCurrentCarPartGroupId( string carId, string id )
	{
		if( model )
		{
			model.SetExtraPartGroup( carId, id );
		}
	}

	/// <summary>
	/// Destroys the model, forgets its id, then unloads assets that are no longer referenced; with
	/// no model it does nothing.
	/// </summary>
	public void ClearModel()
	{
		if( model )
		{
			Destroy( model.gameObject );
			model = null;
            currentCarId = null;
			Resources.UnloadUnusedAssets();
		}
	}

	public void Pressed()
	{
		isHeld = true;
	}

	/// <summary>
	/// Adds the drag delta, scaled by rotationSpeedFactor and the frame time, to rotationSpeed;
	/// Update then turns the pivot with it and decays it.
	/// </summary>
	public void Dragged( Vector2 delta )
	{
        rotationSpeed += delta * rotationSpeedFactor * Time.deltaTime;
	}

	public void Released()
	{
		isHeld = false;
	}

	void Update()
	{
		// Angles are read back from the pivot every frame, so they come back wrapped into 0..360,
		// the form ClampAngle handles.
		var rotation = currentCameraPivot.localEulerAngles;
		rotation.y += rotationSpeed.x * Time.deltaTime;

		if( yRotClamped )
		{
			rotation.y = ClampAngle( rotation.y, minCameraYRot, maxCameraYRot );
		}

        rotation.z += rotationSpeed.y * Time.deltaTime;
		// The z angle is always clamped, using the minCameraXRot and maxCameraXRot limits.
		rotation.z = ClampAngle( rotation.z, minCameraXRot, maxCameraXRot );

		currentCameraPivot.localEulerAngles = rotation;

		// While held, the speed is cut to 80 % each frame; after release, rotationDrag sets the
		// decay.
		float factor = isHeld ? 0.8f : rotationDrag;
        rotationSpeed *= factor;

		// Once released and nearly stopped, the yaw speed eases toward 5 degrees per second so the
		// car keeps turning slowly: from 0 it reaches 0.3 after one frame, which is 6 % of the
		// gap.
		if( !isHeld && Mathf.Abs( rotationSpeed.x ) < 5f )
		{
			rotationSpeed.x = Mathf.Lerp( rotationSpeed.x, 5f, 0.06f );
		}

		// currentCamera is assigned only in SetForDealer and SetForCustomize, so one of them must
		// run before this line.
		currentCamera.fieldOfView = currentFov;
	}

	public void Focus()
	{
        isFocused = true;
	}

	public void Unfocus()
	{
        isFocused = false;
	}

	public Camera GetCurrentCamera()
	{
		// Takes the first Camera under the pivot, counting inactive ones; with none there,
		// indexing [0] throws.
		return currentCameraPivot.GetComponentsInChildren<Camera>(true)[0];
	}

	/// <summary>
	/// Names of callers that want the showcase visible; the object stays active while at least one
	/// name remains.
	/// </summary>
	List<string> activeHolders = new List<string>();

	/// <summary>
	/// Adding a holder that is already listed, or removing one that is absent, changes nothing.
	/// Example: adding "a" and "b", then removing "a" leaves "b", so the object stays active.
	/// </summary>
	public void SetActive( string holder, bool active )
	{
		if( active && !activeHolders.Contains( holder ) )
		{
			activeHolders.Add( holder );
		}
		else if( !active )
		{
			activeHolders.Remove( holder );
		}

		gameObject.SetActive( activeHolders.Count > 0 );
	}

	int activeCount;

	/// <summary>
	/// Counting variant: each true adds one and each false removes one, with a floor of zero, and
	/// the object is active while the count is above zero. It ignores activeHolders, so whichever
	/// overload ran last decides visibility.
	/// </summary>
	public void SetActive( bool active )
	{
		activeCount += active ? 1 : -1;
		if( activeCount < 0 )
		{
			activeCount = 0;
		}

		gameObject.SetActive( activeCount > 0 );
	}

	/// <summary>
	/// Clamps an angle to a range that may cross 0, working on values wrapped into 0..360. Each
	/// half folds the angle and one bound into 0..180 and flips the comparison when exactly one of
	/// them was folded. Example: angle 20 with -15..15 gives min 345 and max 15; the min test keeps
	/// 20, but 20 &lt; 15 fails, so 15 is returned. Angle 350 passes both tests and comes back as
	/// 350.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		angle = Mathf.Repeat(angle, 360);
		min = Mathf.Repeat(min, 360);
		max = Mathf.Repeat(max, 360);
		bool inverse = false;
		float tmin = min;
		float tangle = angle;
		if(min > 180)
		{
			inverse = !inverse;
			tmin -= 180;
		}
		if(angle > 180)
		{
			inverse = !inverse;
			tangle -= 180;
		}
		bool result = !inverse ? tangle > tmin : tangle < tmin;
		if(!result)
			angle = min;
		
		inverse = false;
		tangle = angle;
		float tmax = max;
		if(angle > 180)
		{
			inverse = !inverse;
			tangle -= 180;
		}
		if(max > 180)
		{
			inverse = !inverse;
			tmax -= 180;
		}
		
		result = !inverse ? tangle < tmax : tangle > tmax;
		if(!result)
			angle = max;
		return angle;
	}

    string GetTag()
    {
        return "[CarShowcase] ";
    }
}
