using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Orbits the rotating camera around the current profile's focus node using spherical coordinates
/// (zoom as radius, theta from vertical, phi around it), driven by mouse drag, one-finger drag or a
/// two-finger vertical pinch.
/// </summary>
public class ModelViewerInputHandler : MonoBehaviour {

	#region properties

	public Camera rotatingCamera;
	public Camera uiCamera;
	public GameObject touchRegion;

	/// <summary>
	/// Looked up by type with the first match winning, so a duplicate type is never reached.
	/// </summary>
	public List<CameraProfile> cameraProfiles;

	public float thetaSpeed = 10.0f;
	public float phiSpeed = 10.0f;
	public float zoomSpeed = 1.0f;

	public float changeProfileInterpolationTime = 1.0f;

	public bool lockInput;

	#endregion properties


	#region interpolation

	private float interpolationElapsedTime;
	private bool isInterpolating = false;

	#endregion interpolation


	#region state

	private Vector3 cachedCameraPosition;
	private Quaternion cachedCameraRotation;

	private CameraProfile currentProfile;
	private float currentTheta;
	private float currentPhi;
	private float currentZoom;

	private float startTheta;
	private float startPhi;
	private float startZoom;

	private Vector3 startFocusPosition;

	/// <summary>
	/// 0 means idle, 1 means rotating with trackedFingerIds[0], 2 means zooming with both indices.
	/// </summary>
	private int touchesTracked = 0;

	private Vector2[] initialTouchPosition = new Vector2[2];
	private int[] trackedFingerIds = new int[] { -1, -1 };

	private Vector3 initialMousePosition;
	private bool mouseDown = false;

	#endregion state

	#region Component implementation

	void OnEnable() {
		// NOTE: must do this from OnEnable, as this MonoBehaviour may have run before
		//  LegoBatmanUI, and not yet have it's reference to the ModelViewer camera yet
		rotatingCamera = LegoBatmanUI.GetModelViewerRotatingCamera();
		uiCamera = LegoBatmanUI.GetModelViewerUICamera();

		if (rotatingCamera != null) {
			rotatingCamera.gameObject.SetActive(true);

			// NOTE: cache the camera transform, since it will be moved when node focus changes doing the end flourish
			cachedCameraPosition = rotatingCamera.transform.position;
			cachedCameraRotation = rotatingCamera.transform.rotation;
		}
	}

	void OnDisable() {
		if (rotatingCamera != null) {
			rotatingCamera.gameObject.SetActive(false);

			// NOTE: needed for the end flourish, put back the camera into position as it will still be elsewhere after the flourish
			rotatingCamera.transform.position = cachedCameraPosition;
			rotatingCamera.transform.rotation = cachedCameraRotation;
		}
	}

	void Update() {
		// Nothing is drawn until a profile has been set, since every angle and zoom comes from it.
		if (rotatingCamera == null || currentProfile == null) {
			return;
		}

		// by default, we look at the currently active node
		Vector3 destination = currentProfile.focusNode.transform.position;

		// Input is ignored while a profile change is blending, so a drag cannot fight the
		// interpolation.
		if (isInterpolating) {
			// if we're switching camera profiles, we need to interpolate phi, theta, zoom and destination
			interpolationElapsedTime += Time.deltaTime;

			// Dividing by a zero interpolation time gives infinity or NaN here; with 1 second and
			// 0.5 seconds elapsed this is 0.5, which SmoothStep leaves at 0.5.
			float percentage = Mathf.Clamp01(interpolationElapsedTime / changeProfileInterpolationTime);
			float smoothPercentage = Mathf.SmoothStep(0.0f, 1.0f, percentage);

			destination = Vector3.Lerp(startFocusPosition, destination, smoothPercentage);
			currentPhi = Mathf.Lerp(startPhi, currentProfile.initialPhi, smoothPercentage);
			currentTheta = Mathf.Lerp(startTheta, currentProfile.initialTheta, smoothPercentage);
			currentZoom = Mathf.Lerp(startZoom, currentProfile.initialZoom, smoothPercentage);

			// Stays true on the frame that reaches the end, so the last frame lands exactly on the
			// profile's initial values.
			isInterpolating = (interpolationElapsedTime < changeProfileInterpolationTime);
		}
		else {
			if (!UpdateTouch()) {
				// by default we use the mouse
				UpdateMouse();
			}
		}

		// convert current spherical coordinates to camera's local space, and move the camera accordingly
		rotatingCamera.transform.position = destination + SphericalToCartesian(currentZoom, currentTheta, currentPhi);

		// we always look at the current node
		rotatingCamera.transform.LookAt(destination);
	}

