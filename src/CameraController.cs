/*
 * Moves the camera after a target with a fixed offset, using one coroutine per CameraState. Each
 * state's loop runs only while currentState still matches it, so SetState starts the new loop and
 * the old one exits on its next frame. ChangeCameraAngle sets a new offset and rotation, enters
 * Rails, and can hand over to Transition, which eases back into Base. Separately, Update raycasts
 * forward and fades out the _Tint alpha of blocking objects, fading them back in once something
 * else is hit. Shake and the depth-of-field close-up act on the main camera.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class CameraController : MonoBehaviour {

	public enum CameraState {Base, PickedUp, Thrown, Dash, Dodge, Transition, Rails};

	public static CameraController instance;

	public Transform target;

	private Vector3 offset;

	/// <summary>
	/// Lerp factors are applied per frame as Vector3.Lerp t values: 1 snaps straight onto the
	/// target point, while 0.1 closes a tenth of the remaining gap each frame.
	/// </summary>
	public float lerpSpeed, cameraHeight = 10f, zOffset = -12f, xOffset = -12f, 
		cameraRotation = 40f, cameraYRotation, 
		cameraDelay = 1f, maxLerp = 1f, minLerp = 0.1f, dashLerp = 0.5f;
	public Camera mainCamera;
	public float screenShake;
	Vector3 startPos;
	Quaternion startRot;
	public float shakeDuration;

	/// <summary>
	/// The last object hit by the forward ray; FadeObjectOut keeps fading an object only while it
	/// is still this one.
	/// </summary>
	GameObject alphaAdjust;
	public LayerMask layerMask;
	/// <summary>
	/// Aperture read in Start, restored by SetCloseUp(false).
	/// </summary>
	float origAperture;

	CameraState currentState;

	void Awake () {
		instance = this;
	}

	void Start () {
		if (target == null) {
			// Falls back to GameManager's player when no target was assigned in the inspector.
			target = GameManager.instance.player.transform;
		}
		SetState (CameraState.Base);
		lerpSpeed = maxLerp;
		// offset.x stays 0 here and is only set by ChangeCameraAngle.
		offset.z = zOffset;
		offset.y = cameraHeight;
		transform.eulerAngles = new Vector3 (cameraRotation, 0f, 0f);
		// Snaps into place on the first frame so the Base lerp does not sweep in from the scene
		// position.
		transform.position = target.transform.position + offset;
		if (Camera.main.GetComponent<DepthOfField> () != null) {
			origAperture = Camera.main.GetComponent<DepthOfField> ().aperture;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// camera raycast vision
		RaycastHit hit;
		if (Physics.Raycast(this.transform.position, this.transform.forward, out hit, 100f, layerMask))
		{		
			// Acts only when the hit object changes. Hitting nothing leaves alphaAdjust as it is,
			// so the last faded object stays faded.
			if (hit.collider.gameObject != alphaAdjust) {
				alphaAdjust = hit.collider.gameObject;
				// alphaAdjust is updated before this check, so hitting a trigger or the player
				// still ends the previous object's fade-out and starts its fade-in, without fading
				// the new hit.
				if (!hit.collider.isTrigger && hit.collider.gameObject.GetComponent<PlayerController_v2> () == null) {
					StartCoroutine (FadeObjectOut ());
				}
			}
		}
	}

	public void SetMaxLerp () {
		lerpSpeed = maxLerp;
	}
	public void SetMinLerp () {
		lerpSpeed = minLerp;
	}

	/// <summary>
	/// Does not stop the previous state's coroutine; it relies on that loop seeing the changed
	/// currentState.
	/// </summary>
	public void SetState (CameraState newState) {
		currentState = newState;
		switch (currentState) {
		case CameraState.Base:
			StartCoroutine (OnBaseState ());
			break;
		case CameraState.PickedUp:
			StartCoroutine (OnPickedUpState ());
			break;
		case CameraState.Thrown:
			StartCoroutine (OnThrownState ());
			break;
		case CameraState.Dash:
			StartCoroutine (OnDashState ());
			break;
		case CameraState.Dodge:
			StartCoroutine (OnDodgeState ());
			break;
		case CameraState.Transition:
			StartCoroutine (OnTransitionState ());
			break;
		
		case CameraState.Rails:
			StopCoroutine ("OnRailsState");
			StartCoroutine (OnRailsState ());
			break;
		
		default:
			break;
		}

	}

	public IEnumerator OnBaseState () {
		lerpSpeed = maxLerp;
		while (currentState == CameraState.Base) {
			transform.position = Vector3.Lerp (transform.position, target.transform.position + offset, lerpSpeed);
			yield return null;
		}
		yield return null;
	}

	public IEnumerator OnPickedUpState () {
		lerpSpeed = minLerp;
		while (currentState == CameraState.PickedUp) {
			transform.position = Vector3.Lerp (transform.position, target.transform.position + offset, lerpSpeed);
			yield return null;
		}
		yield return null;
	}

	public IEnumerator OnThrownState () {
		SetMaxLerp ();
		while (currentState == CameraState.Thrown) {
			transform.position = Vector3.Lerp (transform.position, target.transform.position + offset, lerpSpeed);
			yield return null;
		}
        yield return null;
    }

	public IEnumerator OnDashState () {
		// dashLerp, 0.5 by default, halves the gap each frame, which is looser than Base's snap
		// but tighter than PickedUp.
		lerpSpeed = dashLerp;
		while (currentState == CameraState.Dash) {
			transform.position = Vector3.Lerp (transform.position, target.transform.position + offset, lerpSpeed);
			yield return null;
		}
		yield return null;
	}

	public IEnumerator OnDodgeState () {
		yield return null;
	}

	public IEnumerator OnTransitionState () {
		// t grows by 0.005 each frame from 0.01, so the ease speeds up and reaches t = 1, a hard
		// snap, after 198 frames at the latest.
		float tempLerp = 0.01f;
		while (currentState == CameraState.Transition) {
			transform.position = Vector3.Lerp (transform.position, target.transform.position + offset, tempLerp);
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (cameraRotation, cameraYRotation, 0), tempLerp);
			// Once within 0.1 units, control passes to Base; the break avoids one more lerp in a
			// state that is already left.
			if (Vector3.Distance (transform.position, target.transform.position + offset) <= 0.1f) {
				SetState ( CameraState.Base );
				break;
			}
			tempLerp += 0.005f;
			yield return null;
		}
		yield return null;
	}

	public IEnumerator OnRailsState () {
		Quaternion oldRot = transform.rotation;
		Quaternion newRot = Quaternion.Euler (cameraRotation, cameraYRotation, 0);
		float tempPosLerp = 0.03f;
		while (currentState == CameraState.Rails) {
			oldRot = transform.rotation;
			newRot = Quaternion.Euler (cameraRotation, cameraYRotation, 0);
			// The factor scales with distance and is capped at 0.03. At 1.5 units it is 0.03 * 1.5
			// / 3 = 0.015, and at 3 units or more it is 0.03, so the camera slows as it closes in.
			tempPosLerp = 0.03f * Vector3.Distance (transform.position, target.transform.position + offset) /3;
			if (tempPosLerp > 0.03f) {
				tempPosLerp = 0.03f;
			}
			transform.position = Vector3.Lerp (transform.position, target.transform.position + offset, tempPosLerp);
			// Rotation eases 2% per frame toward the angles set by ChangeCameraAngle; these are
			// re-read each frame, so they can change mid-ride.
			transform.rotation = Quaternion.Lerp (oldRot, newRot, 0.02f);
			yield return null;
		}
		yield return null;
	}

	public IEnumerator Shake (float duration, float magnitude) {
		float elapsed = 0.0f;

		Vector3 originalCamPos = Camera.main.transform.position;

		while (elapsed < duration) {

			elapsed += Time.deltaTime;          

			float percentComplete = elapsed / duration;         
			// The damper stays at 1 for the first 75% of the duration, then falls linearly to 0.
			// At 87.5% done, 4 * 0.875 - 3 = 0.5, so the damper is 0.5.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

			// map value to [-1, 1]
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;

			// Places the main camera at this object's position plus the random x and y jitter,
			// keeping z. The position is not restored when the loop ends.
			Camera.main.transform.position = new Vector3(x + transform.position.x, y + transform.position.y, transform.position.z);

			yield return null;
		}
	}

	public IEnumerator FadeObjectOut () {
		// Stores the object being faded, because alphaAdjust changes when the ray hits something
		// else, and that change is what ends this loop.
		GameObject fadeObject = alphaAdjust;
		Renderer[] renderers = fadeObject.GetComponentsInChildren<Renderer> ();
		while (alphaAdjust == fadeObject) {
			for (int i = 0; i < renderers.Length; i++) {
				foreach (Material material in renderers[i].materials) {
					if (material.HasProperty ("_Tint")) {
						Color c = material.GetColor ("_Tint");
					
						// Alpha drops 0.1 per frame while above 0, so an opaque _Tint is gone in
						// about 10 frames.
						if (c.a > 0) {
							material.SetColor ("_Tint", new Color (c.r, c.g, c.b, c.a -.1f));
						}
					} 
				}
			}
			yield return null;
		}
		// The fade-in is started only after the ray has moved to a different object.
		StartCoroutine (FadeObjectIn (fadeObject));
		yield return null;
	}
		
	public IEnumerator FadeObjectIn (GameObject fadeObject) {
		if (fadeObject != null) {
			Renderer[] renderers = fadeObject.GetComponentsInChildren<Renderer> ();
			Color colorMarker = Color.clear;
			// colorMarker holds the alpha read before the last increment, so the loop ends once a
			// material read at 1 or more. From 0 that takes about 20 frames at 0.05 per frame.
			while (colorMarker.a < 1) {
				// Reset each pass, so with no _Tint left to read the fade ends.
				colorMarker.a = 1;
				for (int i = 0; i < renderers.Length; i++) {
					if (renderers [i] != null) {
						foreach (Material material in renderers[i].materials) {
							if (material.HasProperty ("_Tint")) {
								colorMarker = material.GetColor ("_Tint");
								material.SetColor ("_Tint", new Color (colorMarker.r, colorMarker.g, colorMarker.b, colorMarker.a + .05f));
							}
						}
					}
				}
				yield return null;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Sets the whole offset and the target rotation. Rails starts only if the camera is not
	/// already on rails, so repeated calls just retarget the running coroutine.
	/// </summary>
	public void ChangeCameraAngle (float newXOffset, float newZOffset, float cameraHeight, float xRotation, float yRotation, bool endRails) {
		offset.x = newXOffset;
		offset.z = newZOffset;
		offset.y = cameraHeight;
		cameraRotation = xRotation;
		cameraYRotation = yRotation;
		if (currentState != CameraState.Rails) {
			SetState (CameraState.Rails);
		} 
		// With endRails the camera goes from Rails straight to Transition in the same call. The
		// Rails loop exits next frame, and Transition later settles into Base.
		if (endRails) {
			SetState (CameraState.Transition);
		}
	}

	IEnumerator LerpToNewAngle () {
		lerpSpeed = 1.0f;
		while (currentState == CameraState.Dash) {
			transform.position = Vector3.Lerp (transform.position, target.transform.position + offset, lerpSpeed);
			yield return null;
		}
		yield return null;
	}
	public void SetCloseUp (bool closeUp) {
        if (Camera.main.GetComponent<DepthOfField>() != null)
        {
            if (closeUp)
            {
                // An aperture of 0 is used for close-ups; the value saved in Start is put back
                // otherwise.
                Camera.main.GetComponent<DepthOfField>().aperture = 0;
            }
            else
            {
                Camera.main.GetComponent<DepthOfField>().aperture = origAperture;
            }
        }
	}
}
