/*
 * Places the rendering camera behind the player using named profiles of distance, height, side,
 * pitch, yaw and field of view. CameraUpdate advances any profile blend and builds the position
 * from the profile, the player's lateral position and a smoothed ground height. It then adds any
 * active shake offset and orients the camera along the player's forward direction.
 * InterpolateToProfile blends field by field over the destination's interpolationTime, and a
 * finished blend can chain to the profile named by nextCamera. Awake registers with CameraManager
 * and snaps to Character, so profiles must be assigned before it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FollowCameraController : CameraController
{
	[Serializable]
	public class CameraProfile
	{
		public CameraProfileType type;
		public float distance;
		public float height;
		public float side;
		public float pitch;
		public float yaw;
		public float interpolationTime;
		public float fovDegrees;
		public CameraProfileType nextCamera;
	}

	public List <CameraProfile> profiles;
	private CameraProfile currentProfile;
	private CameraProfile startProfile = new CameraProfile();

	public List <CameraShake> shakeProfiles;
	private CameraShake currentShakeProfile;

	private CameraProfile interpolationDestination;
	private CameraProfile interpolationProfile = new CameraProfile();
	private float profileInterpolationElapsed;
	private float profileInterpolationDuration;
	private bool isCameraInterpolating;

	public float moveWithPlayerPercent;
	private float lastGroundHeight;
	private float fallVelocity;
	public float fallGravity = 9.8f;

	[HideInInspector] public Player player;

	void Awake()
	{
		// The attached Camera starts out rendering no layers and receiving no events; its clip
		// planes are copied to cameraTransform.
		GetComponent<Camera>().cullingMask = 0;
		GetComponent<Camera>().eventMask = 0;

		CameraManager.inst.SetController(this);

		cameraTransform.nearClipPlane = GetComponent<Camera>().nearClipPlane;
		cameraTransform.farClipPlane = GetComponent<Camera>().farClipPlane;

		SnapToProfile(CameraProfileType.Character);
	}

	public override void CameraUpdate()
	{
		UpdateProfileInterpolation();

		// Speaking of stupid bugs... what a weird one.
		if (Time.timeScale != 0.0f)
		{
			// Restores rendering with layers 10, 13 and 29 excluded, and only while time is
			// running.
			GetComponent<Camera>().cullingMask = ~(1 << 10 | 1 << 13 | 1 << 29);
		}

		// Lateral follow example: side 0, moveWithPlayerPercent 0.25 and player x 2 give x = -1.5.
		float sidePercent = 1.0f - moveWithPlayerPercent;
		float x = currentProfile.side - player.movement.position.x * sidePercent;

		// Height falls with increasing speed until it meets the ground, but snaps up at once when
		// the ground rises.
		fallVelocity += Track.deltaTime * fallGravity;
		lastGroundHeight -= Track.deltaTime * fallVelocity;
		float currentHeight = player.movement.groundHeight;
		if (lastGroundHeight <= currentHeight)
		{
			lastGroundHeight = currentHeight;
			fallVelocity = 0;
		}

		Vector3 p = new Vector3(x, lastGroundHeight + currentProfile.height, currentProfile.distance);

		Vector3 forward = player.forward;
		if (currentShakeProfile != null)
		{
			currentShakeProfile.Update(Track.deltaTime);
			p += currentShakeProfile.offset;
		}

		cameraTransform.forward = forward;
		cameraTransform.position = p;
		// Pitch and then yaw are applied around the camera's own position.
		cameraTransform.RotateAround(p, cameraTransform.right, currentProfile.pitch);
		cameraTransform.RotateAround(p, cameraTransform.up, currentProfile.yaw);
		cameraTransform.fieldOfView = currentProfile.fovDegrees;
	}

	/// <summary>
	/// The last matching profile wins; with no match, currentProfile stays as it was.
	/// </summary>
	public void SnapToProfile(CameraProfileType type)
	{
		for (int i = 0; i < profiles.Count; ++i)
		{
			if (profiles[i].type == type)
			{
				currentProfile = profiles[i];
			}
		}
		isCameraInterpolating = false;
	}

	public void InterpolateToProfile(CameraProfileType type)
	{
		if (type == currentProfile.type)
		{
			return;
		}

		interpolationDestination = null;

		for (int i = 0; i < profiles.Count; ++i)
		{
			if (type == profiles[i].type)
			{
				interpolationDestination = profiles[i];
			}
		}

		if (interpolationDestination == null)
		{
			// An unknown type falls back to snapping to Character.
			SnapToProfile(CameraProfileType.Character);
			return;
		}

		// Copy the current/source camera
		WriteProfile(currentProfile, startProfile);

		// Copy it again so it has the right type
		WriteProfile(currentProfile, interpolationProfile);
		profileInterpolationElapsed = 0.0f;
		profileInterpolationDuration = interpolationDestination.interpolationTime;
		// currentProfile now points at the blended copy, which UpdateProfileInterpolation rewrites
		// each frame; the copy keeps the source type.
		currentProfile = interpolationProfile;
		isCameraInterpolating = true;
	}

	private void UpdateProfileInterpolation()
	{
		if (!isCameraInterpolating)
		{
			return;
		}

		profileInterpolationElapsed += Track.deltaTime;
		// A zero duration completes on the first update, so the division below never sees zero.
		if (profileInterpolationElapsed >= profileInterpolationDuration)
		{
			currentProfile = interpolationDestination;
			isCameraInterpolating = false;

			// Character ends a chain; any other nextCamera starts the next blend.
			if (currentProfile.nextCamera != CameraProfileType.Character)
			{
				InterpolateToProfile(currentProfile.nextCamera);
			}
		}
		else
		{
			float t = profileInterpolationElapsed / profileInterpolationDuration;
			interpolationProfile.distance = Mathf.Lerp(startProfile.distance, interpolationDestination.distance, t);
			interpolationProfile.height = Mathf.Lerp(startProfile.height, interpolationDestination.height, t);
			interpolationProfile.side = Mathf.Lerp(startProfile.side, interpolationDestination.side, t);
			interpolationProfile.pitch = Mathf.Lerp(startProfile.pitch, interpolationDestination.pitch, t);
			interpolationProfile.yaw = Mathf.Lerp(startProfile.yaw, interpolationDestination.yaw, t);
			interpolationProfile.fovDegrees = Mathf.Lerp(startProfile.fovDegrees, interpolationDestination.fovDegrees, t);
		}
	}

	/// <summary>
	/// interpolationTime is not copied; blend length always comes from the destination profile.
	/// </summary>
	private void WriteProfile(CameraProfile src, CameraProfile dest)
	{
		dest.type = src.type;
		dest.distance = src.distance;
		dest.height = src.height;
		dest.side = src.side;
		dest.pitch = src.pitch;
		dest.yaw = src.yaw;
		dest.fovDegrees = src.fovDegrees;
		dest.nextCamera = src.nextCamera;
	}

	/// <summary>
	/// The last matching profile is restarted. A previous shake of another type stops being updated
	/// because it is no longer current.
	/// </summary>
	public void StartCameraShake(CameraShakeType type)
	{
		foreach (CameraShake shake in shakeProfiles)
		{
			if (shake.type == type)
			{
				currentShakeProfile = shake;
				currentShakeProfile.Start();
			}
		}
	}

	public void StopCameraShake()
	{
		if (currentShakeProfile != null)
		{
			currentShakeProfile.Stop();
		}
	}
}