	private void UpdateMouse() {
		if (lockInput) {
			// if input is locked on, do nothing
			return;
		}

		if (mouseDown) {
			if (Input.GetMouseButton(0)) {
				// The delta is measured from the press point, not the last frame, so the rotation
				// is rebuilt from startPhi and startTheta rather than accumulated.
				Vector3 delta = Input.mousePosition - initialMousePosition;
				UpdateCameraRotation(delta.x, delta.y);
			}
			else {
				mouseDown = false;
			}
		}
		else if (Input.GetMouseButtonDown(0)) {
			initialMousePosition = Input.mousePosition;
			// A press outside the touch region leaves mouseDown false, so the drag is ignored
			// until the next press.
			mouseDown = TestInputRegion(initialMousePosition);

			// set the start parameters for this rotation
			startPhi = currentPhi;
			startTheta = currentTheta;
			startZoom = currentZoom;
		}

		currentZoom = Mathf.Clamp(currentZoom, currentProfile.minZoom, currentProfile.maxZoom);
	}

	/// <summary>
	/// Updates rotation using touches
	/// </summary>
	/// <returns>True if any touch was used, false otherwise</returns>
	private bool UpdateTouch() {
		if (lockInput) {
			// if input is locked on, do nothing
			return false;
		}

		bool handledTouch = false;
		for (int i = 0; i < Input.touchCount; ++i) {
			Touch touch = Input.GetTouch(i);

			if (touch.phase == TouchPhase.Began) {
				if (TestInputRegion(touch.position)) {
					if (touchesTracked == 0) {
						// we're rotating
						initialTouchPosition[0] = touch.position;
						trackedFingerIds[0] = touch.fingerId;
						touchesTracked = 1;

						// set the start parameters for this rotation
						startPhi = currentPhi;
						startTheta = currentTheta;
						startZoom = currentZoom;

						// we handled a touch
						handledTouch = true;
					}
					else if (touchesTracked == 1) {
						// a second finger starts the zoom, from where both fingers are now
						initialTouchPosition[0] = GetTrackedTouch(trackedFingerIds[0]).position;
						initialTouchPosition[1] = touch.position;
						trackedFingerIds[1] = touch.fingerId;
						touchesTracked = 2;
						startZoom = currentZoom;
						handledTouch = true;
					}
				}
			}
		}

		// should we still be rotating?
		if (touchesTracked == 1) {
			Touch trackedTouch = GetTrackedTouch(trackedFingerIds[0]);

			if (trackedTouch.phase == TouchPhase.Moved) {
				// let's update the rotation
				Vector2 delta = trackedTouch.position - initialTouchPosition[0];
				UpdateCameraRotation(delta.x, delta.y);

				// Only finger 0 counts as handled, so other fingers let the mouse path run as
				// well.
				if (trackedTouch.fingerId == 0) {
					handledTouch = true;
				}
			}
			else if (trackedTouch.phase == TouchPhase.Ended ||
						trackedTouch.phase == TouchPhase.Canceled) {
				// rotation is over
				touchesTracked = 0;
			}
		}
		else if (touchesTracked == 2) {
			// Zoom gesture must use two fingers

			Touch firstTouch = GetTrackedTouch(trackedFingerIds[0]);
			Touch secondTouch = GetTrackedTouch(trackedFingerIds[1]);

			if (firstTouch.phase == TouchPhase.Ended || firstTouch.phase == TouchPhase.Canceled ||
				secondTouch.phase == TouchPhase.Ended || secondTouch.phase == TouchPhase.Canceled) {
				// zoom is over
				touchesTracked = 0;
			}
			else {
				// the zoom factor is given by the vertical position of the fingers. This gives a nice and intuitive effect
				float firstDeltaY = firstTouch.position.y - initialTouchPosition[0].y;
				float secondDeltaY = secondTouch.position.y - initialTouchPosition[1].y;

				// Averages the two vertical moves: fingers moving up 20 and 40 pixels add 30 to
				// the starting zoom before clamping.
				currentZoom = startZoom + 0.5f * (firstDeltaY + secondDeltaY);
				currentZoom = Mathf.Clamp(currentZoom, currentProfile.minZoom, currentProfile.maxZoom);
			}

			if (firstTouch.fingerId == 0 || secondTouch.fingerId == 0) {
				handledTouch = true;
			}
		}

		return handledTouch;
	}

	/// <summary>
	/// Finds a tracked finger by its id; a finger no longer down reads as canceled.
	/// </summary>
	private Touch GetTrackedTouch(int fingerId) {
		for (int i = 0; i < Input.touchCount; ++i) {
			if (Input.GetTouch(i).fingerId == fingerId) {
				return Input.GetTouch(i);
			}
		}
		return new Touch { fingerId = fingerId, phase = TouchPhase.Canceled };
	}

	private void UpdateCameraRotation(float movementX, float movementY) {
		currentPhi = startPhi - movementX * phiSpeed;
		currentTheta = startTheta + movementY * thetaSpeed;

		// With phi limits of 0 and 360, a value of 370 wraps to 10 instead of stopping at 360.
		// Equal min and max phi give a zero step, and these loops would then never end.
		if (currentProfile.wrapPhi) {
			// special case for phi, as we'll wrap it around instead of stopping at the limits
			float phiDelta = currentProfile.maxPhi - currentProfile.minPhi;
			while (currentPhi > currentProfile.maxPhi) {
				currentPhi -= phiDelta;
			}
			while (currentPhi < currentProfile.minPhi) {
				currentPhi += phiDelta;
			}
		}
		else {
			currentPhi = Mathf.Clamp(currentPhi, currentProfile.minPhi, currentProfile.maxPhi);
		}

		currentTheta = Mathf.Clamp(currentTheta, currentProfile.minTheta, currentProfile.maxTheta);
	}

