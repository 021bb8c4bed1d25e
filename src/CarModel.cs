/*
 * Sets up and animates one spawned vehicle model for garage menus and for races. Spawn loads the
 * prefab, and Setup applies the colour, the decal, the flare material copies and, optionally, the
 * animation data. SetForMenu or SetForRace then switches the materials. Race mode merges the body
 * materials into one shared envMaterial, loads the tier textures and creates the nitro flames.
 * After that, SetColor, SetDecal, SetDecalColor and Flash act on that one material. While in race
 * mode, Update scrolls the environment reflection each frame using the speed given to SetEnvSpeed.
 * Callers drive the wheels, body tilt, nitro and biker through the public methods.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;

public class CarModel : MonoBehaviour
{

	/// <summary>
	/// Spawn prepends prefabPath to ids that do not start with "Car"; NitroPrefabPath is the
	/// resource that SetForRace and SetExtraPartGroup spawn for each nitro slot.
	/// </summary>
	const string prefabPath = "Prefabs/";
	const string NitroPrefabPath = "NitroFlame";

	//body
	public Renderer[] colorableRenderers;

	public Transform frontWheelR;
	public Transform frontWheelL;
	public Transform backWheels;

	public Transform bodyGroup;

	/// <summary>
	/// GetLength returns this value only when it is above zero, so the default -1, and also 0, fall
	/// back to the mesh bounds.
	/// </summary>
	public float length = -1;
	public float garageScale = 1f;

	public GameObject interior;
	public GameObject glass;


	/// <summary>
	/// Degrees the wheels turn about local X in the current frame; RotateWheels(float, bool) sets
	/// it, and the same value drives the rim blur alpha.
	/// </summary>
	public float wheelRotation;

	public Vector3 bodyTilt;

	public Renderer blurRimR;
	public Renderer blurRimB;
	/// <summary>
	/// Set in Awake only when both blur rims exist; both rims then share this material instance, so
	/// one alpha change fades both.
	/// </summary>
	Material blurMaterial;
	public Transform frontWheelGroupR;
	public Transform frontWheelGroupL;

    public CarModelAnimation animData;

	/// <summary>
	/// Null until SetForRace runs; once it is set, colour, decal and flash changes go to this
	/// single shared material instead of each renderer.
	/// </summary>
	Material envMaterial;
	/// <summary>
	/// Update uses envSpeed to scroll envTimer and to scale the side reflection; both stay zero
	/// until SetEnvSpeed is called.
	/// </summary>
	float envSpeed;
    float envTimer;
    Material envCarWindowMaterial;

	bool isRace;

    public Renderer[] flares;

    public Transform driver;

    public Renderer licenseRenderer;

    /// <summary>
    /// The shader's own _EnvSidePow, read in SetForRace; Update rescales it by speed, so the
    /// reflection reaches full strength at envSpeed 50.
    /// </summary>
    float baseEnvPower;

    public Renderer flareR;
    /// <summary>
    /// The local Y angle applied to flareR in SetForRace, replacing whatever angle the menu pose
    /// used.
    /// </summary>
    public float flareGameRotationR;
    public Renderer flareL;
    public float flareGameRotationL;

	public GameObject[] nitroEffectSlots;
    /// <summary>
    /// Created only in SetForRace, so NitroEnabled, NitroDisabled and the race branch of
    /// SetExtraPartGroup expect SetForRace to have run first.
    /// </summary>
    List<ParticleSystem> nitroEffects;

    /// <summary>
    /// The part group spawned under bodyGroup by SetExtraPartGroup; it is destroyed when the next
    /// one is set.
    /// </summary>
    public Transform currentPartGroup;

    public bool noNormal;

    /// <summary>
    /// When true, SetDecal returns at once, so the prefab keeps its authored decal.
    /// </summary>
    public bool unchangeableDecal;

    public AnimationClip bikerAnim;
    public AnimationClip[] bikerAnimsIdle;
    /// <summary>
    /// Built by SpawnBiker. It holds the main clip "anim" and the idle clips "anim0", "anim1" and
    /// so on that ChangeIdleAnim picks from.
    /// </summary>
    Animation bikerAnimationComponent;
    Material bikerMaterial;

	//MonoBehaviour

	void Awake()
	{
		// Reading .material gives the renderer its own copy, so hiding the blur rim at alpha 0
		// does not change other cars that share the asset.
		if (blurRimR)
		{
			blurRimR.material.SetAlpha(0f);
			if (blurRimB)
			{
				blurMaterial = blurRimR.material;
				blurRimB.material = blurMaterial;
			}
		}
    }

	void Start()
	{
	}

	public static CarModel Spawn(string id)
	{
        // Ids starting with "Car" load from the Old folder; for example "Car07" becomes
        // "Prefabs/Old/Car07", while "Rally" becomes "Prefabs/Rally".
        string path = prefabPath + id;
        if (id.StartsWith("Car"))
            path = "Prefabs/Old/" + id;
        return CreationHelper.Spawn<CarModel>(path);
	}

    /// <summary>
    /// Minimal setup for a model that keeps its prefab colours and decal: it only adds animation
    /// data and gives the flares their own materials.
    /// </summary>
    public void Setup()
    {
        SetupAnims();

        DisconnectFlares();
    }

	/// <summary>
	/// The colour is applied before the decal; DisconnectFlares runs last whether or not animation
	/// data was requested.
	/// </summary>
	public void Setup(CarColorPreset colorPreset, string decalId, bool withAnims = false)
	{
		SetColor(colorPreset);
		SetDecal(decalId);
        if (withAnims)
            SetupAnims();

		DisconnectFlares();
	}

	public void SetColor(CarColorPreset colorPreset)
	{
		// Before SetForRace there is no envMaterial, so every material slot on every colorable
		// renderer is tinted; _SpecColor is set only where the shader has it.
		if (envMaterial)
		{
			envMaterial.color = colorPreset.bodyColor;
			if (envMaterial.HasProperty("_SpecColor"))
				envMaterial.SetColor("_SpecColor", colorPreset.specColor);
		}
		else
		{
			for (int i = 0; i < colorableRenderers.Length; i++)
			{
				Renderer r = colorableRenderers[i];
				for (int m = 0; m < r.materials.Length; m++)
				{
					Material mat = r.materials[m];
					mat.color = colorPreset.bodyColor;
					if (mat.HasProperty("_SpecColor"))
						mat.SetColor("_SpecColor", colorPreset.specColor);
				}
			}
		}
	}

    public void SetDecalColor(Color decalColor)
    {
        // Without envMaterial, only each renderer's first material (.material) gets the decal
        // colour, unlike SetColor, which covers every slot.
        if (envMaterial)
        {
            if (envMaterial.HasProperty("_DecalColor"))
                envMaterial.SetColor("_DecalColor", decalColor);
        }
        else
        {
            for (int i = 0; i < colorableRenderers.Length; i++)
            {
                Material r = colorableRenderers[i].material;
                if (r.HasProperty("_DecalColor"))
                    r.SetColor("_DecalColor", decalColor);
            }
        }
    }

	public void SetDecal(string decalId)
	{
        if (unchangeableDecal)
            return;

		// A decal counts as applicable when it names a texture or is the explicit no-decal id; any
		// other id leaves the current decal untouched.
		var decalData = CarManager.Instance.GetDecal(decalId);
		bool hasTextureName = !String.IsNullOrEmpty(decalData.textureName);

		if (hasTextureName || decalId == PlayerCar.NoDecalId)
		{
			// Race mode writes to the shared envMaterial. Otherwise only the first colorable
			// renderer receives the decal, and only if its shader has _Decal.
			if (envMaterial && envMaterial.HasProperty("_Decal"))
			{
                envMaterial.SetTexture("_Decal", decalData.GetTexture());
			}
            else if (colorableRenderers.Length > 0 && colorableRenderers[0].material.HasProperty("_Decal"))
			{
			    colorableRenderers[0].material.SetTexture("_Decal", decalData.GetTexture());
				// After the decal texture is swapped, this lets Unity release assets that nothing
				// references any more.
				Resources.UnloadUnusedAssets();
			}
		}
	}

	public void SetForRace(int tier)
	{
        // In race mode the interior is hidden, and the glass switches to the race window material,
        // which Update then animates like the body.
        if (interior)
			interior.gameObject.SetActive(false);

		if (glass)
		{
            glass.renderer.material = Resources.Load<Material>("CarWindowsRace");
			envCarWindowMaterial = glass.renderer.material;
		}

		if (colorableRenderers.Length > 0)
		{
			foreach (Renderer renderer in colorableRenderers)
			{
				// Renderers with several material slots are collapsed so that every slot uses
				// copies of the first material. The later sharedMaterial assignment then replaces
				// them all with envMaterial.
				if (renderer.materials.Length > 1)
				{
					renderer.material.name += "DC";
					var material = renderer.material;
					var materials = new Material[renderer.materials.Length];
					for (int j = 0; j < renderer.materials.Length; j++)
					{
						materials[j] = material;
					}
					renderer.materials = materials;
				}
			}

			// The first body renderer's material instance becomes the single race material for all
			// colorable renderers.
			envMaterial = colorableRenderers[0].material;
            envMaterial.shader = Shader.Find("ShaderDEV/racer404/paint_rot");
            // This must be read before _EnvSidePow is zeroed below; read later, it would capture 0
            // and Update would never bring the reflection back.
            baseEnvPower = envMaterial.GetFloat("_EnvSidePow");

			string envside = "MapSpecificTextures/env_vegas";
			string refcube = "MapSpecificTextures/ref_vegas";
			// Tiers 1 to 5 each select a map texture pair; any other tier, including 0, keeps the
			// vegas defaults, the same pair as tier 5.
			switch (tier)
			{
				case 1:
					envside = "MapSpecificTextures/env_factory";
					refcube = "MapSpecificTextures/ref_factory";
					break;
				case 2:
					envside = "MapSpecificTextures/env_ghetto";
					refcube = "MapSpecificTextures/ref_ghetto";
					break;
				case 3:
					envside = "MapSpecificTextures/env_highway";
					refcube = "MapSpecificTextures/ref_highway";
					break;
				case 4:
					envside = "MapSpecificTextures/env_chinatown";
					refcube = "MapSpecificTextures/ref_chinatown";
					break;
				case 5:
					envside = "MapSpecificTextures/env_vegas";
					refcube = "MapSpecificTextures/ref_vegas";
					break;
			}

			Texture2D envsideTex = Resources.Load<Texture2D>(envside);
			Cubemap refcubeTex = Resources.Load<Cubemap>(refcube);

			envMaterial.SetTexture("_EnvSide", envsideTex);
            envMaterial.SetTexture("_Cube", refcubeTex);
            // The side reflection starts off and grows with speed in Update; glass and biker get
            // the same textures so they match the body.
            envMaterial.SetFloat("_EnvSidePow", 0f);
            envMaterial.SetFloat("_ReflCoeff", 0.55f);

            if (envCarWindowMaterial)
            {
                envCarWindowMaterial.SetTexture("_EnvSide", envsideTex);
                envCarWindowMaterial.SetTexture("_Cube", refcubeTex);
                envCarWindowMaterial.SetFloat("_EnvSidePow", 0f);
            }

            if (bikerMaterial)
            {
                bikerMaterial.SetTexture("_EnvSide", envsideTex);
                bikerMaterial.SetFloat("_EnvSidePow", 0f);
            }

			// This assigns the shared material, so later changes to envMaterial reach every body
			// renderer at once.
			for (int i = 0; i < colorableRenderers.Length; i++)
			{
				colorableRenderers[i].sharedMaterial = envMaterial;
			}
		}

        // Only existing front flares are turned to their race angles.
        if (flareR)
            flareR.transform.SetLocalEulerY(flareGameRotationR);
        if (flareL)
            flareL.transform.SetLocalEulerY(flareGameRotationL);

        EnableDriver();

        // On decent hardware only flareR and flareL stay enabled; on older hardware every listed
        // flare is disabled.
        bool isOldDevice = !Device.IsHardwareDecent();

        foreach (var flare in flares)
        {
            if (!flare)
                continue;

			if (isOldDevice || (flare != flareR && flare != flareL))
				flare.enabled = false;
        }

		if (isOldDevice)
		{
			// On older hardware, direct children named exactly "flare" are also deactivated;
			// deeper descendants are not searched.
			foreach (Transform t in transform)
			{
				if (t.name == "flare")
				{
					t.gameObject.SetActive(false);
				}
			}
		}

		// One flame is spawned per slot. Identity local rotation makes each flame point along its
		// slot's own axis.
		nitroEffects = new List<ParticleSystem>(nitroEffectSlots.Length);

		for (int i = 0; i < nitroEffectSlots.Length; i++)
		{
			var hookSlot = nitroEffectSlots[i].transform;
            var flame = CreationHelper.SpawnLocal<ParticleSystem>(NitroPrefabPath, hookSlot);
            flame.transform.localRotation = Quaternion.identity;
            nitroEffects.Add(flame);
		}

        // Turns on the per-frame environment animation in Update.
        this.isRace = true;
	}

	public void SetForMenu()
	{
        if (driver)
            driver.gameObject.SetActive(false);

		// If the GarageCube resource is missing, materials keep their current _Cube; the driver is
		// hidden in the menu either way.
		Texture envCube = Resources.Load<Texture>("GarageCube");
		if (envCube)
		{
			for (int i = 0; i < colorableRenderers.Length; i++)
			{
				colorableRenderers[i].material.SetTexture("_Cube", envCube);
			}
		}

        // Stops Update's reflection scrolling; materials already changed by SetForRace are not
        // restored.
        isRace = false;
	}

    public bool HasFrontFlares()
    {
        return flareL || flareR;
    }

	public void SetExtraPartGroup(string carid, string id)
	{
        // The previous part group is removed even when the new id resolves to no group.
        if (currentPartGroup)
			Destroy(currentPartGroup.gameObject);

        var partGroup = CarManager.Instance.GetPartGroup(carid, id);

        if (partGroup != null)
        {
            currentPartGroup = CreationHelper.SpawnLocal<Transform>("PartGroups/" + partGroup.path, bodyGroup);
			currentPartGroup.ResetLocal();

			// Flames are rebuilt only in race mode and only when the spawned group carries a
			// CarModelPartGroup component.
			if (isRace && currentPartGroup)
			{
				var pg = currentPartGroup.GetComponent<CarModelPartGroup>();
				if (pg)
				{
					// The flames in the list, the car's own or an earlier part group's, are removed;
					// the part group's slots then replace them.
					if (nitroEffects.Count > 0)
					{
						for (int i = 0; i < nitroEffects.Count; i++)
						{
							Destroy(nitroEffects[i].gameObject);
						}
						nitroEffects.Clear();
					}

					for (int i = 0; i < pg.nitroEffectSlots.Length; i++)
					{
						var hookSlot = pg.nitroEffectSlots[i].transform;
						var flame = CreationHelper.SpawnLocal<ParticleSystem>(NitroPrefabPath, hookSlot);
						flame.transform.localRotation = Quaternion.identity;
						nitroEffects.Add(flame);
					}
				}

			}
        }		
    }

    public void EnableDriver()
    {
        if (driver)
            driver.gameObject.SetActive(true);
    }

    public void SetPlate(int tier)
    {
        if (licenseRenderer)
        {
            // Each tier shifts the plate texture down by a fifth; for example, tier 1 gives offset
            // 0 and tier 3 gives -0.4.
            licenseRenderer.material.mainTextureOffset = new Vector2(0f, -(tier - 1) * 0.2f);
        }
    }

    /// <summary>
    /// Creates the animation data as a child and binds it to this model, so the Animate methods
    /// have something to act on; they do nothing while animData is null.
    /// </summary>
    void SetupAnims()
    {
        animData = CreationHelper.SpawnLocal<CarModelAnimation>("Prefabs/ModelAnimData", transform);

        if (animData)
            animData.Init(this);
    }

	//Methods

	public float GetLength()
	{
		// Uses the first body mesh's local bounds depth when there is no override, and 4 when
		// there are no body renderers.
		if (length > 0)
			return length;

		if (colorableRenderers.Length > 0)
			return colorableRenderers[0].GetComponent<MeshFilter>().sharedMesh.bounds.size.z;

		return 4f;
	}

	void Flash()
	{
        // The flash lasts 0.4 s: 0.2 s fading to white, then 0.2 s back to the colours captured at
        // the call.
        float d = 0.2f;
        float d1 = 0.2f;

        if (envMaterial)
        {
            var m = envMaterial;
            var c = m.color;

            // The return tween is delayed by d, so it starts only after the fade to white
            // finishes; colour, specular and decal colour each get this pair.
            m.DOColor(Color.white, d);
            m.DOColor(c, d1).SetDelay(d);
            var s = m.GetColor("_SpecColor");
            m.DOColor(Color.white, "_SpecColor", d);
            m.DOColor(s, "_SpecColor", d1).SetDelay(d);
            var dc = m.GetColor("_DecalColor");
            m.DOColor(Color.white, "_DecalColor", d);
            m.DOColor(dc, "_DecalColor", d1).SetDelay(d);
        }
        else
        {
            for (int i = 0; i < colorableRenderers.Length; i++)
            {
                var m = colorableRenderers[i].material;
                var c = m.color;

                m.DOColor(Color.white, d);
                m.DOColor(c, d1).SetDelay(d);

                var s = m.GetColor("_SpecColor");
                m.DOColor(Color.white, "_SpecColor", d);
                m.DOColor(s, "_SpecColor", d1).SetDelay(d);

                var dc = m.GetColor("_DecalColor");
                m.DOColor(Color.white, "_DecalColor", d);
                m.DOColor(dc, "_DecalColor", d1).SetDelay(d);
            }
        }
	}

	private void Update()
	{
        if (isRace)
        {
            // envTimer falls by envSpeed per second. For example, envSpeed 20 at a frame time of
            // 0.02 s subtracts 0.4, which rotates the cube by -2 degrees about X.
            envTimer += Time.deltaTime * -envSpeed;
            var quat = Quaternion.Euler(envTimer * 5f, 0f, 0f);
            Matrix4x4 m = new Matrix4x4();
            m.SetTRS(Vector3.zero, quat, new Vector3(1f, 1f, 1f));

            // The side reflection scales linearly with speed up to 50; for example, envSpeed 25
            // gives half of baseEnvPower.
            float ps = baseEnvPower * Mathf.Clamp01(envSpeed / 50f);

            if (envMaterial)
            {
                envMaterial.SetMatrix("_Rotation", m);
                // Dividing the negated timer by 10 gives the shader a value that grows slowly
                // while envSpeed is positive.
                envMaterial.SetFloat("_EnvTimer", -envTimer / 10f);
                envMaterial.SetFloat("_EnvSidePow", ps);
            }
            if (envCarWindowMaterial)
            {
                envCarWindowMaterial.SetMatrix("_Rotation", m);
                envCarWindowMaterial.SetFloat("_EnvTimer", -envTimer / 10f);
                envCarWindowMaterial.SetFloat("_EnvSidePow", ps);
            }

            if (bikerMaterial)
            {
                bikerMaterial.SetFloat("_EnvTimer", -envTimer / 10f);
                // The biker's reflection is capped at 0.75 instead of using baseEnvPower.
                bikerMaterial.SetFloat("_EnvSidePow", Mathf.Clamp01(envSpeed / 50f) * 0.75f);
            }
        }
	}

	void TiltBody()
	{
		bodyGroup.localEulerAngles = bodyTilt;
	}

	public void TiltBody(Vector3 tilt)
	{
		bodyGroup.localEulerAngles = tilt;
	}

	public void MoveBodyTo(float y)
	{
        bodyGroup.SetLocalPositionY(y);
	}

	public void RotateWheels(float rotationSpeed, bool wheelspin)
	{
		// During wheelspin the wheels turn at a fixed 2777 degrees per second; otherwise
		// rotationSpeed is taken as this frame's degrees directly.
		wheelRotation = wheelspin ? 2777f * Time.deltaTime : rotationSpeed;

		RotateWheels();
		// The alpha is wheelRotation clamped to 0–70 and divided by 100. For example, 35 degrees
		// gives 0.35, and 2777 × 0.016 ≈ 44.4 gives 0.444.
		if (blurMaterial)
			blurMaterial.SetAlpha(Mathf.Clamp(wheelRotation, 0.0f, 70f) / 100f);
	}

	void RotateWheels()
	{
		// All three wheel transforms turn by the same angle about their local X axis.
		frontWheelL.Rotate(wheelRotation, 0f, 0f);
		frontWheelR.Rotate(wheelRotation, 0f, 0f);
		backWheels.Rotate(wheelRotation, 0f, 0f);
	}

	public void SetEnvSpeed(float envSpeed)
	{
		this.envSpeed = envSpeed;
	}

	public void AnimateForRevUp(float rpmProgress)
	{
        if (animData)
            animData.SetForRevUp(rpmProgress);
	}

    public void AnimateForRevDown(float rpmProgress)
    {
        if (animData)
            animData.SetForRevDown(rpmProgress);
    }

	public void AnimateForStart()
	{
        if (animData)
        {
            animData.SetForStart();
            animData.EnableBobbing();
        }
	}

	public void AnimateForGearShift()
	{
        if (animData)
            animData.SetForShift();
	}

	public void NitroEnabled()
	{
        AnimateForNitro();

		// The flames start only after the flash and body animation have been triggered.
		foreach (ParticleSystem flame in nitroEffects)
		{
			flame.Play();
		}
	}

	public void NitroDisabled()
	{
		foreach (ParticleSystem flame in nitroEffects)
		{
			flame.Stop();
		}
	}

	void AnimateForNitro()
	{
        if (animData)
            animData.SetForNitro();

		Flash();
	}

	public void EnableBodyBobbing()
	{
        if (animData)
			animData.EnableBobbing();
	}

	public void DisconnectFlares()
	{
        foreach (var flare in flares)
		{
            // Accessing .material gives each flare its own copy before the suffix is added;
            // missing flare entries are skipped.
            if (flare)
                flare.material.name += "DC";
		}
	}

	public void SpawnBiker(string type = "m")
	{
		if (bikerAnim)
		{
			// "m" selects the male biker prefab; any other value selects the BikerW prefab.
			string bikerPath = type == "m" ? "Prefabs/Biker" : "Prefabs/BikerW";
			var biker = CreationHelper.SpawnLocal(bikerPath, transform);
			biker.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			bikerAnimationComponent = biker.GetComponent<Animation>();
			bikerAnimationComponent.AddClip(bikerAnim, "anim");
			// At speed 0 the main clip holds its first frame until PlayBikerAnimation or
			// SetBikerAnimationToEnd moves it.
			bikerAnimationComponent["anim"].speed = 0.0f;
			bikerAnimationComponent.Play("anim");

			if (bikerAnimsIdle.Length > 0)
			{
				for (int i = 0; i < bikerAnimsIdle.Length; i++)
				{
					// Idle clips are keyed "anim0" up to "anim" plus one less than their count,
					// matching the keys ChangeIdleAnim builds.
					bikerAnimationComponent.AddClip(bikerAnimsIdle[i], "anim" + i);
				}
				ChangeIdleAnim();
			}

			var biker_body = biker.GetComponentInChildren<Renderer>();
			// The biker body gets its own material copy, stored in bikerMaterial so that
			// SetForRace and Update can change its reflection.
			biker_body.material.name += "DC";
			bikerMaterial = biker_body.material;
			biker_body.material = bikerMaterial;
		}
	}

    public void ChangeIdleAnim()
    {
        if (bikerAnimationComponent && bikerAnimsIdle.Length > 0)
        {
            // The integer overload excludes the upper bound, so n always indexes an existing idle
            // clip.
            int n = UnityEngine.Random.Range(0, bikerAnimsIdle.Length);
            string key = "anim" + n;
            bikerAnimationComponent[key].speed = 0.5f;
            bikerAnimationComponent.Play(key);
            // Schedules the next idle change in 2 to 2.5 s; the cycle continues until a
            // CancelInvoke in PlayBikerAnimation or SetBikerAnimationToEnd.
            this.Invoke(ChangeIdleAnim, UnityEngine.Random.Range(2f, 2.5f));
        }
    }

    public void SetBikerAnimationToEnd()
    {
        if (bikerAnimationComponent)
        {
            this.CancelInvoke(ChangeIdleAnim);
            // Stops the idle cycle and jumps the main clip to its last frame; the clip's speed is
            // left as it was.
            bikerAnimationComponent["anim"].normalizedTime = 1f;
            bikerAnimationComponent.Play("anim");
        }
    }

    public void PlayBikerAnimation()
    {
        if (bikerAnimationComponent)
        {
            this.CancelInvoke(ChangeIdleAnim);
            // Stops the idle cycle and plays the main clip at normal speed;
            // CarModelAnimation.SetForStart calls this.
            bikerAnimationComponent["anim"].speed = 1f;
            bikerAnimationComponent.Play("anim");
        }
    }

    string GetTag()
    {
        return "[CarModel] ";
    }

    string GetTag(string name)
    {
        return "[CarModel/" + name + "] ";
    }

    void Reset()
    {
        // Inactive children are included; every renderer whose name contains "Body_" becomes
        // colorable.
        colorableRenderers = GetComponentsInChildren<Renderer>(true).Where(r => r.name.Contains("Body_")).ToArray();

        frontWheelL = transform.FindChild("Wheel_L");
        frontWheelR = transform.FindChild("Wheel_R");
        backWheels = transform.FindChild("Wheel_Back");
        // The back wheel is matched under either capitalisation.
        if (!backWheels)
            backWheels = transform.FindChild("Wheel_back");

        // A BodyGroup is created at the local origin only when no such child exists.
        if (!transform.FindChild("BodyGroup"))
        {
            var bg = new GameObject("BodyGroup");
            bodyGroup = bg.transform;
            bodyGroup.parent = transform;
            bodyGroup.ResetLocal();
        }
        else
        {
            bodyGroup = transform.FindChild("BodyGroup");
        }

        if (bodyGroup)
        {

            // Interior and glass are looked up before the reparenting below, so only objects
            // already under BodyGroup are found on this pass.
            foreach (var bgc in bodyGroup.Cast<Transform>().ToArray())
            {
                if (bgc.name.Contains("Interior"))
                {
                    interior = bgc.gameObject;
                }
                else if (bgc.name.Contains("Glass"))
                {
                    glass = bgc.gameObject;
                }
            }

        }

        // The children are copied to an array first, because reparenting changes the child list
        // being iterated; everything except the wheels moves under bodyGroup.
        foreach (Transform o in transform.Cast<Transform>().ToArray())
        {
            if (!o.name.Contains("Wheel"))
                o.parent = bodyGroup;
        }
    }


}
