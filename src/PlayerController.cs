/*
 * Drives the player and its replay clones through a coroutine state machine. SetState stores
 * currentState and starts that state's coroutine, and each looping coroutine runs only while
 * currentState still matches, so entering a new state ends the old loop on its next check. While
 * recording, input changes are appended to keyList as KeyStrokes timed from startRecTime, together
 * with a snapshot of the combo attack list. PlayBack spawns clonePrefab and hands it the strokes.
 * The clone's Update then replays them through CloneUpdate until the final stroke destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// GrabbedState and FlyingState have setters that need an argument, so those setters set
	/// currentState and start their coroutines directly; SetState starts nothing for them.
	/// </summary>
	protected enum PlayerStates {IdleState, AttackingState, GrabbedState, DodgingState, FlyingState, DashAttackState};
	protected const float isGroundedRayLength = 0.1f; 
	public float speed = 5;
	public float attackSpeedMultiplier = 1;
	public CameraController mainCamera;
	public DashAttackObjectScript dashObject;

	protected PlayerStates currentState;
	public bool isClone;
	public GameObject axe;
	public ComboSystemScript comboSystem;

	protected bool recording;
	/// <summary>
	/// On the player, keyList holds the latest recording; on a clone, it is a queue that
	/// CloneUpdate consumes from the front.
	/// </summary>
	protected List<KeyStroke> keyList;
	protected float startRecTime;
	/// <summary>
	/// On the player, this is the last stick velocity, compared each frame so only changes are
	/// recorded; on a clone, it is the velocity being replayed.
	/// </summary>
	protected Vector3 previousVelocity;

	protected List<ComboSystemScript.AttackType> storeAttackList;
	protected float storeLastAttackTime;
	/// <summary>
	/// Seconds between the last combo attack and the start of recording. PlayBack gives the clone a
	/// last-attack time that far before now, e.g. an attack 0.3 s before recording puts the clone's
	/// last attack 0.3 s before playback.
	/// </summary>
	protected float lastAttackOffset;
	public GameObject clonePrefab;

	protected Vector3 initialRotation;
	
	/// <summary>
	/// Latches for the analog triggers so a held trigger acts once: set when the axis reaches 1,
	/// cleared when it returns to exactly 0.
	/// </summary>
	protected bool leftTriggerIsDown;
	protected bool rightTriggerIsDown;

	protected float heavyAttackTimer;

	public Text recordingText;

	private int currentHealth;
	public int maxHealth = 100;
	public Slider healthBar;
	
	public float autoTargetAngle = 45f;
	private EnemyBaseScript attackTarget;

	/// <summary>
	/// Clones skip SetState here. Their currentState keeps the enum default IdleState, so
	/// CloneUpdate applies velocity without an idle coroutine running.
	/// </summary>
	protected virtual void Start () {
		currentHealth = maxHealth;
		if (recordingText != null) {
			recordingText.enabled = false;
		}

		// SetClone can run right after Instantiate, before Start, and may already have filled
		// keyList, so the list is only created when missing.
		if (keyList == null) {
			keyList = new List<KeyStroke>();
		}

		comboSystem = gameObject.GetComponent<ComboSystemScript>();

		if (!isClone) {
			SetState(PlayerStates.IdleState);
		}

		// Animator speed scales every animation on this object, not only attacks.
		GetComponent<Animator>().speed = attackSpeedMultiplier;
	}

	/// <summary>
	/// Clones replay their recording from here every frame regardless of state; only the player
	/// updates the health bar.
	/// </summary>
	protected virtual void Update () {
		if (isClone) {
			CloneUpdate();
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}

		if (!isClone) {
			healthBar.value = currentHealth;
		}
	}
	
	/// <summary>
	/// currentHealth is only subtracted from here and can drop below zero.
	/// </summary>
	public void TakeDamage(int damage){
		currentHealth -= damage;
	}

	/// <summary>
	/// The previous coroutine is not stopped here; it exits when its loop next sees that
	/// currentState has changed.
	/// </summary>
	protected void SetState(PlayerStates newState) {
		currentState = newState;
		switch (currentState) {
			case PlayerStates.IdleState: StartCoroutine(OnIdleState()); break;
			case PlayerStates.AttackingState: StartCoroutine(OnAttackingState()); break;
			case PlayerStates.GrabbedState:  break;
			case PlayerStates.DodgingState: StartCoroutine(OnDodgingState()); break;
			case PlayerStates.FlyingState:  break;
			case PlayerStates.DashAttackState: StartCoroutine(OnDashAttackState()); break;
		}
	}

	/* public functions*/
	public void SetStateToIdle() {
		SetState(PlayerStates.IdleState);
	}

	public void SetStateToAttacking() {
		SetState(PlayerStates.AttackingState);
	}

	public void SetStateToGrabbed(GameObject holder) {
		currentState = PlayerStates.GrabbedState;
		StartCoroutine(OnGrabbedState(holder));
	} 

	public void SetStateToDodging() {    
		SetState(PlayerStates.DodgingState);
	}

	public void SetStateToFlying(Vector3 force) {
		currentState = PlayerStates.FlyingState;
		StartCoroutine(OnFlyingState(force));
	}
	
	public void SetStateToDashing() {
		SetState(PlayerStates.DashAttackState);
	}

	/* /// </summary>
	 /// state machine: these coroutines keep looping while player is in the corresponding state
	 /// call SetState() to enter the next state
	/// </summary> */
	public virtual IEnumerator OnIdleState() {	
		// Only the player polls input here; a clone's movement and attacks come from CloneUpdate
		// instead.
		if (!isClone) {
			while (currentState == PlayerStates.IdleState) {
				ListenForRecordingInput();
				ListenForMovementInput();
				ListenForAttackInput();
				ListenForPlaybackInput();	
				yield return null;
			}			
		}
	}

	public IEnumerator OnAttackingState() {
		// The body is halted on entry, and movement input is not polled until the state changes,
		// so the character stands still while attacking.
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		while (currentState == PlayerStates.AttackingState) {
			if (!isClone) {
				ListenForRecordingInput();
				ListenForPlaybackInput();
			}
			yield return null;
		}
	}
	
	public IEnumerator OnGrabbedState(GameObject holder) {
		// The collider is off while held, and the body is pinned 1.5 units below the holder each
		// frame.
		GetComponent<Animator>().Play("Empty");
		GetComponent<Collider>().enabled = false;
		if (!isClone) {
			mainCamera.SetMinLerp();
		}
		while (holder != null && currentState == PlayerStates.GrabbedState) {
			transform.position = new Vector3(holder.transform.position.x, holder.transform.position.y - 1.5f, holder.transform.position.z);
			yield return null;
		}
		GetComponent<Collider>().enabled = true;
		// Only a destroyed holder leads back to idle; if another setter changed the state, that
		// state's own coroutine is already running.
		if (holder == null) {
			SetState(PlayerStates.IdleState);
		}
	}

	public IEnumerator OnFlyingState(Vector3 force) {
		GetComponent<Rigidbody>().AddForce(force);
		// Waits for the physics step that applies the force, then until the two-unit downward ray
		// hits something and the body no longer rises, so the player stays in FlyingState while
		// airborne.
		yield return null;
		while (!IsGrounded() || GetComponent<Rigidbody>().velocity.y > 0f) {			
			yield return null;
		}
		if (!isClone) {
			mainCamera.SetMaxLerp();
		}
		SetState(PlayerStates.IdleState);
		yield return null;		
	}

	public IEnumerator OnDashAttackState() {
		if (!isClone) {
			mainCamera.SetState(CameraController.CameraState.Dash);
		}
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		// After a 0.05 s wait, the player is moved to each of the dash object's points at
		// intervals of at least 0.02 s, so 10 points take at least about 0.25 s.
		DashAttackObjectScript dashingObject = Instantiate(dashObject, transform.position, transform.rotation);
		yield return new WaitForSeconds(0.05f);
		while (dashingObject.HasNext() && currentState == PlayerStates.DashAttackState) {
			transform.position = dashingObject.GetNext().position;
			yield return new WaitForSeconds(0.02f);
		}
		if (!isClone) {
			mainCamera.SetState(CameraController.CameraState.Transition);
		}
		Destroy(dashingObject.gameObject);
		// Returns to idle only if nothing interrupted the dash, so a state set meanwhile is not
		// overwritten; the dash object is destroyed either way.
		if (currentState == PlayerStates.DashAttackState) {
			SetState(PlayerStates.IdleState);
		}
		yield return null;
	}
	
	public IEnumerator OnDodgingState() {
		// A single forward impulse. Movement input is not polled during the dodge, so the push is
		// not overwritten for the next second.
		GetComponent<Rigidbody>().AddForce(transform.forward * 200);
		yield return new WaitForSeconds(1);
		if (currentState == PlayerStates.DodgingState) {
			SetStateToIdle();
		}
	}
		

	/* 
	/// <summary>
	/// helper functions
	/// </summary>>
	
	/// <summary>
	/// checks for user input and updates the velocity attribute
	/// </summary>>
	*/
	protected  void ListenForMovementInput() {
		float horz = Input.GetAxis("Horizontal");
		float vert = Input.GetAxis("Vertical");
		
		// Normalizing keeps diagonals at the same speed, and the rigidbody's own vertical velocity
		// is kept so gravity still acts.
		Vector3 newVelocity = new Vector3(horz, 0, vert).normalized * speed;
		newVelocity.y = GetComponent<Rigidbody>().velocity.y;
		
		// Strokes are stored in local space so a clone facing elsewhere replays them relative to
		// itself. Because y is compared too, a change in falling speed also records a stroke.
		if (newVelocity != this.previousVelocity && recording){
			keyList.Add( new KeyStroke(transform.InverseTransformDirection(newVelocity), Time.time - startRecTime));
		}
		previousVelocity = newVelocity;
		
		GetComponent<Rigidbody>().velocity = newVelocity;
		RotateToFaceVelocity();
		
		if (Input.GetButtonDown("Dodge")) {
			Dodge();
		}
	}

	protected void ListenForAttackInput() {
		if (Input.GetButtonDown("LightAttack")) {
			if (recording) {
				// KeyCode.U and KeyCode.I only tag light and heavy attacks in the recording;
				// CloneUpdate maps them back.
				keyList.Add(new KeyStroke(KeyCode.U, Time.time - startRecTime));
			}
			LightAttack();            
            // Auto-aim runs after the attack call, turning toward the chosen enemy.
            RotateTowardTarget();
		}
        
        if (Input.GetButtonDown("HeavyAttack")) {
			if (recording) {
				keyList.Add(new KeyStroke(KeyCode.I, Time.time - startRecTime));
			}
			HeavyAttack();
			RotateTowardTarget();
		}
	}
	
	/// <summary>
	/// Among colliders within comboSystem.attackRange that carry EnemyBaseScript, picks the one at
	/// the smallest angle from forward, up to autoTargetAngle. For example, with the default 45,
	/// enemies at 30 and 10 degrees give the 10-degree one, and one at 50 is ignored. Ties keep the
	/// first found.
	/// </summary>
	protected void RotateTowardTarget() {
		Collider[] enemies = Physics.OverlapSphere(transform.position, comboSystem.attackRange);
		Vector3 direction;
		attackTarget = null;
		foreach (Collider enemy in enemies) {
			if (enemy.gameObject.GetComponent<EnemyBaseScript>() != null) {
				direction = enemy.transform.position - transform.position;
				EnemyBaseScript potentialTarget = enemy.gameObject.GetComponent<EnemyBaseScript>();
				if (Vector3.Angle (transform.forward, direction) <= autoTargetAngle) {			
					if (attackTarget == null) {
						attackTarget = potentialTarget;						
					} else {
						if (Vector3.Angle (transform.forward, direction) < Vector3.Angle(transform.forward,
						                                                                 attackTarget.transform.position - 
						                                                                 transform.position)){
							attackTarget = potentialTarget;
						}
					}
				}
			}
		}
		if (attackTarget != null) {
			direction = attackTarget.transform.position - transform.position;
			// Flattening y limits the turn to yaw.
			direction.y = 0;
			transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}
	
	protected virtual void ListenForRecordingInput() {
		// ignore for clone
		if (!leftTriggerIsDown && Input.GetAxis("LeftTrigger") >= 1.0f) {
			this.recordingText.enabled = true;
			BeginRecording();
			leftTriggerIsDown = true;
		}

		if (leftTriggerIsDown && Input.GetAxis("LeftTrigger") == 0f) {
			this.recordingText.enabled = false;
			EndRecording();
			leftTriggerIsDown = false;
		}
		
		// Pressing LeftShift during a recording calls BeginRecording again, which discards what
		// was recorded so far.
		if (Input.GetKeyDown(KeyCode.LeftShift)) {
			this.recordingText.enabled = true;
			BeginRecording();
		}
		
		// Read as held rather than released, so a release during a dodge, dash or grab, where this
		// is not polled, still ends the recording.
		if (recording && !leftTriggerIsDown && !Input.GetKey(KeyCode.LeftShift)) {
			this.recordingText.enabled = false;
			EndRecording();
		}
	}
	
	/// <summary>
	/// Clears the previous recording and seeds it with the current velocity at delay 0, so the
	/// clone starts moving as the player was. It also snapshots the combo list and timing.
	/// </summary>
	protected virtual void BeginRecording() {		
		Debug.Log ("Deleting everything in BeginRecording");
		
		recording = true;
		startRecTime = Time.time;
		keyList.Clear();
		keyList.Add( new KeyStroke(transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity), Time.time - startRecTime ));
		SetStoreAttackList();
		storeLastAttackTime = comboSystem.GetTimeOfLastAttack();
		lastAttackOffset = Time.time - comboSystem.GetTimeOfLastAttack();
	}

	
	protected void EndRecording() {
		recording = false;
		// The closing stroke marks when the replaying clone destroys itself.
		keyList.Add( new KeyStroke(Time.time - startRecTime) );
	}
	
	protected virtual void ListenForPlaybackInput() {
		// Playback is refused while recording, so a clone never receives a half-built list.
		if (!rightTriggerIsDown && Input.GetAxis("RightTrigger") >= 1.0f && !recording) {
			PlayBack();
			rightTriggerIsDown = true;
		} 
		if (rightTriggerIsDown && Input.GetAxis("RightTrigger") == 0f) {
			rightTriggerIsDown = false;
		}
		
		if (Input.GetKeyDown(KeyCode.R) && !recording) {
			PlayBack();
		}
	}
	
	protected virtual void PlayBack() {
		// SetClone copies the strokes into the clone's own list, so clearing keyList afterwards
		// does not empty the clone's; another playback needs a new recording.
		if (keyList.Count != 0)
		{
			GameObject currentClone = Instantiate(clonePrefab, transform.position, transform.rotation);
			currentClone.GetComponent<PlayerController>().SetClone(keyList, CloneAttackList(storeAttackList), (Time.time - lastAttackOffset));
			currentClone.GetComponent<ComboSystemScript>().SetAttackList(CloneAttackList(storeAttackList));
			Debug.Log ("Deleting everything in PlayBack");
			keyList.Clear();
		}
	}

	protected void RotateToFaceVelocity() {		
		// Only the horizontal direction is used. With no movement the current facing is kept, and
		// angular velocity is zeroed so collisions do not spin the body.
		Vector3 moveDirection = GetComponent<Rigidbody>().velocity.normalized;
		moveDirection.y = 0;
		if (moveDirection != Vector3.zero) {
			transform.rotation = Quaternion.LookRotation(moveDirection, Vector3.up);
		}
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}
	
	protected void SetStoreAttackList() {
		// A copy, so later changes to the combo system's list do not alter the snapshot taken at
		// recording start.
		storeAttackList = new List<ComboSystemScript.AttackType>();
		comboSystem.ToString();
		for (int i = 0; i < comboSystem.GetAttackList().Count;i++) {
			storeAttackList.Add(comboSystem.GetAttackList()[i]);			
		}
	}

	
	protected void CloneUpdate() {
		//If there is a keyList, execute any action who's time input has passed since recording started.		
		if (keyList.Count > 0) {
			// At most one stroke fires per frame, in list order, once the time since SetClone
			// reaches its delay; two strokes both due at 0.5 s fire on consecutive frames.
			if (keyList[0].timeDelay <= Time.time - startRecTime) {
				if (keyList[0].isStickInput()) {
					// The local-space velocity is turned back into world space using the clone's
					// current rotation, keeping the clone's own vertical velocity.
					previousVelocity = transform.TransformDirection(keyList[0].velocity);
					previousVelocity.y = GetComponent<Rigidbody>().velocity.y;
				}
				
				else if (!keyList[0].isStickInput()) {
					if (keyList[0].key == KeyCode.U) {
						LightAttack();
					}
					else if (keyList[0].key == KeyCode.I) {
						HeavyAttack();
					}
				}
				
				// Destroy takes effect after this frame, so the stroke is still removed below.
				if (keyList[0].isFinalStroke) {
					Destroy(gameObject);
				}
				
				keyList.RemoveAt(0);
			}
		}
		//whether or not any actions are triggered, if in idle state, velocity reflects previous action;
		if (currentState == PlayerStates.IdleState) {
			GetComponent<Rigidbody>().velocity = previousVelocity;
			RotateToFaceVelocity();
		}
	}

	public void LightAttack() {
		// StartCoroutine runs OnAttackingState up to its first yield, so the body is halted before
		// the combo attack starts.
		SetStateToAttacking();
		comboSystem.LightAttack();
	}
	
	public void HeavyAttack() {
		SetStateToAttacking();
		comboSystem.HeavyAttack();
	}

	public void SetClone(List<KeyStroke> keyStrokes, List<ComboSystemScript.AttackType> attackListState, float lastAttackTime) {
		//this line is for when the clones have to rerecord after being killed for out of bounds
		if (keyList == null) {
			keyList = new List<KeyStroke>();
		}
		// Delays in the strokes are measured from this moment, so replay starts when SetClone is
		// called; strokes are appended to any already queued.
		startRecTime = Time.time;
		
		for (int i = 0; i < keyStrokes.Count; i++) {
			keyList.Add(keyStrokes[i]);
		}
		
		comboSystem.SetAttackList(CloneAttackList(attackListState));
		// lastAttackTime arrives already shifted by PlayBack, so the clone's combo timing matches
		// what it was when recording started.
		comboSystem.SetTimeOfLastAttack(lastAttackTime);
	}
	
	public void Damage(int damage, Vector3 enemyPosition){
	}
	
	protected void Dodge() {
		SetStateToDodging();
	}

	protected bool IsGrounded() {
		Vector3 rayStartPos = transform.position;
		// A 2-unit ray straight down from the pivot; any collider it hits counts as ground.
		return Physics.Raycast(rayStartPos, Vector3.down, 2.0f);
	}

	protected List<ComboSystemScript.AttackType> CloneAttackList(List<ComboSystemScript.AttackType> list) {
		// Shallow copy with capacity preset to the source count; the elements themselves are
		// reused.
		List<ComboSystemScript.AttackType> newList = new List<ComboSystemScript.AttackType>(list.Count);
		for (int i = 0; i < list.Count; i++) {
			newList.Add(list[i]);
		}
		return newList;
	}
}