	private bool TestInputRegion(Vector3 screenPosition) {
		return RectTransformUtility.RectangleContainsScreenPoint(touchRegion.GetComponent<RectTransform>(), screenPosition, uiCamera);
	}

	private Vector3 SphericalToCartesian(float radius, float theta, float phi) {
		float thetaRad = theta * Mathf.Deg2Rad;
		float phiRad = phi * Mathf.Deg2Rad;

		// Theta 90 puts the camera level with the focus; at the default theta of 88 it sits
		// slightly above it.
		return radius * new Vector3(
			Mathf.Sin(thetaRad) * Mathf.Cos(phiRad),
			Mathf.Cos(thetaRad),
			Mathf.Sin(thetaRad) * Mathf.Sin(phiRad)
		);
	}

    #endregion Component implementation

    #region Camera Profiles

	/// <summary>
	/// Part types with no matching case leave the profile unchanged.
	/// </summary>
	public void SetCameraProfile(VehiclePart.Type partType, bool snap) {

		switch (partType) {
			case VehiclePart.Type.Chassis:
				SetCameraProfile(CameraProfile.Type.VehicleChassis, snap);
				break;
			case VehiclePart.Type.Hood:
				SetCameraProfile(CameraProfile.Type.VehicleHood, snap);
				break;
			case VehiclePart.Type.Weapon:
				SetCameraProfile(CameraProfile.Type.VehicleWeapon, snap);
				break;
			case VehiclePart.Type.Wheel:
				SetCameraProfile(CameraProfile.Type.VehicleWheels, snap);
				break;
		}
	}

	

	public void SetCameraProfile(CameraProfile.Type profileType, bool snap) {
		// The first profile is always snapped, because there is no previous focus to blend from. A
		// type missing from the list leaves currentProfile null, which stops Update.
		if (currentProfile == null || snap) {
			// go straight to the profile
			currentProfile = GetCameraProfile(profileType);
			if (currentProfile != null) {
				// snap to the initial values
				currentZoom = currentProfile.initialZoom;
				currentTheta = currentProfile.initialTheta;
				currentPhi = currentProfile.initialPhi;
			}
			isInterpolating = false;
		}
		else if (currentProfile.type != profileType) {
			// store the current interpolation position
			startZoom = currentZoom;
			startTheta = currentTheta;
			startPhi = currentPhi;
			startFocusPosition = currentProfile.focusNode.transform.position;

			// initialise the interpolation flags
			isInterpolating = true;
			interpolationElapsedTime = 0.0f;

			// A type missing from the list sets the profile to null while isInterpolating stays
			// true, which stops Update.
			currentProfile = GetCameraProfile(profileType);
		}
	}

	public void SetCameraProfile(CameraProfile profile, bool snap) {
		if (profile == null) {
			return;
		}

		if (snap) {
			// go straight to the profile
			currentProfile = profile;

			// snap to the initial values
			currentZoom = currentProfile.initialZoom;
			currentTheta = currentProfile.initialTheta;
			currentPhi = currentProfile.initialPhi;

			isInterpolating = false;
		}
		else {
			// store the current interpolation position
			startZoom = currentZoom;
			startTheta = currentTheta;
			startPhi = currentPhi;
			// currentProfile must already be set here; unlike the type overload this path does not
			// check for null.
			startFocusPosition = currentProfile.focusNode.transform.position;

			// initialise the interpolation flags
			isInterpolating = true;
			interpolationElapsedTime = 0.0f;

			currentProfile = profile;
		}
	}

	private CameraProfile GetCameraProfile(CameraProfile.Type type) {
		for (int i = 0; i < cameraProfiles.Count; ++i) {
			if (cameraProfiles[i].type == type) {
				return cameraProfiles[i];
			}
		}
		return null;
	}

	#endregion Camera Profiles

	#region CameraProfile type

	[System.Serializable]
	public class CameraProfile {
		public enum Type {
			ToyViewerBox,
			ToyViewerModel,
			VehicleChassis,
			VehicleWeapon,
			VehicleWheels,
			VehicleHood
		}
		public Type type;

		public GameObject focusNode;

		/// <summary>
		/// Angles are in degrees. Theta is clamped between 72 and 92 and zoom between 10 and 18;
		/// phi wraps around a full turn by default.
		/// </summary>
		public float minPhi = 0.0f;
		public float minTheta = 72.0f;
		public float maxTheta = 92.0f;

		public float initialTheta = 88.0f;
		public float maxPhi = 360.0f;
		public float initialPhi = 270.0f;
		public float minZoom = 10.0f;
		public float maxZoom = 18.0f;

		public float initialZoom = 14.0f;

		public bool wrapPhi = true;
	}

	#endregion CameraProfile type
}
