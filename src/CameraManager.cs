/*
 * Manages player camera state on top of the ThirdPersonCamera controller. It tracks shoot, aim,
 * scope, run and death-camera flags, and each LateUpdate it turns look input into yaw and pitch
 * and hands the matching offset preset to desiredVector. In multiplayer, aiming depends on
 * mp_WeaponManager's current gun. Sniper guns zoom the FOV and show a scope, other guns switch
 * only the offset, and both narrow the CrosshairController spread. Sensitivity comes from
 * SceneHelper or MP_SceneHelper and drops while aiming. Shoot adds a 0.05 s kick that raises
 * pitch, and setEffect swaps lookup-texture colour grading.
 */
using AdvancedInspector;
using Colorful;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	/// <summary>
	/// Accumulated yaw in degrees; y, the pitch, is overwritten from the clamped V_LookAngle at the
	/// end of each controlled frame.
	/// </summary>
	private float x;

	private float y;

	private float mouseX;

	private float mouseY;

	[Tab(TabEnum.First)]
	public Vector3 Offset_normal;

	[Tab(TabEnum.First)]
	public Vector3 Offset_aiming;

	[Tab(TabEnum.First)]
	public Vector3 Offset_inScope;

	[Tab(TabEnum.First)]
	public Vector3 Offset_running;

	[Tab(TabEnum.First)]
	public Vector3 Offset_deathCam;

	[Tab(TabEnum.First)]
	public float offsetChangeSpeed;

	[Tab(TabEnum.First)]
	public float kickOffset;

	/// <summary>
	/// Added to pitch every frame while non-zero; Shoot sets it to kickOffset and slowKick resets
	/// it to 0.
	/// </summary>
	[Tab(TabEnum.First)]
	public float kick;

	[Tab(TabEnum.First)]
	public bool isMultiplayer;

	[Tab(TabEnum.Second)]
	public Vector2 mouseSensitivity;

	[Tab(TabEnum.Second)]
	public Vector2 aimSensitivity;

	[Tab(TabEnum.Second)]
	public Vector2 touchSensitivity;

	[Tab(TabEnum.Second)]
	public Vector2 touchAimSensitivity;

	[Tab(TabEnum.First)]
	public GameObject vEffect;

	[Tab(TabEnum.Third)]
	public Texture2D aTex;

	[Tab(TabEnum.Third)]
	public Texture2D bTex;

	[Tab(TabEnum.Third)]
	public Texture2D cTex;

	/// <summary>
	/// Indexed by setEffect; index 0 turns the effect off, so entry 0 is never read.
	/// </summary>
	[Tab(TabEnum.Third)]
	public List<Texture2D> allTex;

	[Tab(TabEnum.Four)]
	public Transform camPoint;

	[Tab(TabEnum.Five)]
	public GameObject playerGO;

	[Tab(TabEnum.Five)]
	public float DefaultFOV;

	[Tab(TabEnum.Five)]
	public float aimFOV;

	[Tab(TabEnum.Five)]
	public MP_WeaponManager mp_WeaponManager;

	public float V_LookAngleThreshold = 45f;

	private float V_LookAngle;

	private ThirdPersonCamera.FreeForm _freeForm;

	private ThirdPersonCamera.CameraController camController;

	private bool _shootEnabled;

	private bool _isAimEnabled;

	private bool _isScopeEnabled;

	private bool _isRunning;

	private bool _isDeathCam;

	/// <summary>
	/// When false, HandleRotationMovement returns at once, freezing yaw, pitch and the offset
	/// preset.
	/// </summary>
	private bool canControl = true;

	private Camera _camera;

	private Colorful.LookupFilter3D _effect;

	private void Awake()
	{
		this._freeForm = base.GetComponent<ThirdPersonCamera.FreeForm>();
		this.camController = base.GetComponent<ThirdPersonCamera.CameraController>();
		this._effect = base.GetComponent<Colorful.LookupFilter3D>();
		this._camera = base.GetComponent<Camera>();
	}

	private void LateUpdate()
	{
		if (Time.timeScale > 0.1f)
		{
			this.HandleRotationMovement();
		}
	}

	public void PlayerDeath()
	{
		this.DisbaleAim();
		this.DisbaleShoot();
	}

	public void ToggleWeapon()
	{
		this.DisbaleAim();
		this.DisbaleShoot();
	}

	public void SetTarget(Transform t)
	{
		this.camController.target = t;
	}

	public void Shoot()
	{
		this.kick = this.kickOffset;
		// Each Shoot starts another instance, and any finishing instance zeroes kick. With shots
		// 0.03 s apart, the kick ends 0.05 s after the first shot.
		base.StartCoroutine("slowKick");
	}

	private IEnumerator slowKick()
	{
		yield return new WaitForSeconds(0.05f);
		this.kick = 0f;
		yield break;
	}

	public void EnableCameraController(bool val)
	{
		this.canControl = val;
		// The touch pad and shoot pad axes are switched on or off together with canControl.
		TouchControlsKit.TCKInput.SetAxisEnable("TouchPad", "Horizontal", val);
		TouchControlsKit.TCKInput.SetAxisEnable("TouchPad", "Vertical", val);
		TouchControlsKit.TCKInput.SetAxisEnable("Shoot Pad", "Horizontal", val);
		TouchControlsKit.TCKInput.SetAxisEnable("Shoot Pad", "Vertical", val);
	}

	public void EnableDeathCam(bool val)
	{
		this._isDeathCam = val;
	}

	public void EnableAim()
	{
		// In multiplayer, mp_WeaponManager and its currentGun must be assigned. Single player only
		// sets the aim flag and leaves FOV and crosshair alone.
		if (this.isMultiplayer)
		{
			// A sniper zooms to aimFOV, shows the scope overlay and sets the scope flag instead of
			// the aim flag.
			if (this.mp_WeaponManager.currentGun.isSniper)
			{
				this._camera.fieldOfView = this.aimFOV;
				CrosshairController.Instance.showSniperScope(true);
				CrosshairController.Instance.minSpread = CrosshairController.Instance.Aim_minSpreadHold;
				this._isScopeEnabled = true;
			}
			else
			{
				this._isAimEnabled = true;
				CrosshairController.Instance.minSpread = CrosshairController.Instance.Aim_minSpreadHold;
			}
			CrosshairController.Instance.maxSpread = CrosshairController.Instance.hold_MaxSpread;
		}
		else
		{
			this._isAimEnabled = true;
		}
	}

	public void DisbaleAim()
	{
		if (this.isMultiplayer)
		{
			// Uses the gun current at call time, restoring DefaultFOV and the hold minimum spread;
			// maxSpread set by EnableAim is not reset here.
			if (this.mp_WeaponManager.currentGun.isSniper)
			{
				this._camera.fieldOfView = this.DefaultFOV;
				CrosshairController.Instance.showSniperScope(false);
				CrosshairController.Instance.minSpread = CrosshairController.Instance.hold_minSpreadHold;
				this._isScopeEnabled = false;
			}
			else
			{
				this._isAimEnabled = false;
				CrosshairController.Instance.minSpread = CrosshairController.Instance.hold_minSpreadHold;
			}
		}
		else
		{
			this._isAimEnabled = false;
		}
	}

	public void EnableShoot()
	{
		this._shootEnabled = true;
	}

	public void DisbaleShoot()
	{
		this._shootEnabled = false;
	}

	public float getVerticalAngle()
	{
		return this.V_LookAngle;
	}

	public bool isAiming()
	{
		// A multiplayer sniper reports the scope flag; every other case reports the aim flag.
		return (!this.isMultiplayer || !this.mp_WeaponManager.currentGun.isSniper) ? this._isAimEnabled : this._isScopeEnabled;
	}

	public bool inDeathCam()
	{
		return this._isDeathCam;
	}

	public void ToggleAim()
	{
		// Reads mp_WeaponManager without checking isMultiplayer; HandleRotationMovement calls it
		// only when isMultiplayer is set.
		if (this.mp_WeaponManager.currentGun.isSniper)
		{
			if (!this._isScopeEnabled)
			{
				this.EnableAim();
			}
			else
			{
				this.DisbaleAim();
			}
		}
		else if (!this._isAimEnabled)
		{
			this.EnableAim();
		}
		else
		{
			this.DisbaleAim();
		}
	}

	public bool isShootEnable()
	{
		return this._shootEnabled;
	}

	public void startRun()
	{
		// Aiming is ended first, since getCameraOffset checks aiming before running and would
		// otherwise keep the aim offset.
		this.DisbaleAim();
		this._isRunning = true;
	}

	public void endRun()
	{
		this._isRunning = false;
	}

	public void setEffect(int i)
	{
		// 0 switches grading off; any other i uses allTex[i], which must be within the list.
		if (i == 0)
		{
			this._effect.enabled = false;
			this._effect.LookupTexture = null;
		}
		else
		{
			this._effect.enabled = true;
			this._effect.LookupTexture = this.allTex[i];
		}
	}

	public Transform GetPoint()
	{
		return this.camPoint;
	}

	private void HandleRotationMovement()
	{
		if (!this.canControl)
		{
			return;
		}
		if (!Application.isEditor)
		{
			float sensitivity = (!this.isMultiplayer) ? SceneHelper.GetInstance().camSensitivity : MP_SceneHelper.GetInstance().camSensitivity;
			// While aiming, sensitivity drops by 0.65, or by 1.5 for a multiplayer sniper. For
			// example, 2.0 becomes 1.35, or 0.5 for a sniper.
			sensitivity = ((!this.isAiming()) ? sensitivity : ((!this.isMultiplayer || !this.mp_WeaponManager.currentGun.isSniper) ? (sensitivity - 0.65f) : (sensitivity - 1.5f)));
			// With sensitivity as the upper bound this only enforces a floor of 0.5.
			sensitivity = Mathf.Clamp(sensitivity, 0.5f, sensitivity);
			this.x += TouchControlsKit.TCKInput.GetAxis("TouchPad", "Horizontal") * this.touchSensitivity.x * sensitivity;
			this.y -= TouchControlsKit.TCKInput.GetAxis("TouchPad", "Vertical") * this.touchSensitivity.y * sensitivity;
			this.x += TouchControlsKit.TCKInput.GetAxis("Shoot Pad", "Horizontal") * this.touchAimSensitivity.x * sensitivity;
			this.y -= TouchControlsKit.TCKInput.GetAxis("Shoot Pad", "Vertical") * this.touchAimSensitivity.y * sensitivity;
			// Kick is subtracted from pitch directly, raising the view while it lasts.
			this.y -= this.kick;
			// On device the pitch follows the accumulated y. The last lines then write the clamped
			// value back into y, so y never runs past the threshold.
			this.V_LookAngle = this.y;
			this.V_LookAngle = Mathf.Clamp(this.V_LookAngle, -this.V_LookAngleThreshold, this.V_LookAngleThreshold);
		}
		else
		{
			float sensitivity = (!this.isMultiplayer) ? SceneHelper.GetInstance().camSensitivity : MP_SceneHelper.GetInstance().camSensitivity;
			sensitivity = ((!this.isAiming()) ? sensitivity : ((!this.isMultiplayer || !this.mp_WeaponManager.currentGun.isSniper) ? (sensitivity - 0.5f) : (sensitivity - 1f)));
			// The editor uses smaller aim reductions of 0.5 and 1.0 and a floor of 0.1, so 0.9
			// while aiming becomes 0.4.
			sensitivity = Mathf.Clamp(sensitivity, 0.1f, sensitivity);
			this.mouseX = Input.GetAxis("Mouse X");
			this.mouseY = Input.GetAxis("Mouse Y");
			this.mouseY += this.kick;
			// Pitch uses mouseSensitivity.y and ignores sensitivity. Adding kick to mouseY raises the
			// view as recoil.
			this.V_LookAngle -= this.mouseY * this.mouseSensitivity.y;
			this.V_LookAngle = Mathf.Clamp(this.V_LookAngle, -this.V_LookAngleThreshold, this.V_LookAngleThreshold);
			this.x += this.mouseX * sensitivity;
			this.y -= this.mouseY * sensitivity;
			// In the editor the mouse buttons set shoot and aim every frame, overriding any state
			// set through the public methods.
			if (Input.GetMouseButton(0))
			{
				this._shootEnabled = true;
			}
			else
			{
				this._shootEnabled = false;
			}
			if (Input.GetMouseButton(1))
			{
				this.EnableAim();
			}
			else
			{
				this.DisbaleAim();
			}
		}
		// GetButtonDown is true only on the press frame, so each press flips aim or scope once.
		if (this.isMultiplayer && TouchControlsKit.TCKInput.GetButtonDown("Aim Toggle"))
		{
			this.ToggleAim();
		}
		this.y = this.V_LookAngle;
		// The controller reads this offset, while rotation is written directly from the clamped
		// pitch and yaw.
		this.camController.desiredVector = this.getCameraOffset();
		base.transform.rotation = Quaternion.Euler(this.y, this.x, 0f);
	}

	/// <summary>
	/// Priority is death, then scope, then aiming, then running, then normal. The scope comes before
	/// aiming because a multiplayer scope also reports as aiming.
	/// </summary>
	private Vector3 getCameraOffset()
	{
		if (this.inDeathCam())
		{
			return this.Offset_deathCam;
		}
		if (this._isScopeEnabled)
		{
			return this.Offset_inScope;
		}
		if (this.isAiming())
		{
			return this.Offset_aiming;
		}
		if (this.isRunning())
		{
			return this.Offset_running;
		}
		return this.Offset_normal;
	}

	private bool isRunning()
	{
		return this._isRunning;
	}
}
