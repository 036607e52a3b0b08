/*
 * Runs a Unity player character as a state machine. SetState stores a PlayerStates value in
 * currentState and starts that state's coroutine. Each coroutine loops only while currentState
 * still matches, polls input every frame and hands off by calling SetState again. Attacks go
 * through the ComboSystemScript on the same GameObject, which also hosts the power-up coroutine.
 * Dodge and dash drive Rigidbody velocity from animation curves, death respawns at a checkpoint or
 * loads a scene, and culling trades clones for health.
 */
using UnityEngine;
using System.Collections;

public class PlayerController_v2 : MonoBehaviour
{
    /// <summary>
    /// This is used in Update as a speed threshold, not as a ray length: a velocity magnitude of
    /// 0.1 or less counts as standing still. IsGrounded uses its own 2-unit ray.
    /// </summary>
    protected const float isGroundedRayLength = 0.1f;

    /// <summary>
    /// Death, hurt and dash sounds share this one source, so each Play swaps the clip and stops
    /// whatever was playing.
    /// </summary>
    internal AudioSource playerAudio;

	public TrailRenderer trailRenderer;

	/// <summary>
	/// Set to maxHealth in Start and on checkpoint respawn, lowered by TakeDamage without a floor,
	/// and raised by CullClones, which clamps at maxHealth.
	/// </summary>
	internal int currentHealth;

	protected Animator animator;

	[Header("Dodge Attributes")]
	public AnimationCurve dodgeRollCurve;
	/// <summary>
	/// Progress along dodgeRollCurve; each dodge resets it to 0 and runs until it passes 1.
	/// </summary>
	protected float curveDelta;

	[Header("Dash Attributes")]
	public AnimationCurve dashAttackCurve;
	private float dashCurveDelta;

	public ParticleSystem cloneCullParticle;

	/// <summary>
	/// Stays true while a MoveForward lunge runs; StopMoving clears it, which ends
	/// MoveForwardCoroutine's wait.
	/// </summary>
	private bool attackMoving;

	//Powerup
	public GameObject powerUpParticle;
	public GameObject axeObject;
	public Material axePowerUpMaterial;
	/// <summary>
	/// Non-null from PowerUp until the end of PowerUpCoroutine's fade; PowerUp checks it to avoid
	/// overlapping runs.
	/// </summary>
	private Coroutine powerUpRoutine;

	[Header("Equipment Slots")]
	public Transform handSlot;
	public Transform headSlot;

	/// <summary>
	/// While true, an attack press is stored in bufferedAttack instead of starting. Storing clears
	/// it, and OnIdleState clears it on entry.
	/// </summary>
	internal bool buffering;

	/// <summary>
	/// When true, the stick axes are turned a quarter turn: horizontal reads Vertical and vertical
	/// reads negated Horizontal, in both GetStickDirection and ListenForMovementInput.
	/// </summary>
	internal bool cameraSwitch;

	/// <summary>
	/// Null means nothing is stored. A stored Light or Heavy attack is fired by
	/// ListenForAttackInput the next time it runs with buffering false.
	/// </summary>
	private ComboSystemScript.AttackType bufferedAttack = ComboSystemScript.AttackType.Null;

	/// <summary>
	/// A null checkpoint makes death load a scene instead of respawning here.
	/// </summary>
	internal CheckpointScript currentCheckpoint;

	/// <summary>
	/// Makes the right trigger fire once per pull. It is set when a dash starts and cleared in
	/// Update only when the axis is back at 0, so holding the trigger does not dash again.
	/// </summary>
	protected bool leftTriggerIsDown = false;
	protected bool rightTriggerIsDown = false;

	/// <summary>
	/// Kept between RotateTowardTarget calls and replaced only by an enemy at a smaller angle from
	/// the player's facing.
	/// </summary>
	protected EnemyBaseScript attackTarget;
	protected ComboSystemScript comboSystem;
	/// <summary>
	/// Every state coroutine loops on this value, so writing a new state ends the old coroutine's
	/// loop when it next resumes.
	/// </summary>
	protected PlayerStates currentState;

    //movement fields
    [Header("Movement Attributes")]
    public float movementSpeed = 8f;
    /// <summary>
    /// movementSpeed is the live value; these two are what it gets reset to. Dodging sets run
    /// speed, and releasing Dodge or leaving an attack sets walk speed.
    /// </summary>
    public float walkMovementSpeed = 8f;
    public float runMovementSpeed = 12f;

    /// <summary>
    /// GrabbedState and FlyingState are entered through their own setters, which pass a holder or a
    /// force to the coroutine.
    /// </summary>
    protected enum PlayerStates
    {
        IdleState,
        AttackingState,
        GrabbedState,
        DodgingState,
        FlyingState,
        DashAttackState,
        DeadState,
        CutsceneState,
		CullingState
    }

    //attack fields
    [Header("Attack Attributes")]
    public float autoTargetAngle = 45f;

    //health fields
    [Header("Health Attributes")]
    public int maxHealth = 100;

    //dodge fields
    public float rampSpeed = 10000f;
    /// <summary>
    /// rampSpeed is curve progress per second. At 10000 and 60 fps, one frame adds about 167, so
    /// the dodge loop ends after its first frame.
    /// </summary>
    public float dodgeBaseSpeed = 10f;

    //dash fields
    public float dashRampSpeed = 10000f;
    public float dashBaseSpeed = 20f;

	//Dash cooldown
	public float dashCooldown = 5f;
	/// <summary>
	/// False from the start of DashCooldown until dashCooldown seconds later; death and cutscene
	/// also set it back to true.
	/// </summary>
	private bool canDash = true;
	//Dash cooldown end

	[Header("Culling Attributes")]
	public float cullChannelTime = 1f;
	/// <summary>
	/// Health restored for each clone destroyed by CullClones.
	/// </summary>
	public int cullHealthReturn = 25;

	[Header("Powerup Attributes")]
	//Powerup fields
	public float powerUpTimer = 5f;
	public float vignetteAmount = 10f;
	public float vignetteLerpIn = 0.2f;
	public float vignetteLerpOut = 0.2f;
	/// <summary>
	/// Vignette intensity read at Start; OnDeathState restores it. It stays 0 if the main camera
	/// has no vignette component.
	/// </summary>
	private float startVignette;

	[Header("Damage Attributes")]
	public float hurtShakeDuration = 0.1f;
	public float hurtShakeMagnitude = 0.1f;


	//overrideable functions
	protected virtual void Start()
	{
		// ComboSystemScript and AudioSource must sit on this GameObject and the Animator on a
		// child, or later calls will hit null references.
		comboSystem = GetComponent<ComboSystemScript>();

		playerAudio = GetComponent<AudioSource>();

        currentHealth = maxHealth;
        animator = GetComponentInChildren<Animator>();
		// Entering idle here starts the first input-polling coroutine.
		SetState(PlayerStates.IdleState);

		// Gear recorded in StatsManager is instantiated into the slots. EquipGear writes the same
		// gear back to the same fields.
		if (StatsManager.instance != null) {
			if (StatsManager.instance.currentlyEquippedHand != null) {
				EquipGear (StatsManager.instance.currentlyEquippedHand);
			}
			if (StatsManager.instance.currentlyEquippedHead != null) {
				EquipGear (StatsManager.instance.currentlyEquippedHead);
			}
		}

		if (Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> () != null) {
			startVignette = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ().intensity;
		}

	}

    protected virtual void Update()
    {
		// Key shortcuts: Escape quits, N reloads the current scene, P starts a power-up, and 1 to
		// 3 load scenes through SceneManager.instance.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
		if (Input.GetKeyDown(KeyCode.N))
		{
			Application.LoadLevel(Application.loadedLevel);
		}
			if (Input.GetKeyDown(KeyCode.P))
		{
			PowerUp();
		}

		// Undoes the run speed OnDodgingState sets, so running lasts from a dodge until the Dodge
		// button is released.
		if (Input.GetButtonUp ("Dodge")) {
			movementSpeed = walkMovementSpeed;
		}

		// Re-arms the dash trigger once it is fully released.
		if (rightTriggerIsDown == true && Input.GetAxis ("RightTrigger") == 0) {
			rightTriggerIsDown = false;
		}

		// While the body is nearly still and the hamHand is locked, a HamHandTimer coroutine is
		// started on each frame the condition holds.
		if (GetComponent<Rigidbody>().velocity.magnitude <= isGroundedRayLength && StatsManager.instance.hamHand.isLocked)
		{
			StartCoroutine(StatsManager.instance.HamHandTimer());
		}

		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			SceneManager.instance.LoadLevel(SceneManager.instance.tutorial);
		} if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			SceneManager.instance.LoadLevel(SceneManager.instance.mainLevel);
		} if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			SceneManager.instance.LoadLevel(SceneManager.instance.finalLevel);
		}
    }

    public virtual void TakeDamage(int damage, GameObject source)
    {
		GameManager.instance.ScreenShake(hurtShakeDuration, hurtShakeMagnitude);
		if(GetComponent<HitFlash>() != null)
			StartCoroutine(GetComponent<HitFlash>().Flash());
		// Health can go below zero. The death branch runs only once, because a second lethal hit
		// finds DeadState already set. For example, 10 health and 25 damage gives -15 and death; a
		// later hit lowers it further with no repeat.
		currentHealth -= damage;
		if (currentHealth <= 0 && currentState != PlayerStates.DeadState)
		{
			SetStateToDead();
            animator.Play("Death");
			playerAudio.clip = AudioManager.instance.playerDeathClip;
			playerAudio.loop = false;
			playerAudio.Play();
		}
		// The hurt clip is put in and played only when nothing is playing and the player is
		// alive, so the death clip is not cut off.
		if (playerAudio.isPlaying == false && currentState != PlayerStates.DeadState)
		{
			playerAudio.clip = AudioManager.instance.playerHurtSounds[UnityEngine.Random.Range(0, AudioManager.instance.playerHurtSounds.Length)];
			playerAudio.loop = false;
			playerAudio.Play();
		}

    }

    //state transition functions
    private void SetState(PlayerStates newState)
    {
        // currentState is written before the coroutine starts, so the new coroutine's loop sees
        // its own state and the previous coroutine exits on its next resume. GrabbedState and
        // FlyingState start nothing here; their public setters start the coroutines with
        // arguments.
        currentState = newState;

        switch (currentState)
        {
            case PlayerStates.IdleState:
                StartCoroutine(OnIdleState());
                break;
            case PlayerStates.AttackingState:
                StartCoroutine(OnAttackingState());
                break;
            case PlayerStates.GrabbedState:
                break;
            case PlayerStates.DodgingState:
                StartCoroutine(OnDodgingState());
                break;
            case PlayerStates.FlyingState:
                break;
            case PlayerStates.DashAttackState:
                StartCoroutine(OnDashAttackState());
                break;
            case PlayerStates.DeadState:
                StartCoroutine(OnDeathState());
                break;
            case PlayerStates.CutsceneState:
                // Only the cutscene transition stops all coroutines, which also cancels a running
                // dash cooldown (the power-up runs on comboSystem), so canDash is set back to true inside
                // OnCutsceneState.
                StopAllCoroutines();
                StartCoroutine(OnCutsceneState());
                break;
            case PlayerStates.CullingState:
                StartCoroutine(OnCullingState());
                break;
        }
    }

    public virtual void SetStateToIdle()
    {
        SetState(PlayerStates.IdleState);
    }

    public virtual void SetStateToAttacking()
    {
        SetState(PlayerStates.AttackingState);
    }

    public virtual void SetStateToGrabbed(GameObject holder)
    {
        currentState = PlayerStates.GrabbedState;
        StartCoroutine(OnGrabbedState(holder));
    }

    public virtual void SetStateToDodging()
    {
        SetState(PlayerStates.DodgingState);
    }

    public virtual void SetStateToFlying(Vector3 force)
    {
        currentState = PlayerStates.FlyingState;
        StartCoroutine(OnFlyingState(force));
    }

    public virtual void SetStateToDashing()
    {
        SetState(PlayerStates.DashAttackState);
    }

    public virtual void SetStateToDead()
    {
        SetState(PlayerStates.DeadState);
    }

    public virtual void SetStateToCutscene()
    {
        SetState(PlayerStates.CutsceneState);
    }

    //state functions
    protected IEnumerator OnIdleState()
    {
		// With a stored attack, idle fires it at once and usually switches straight to attacking.
		// If buffering is still set, this call only re-stores the attack, and the loop fires it on
		// the first frame.
		if (bufferedAttack != ComboSystemScript.AttackType.Null)
		{
			ListenForAttackInput();
		}
		buffering = false;

        while (currentState == PlayerStates.IdleState)
        {
            // All listeners run every frame even after one has changed state, so a later one in
            // the same frame can overwrite an earlier change.
            ListenForMovementInput();
            ListenForDodgeInput();
            ListenForAttackInput();
            ListenForDashInput();
			// Culling starts only while the game is not paused and only on the frame A is pressed.
			if (Time.timeScale > 0 && ListenForAButton())
			{
				SetState(PlayerStates.CullingState);
			}
            yield return null;
        }
    }

    protected virtual IEnumerator OnAttackingState()
    {
        // Attacks start from a standstill; lunges come later from MoveForward animation events.
        GetComponent<Rigidbody>().velocity = Vector3.zero;

		Vector3 origDirection = transform.forward;

		Vector3 targetRotation = origDirection;

        while (currentState == PlayerStates.AttackingState)
        {
            ListenForDodgeInput();

			//if buffering, listen for next attack input
			if (comboSystem.lastAnimation != "RadialAttack") {
				Vector3 stickDirection = GetStickDirection ();

				if (stickDirection != Vector3.zero) {
					targetRotation = stickDirection;
					transform.rotation = Quaternion.LookRotation (Vector3.RotateTowards (transform.forward, targetRotation, (Time.deltaTime * 1.5f), 0.0f));
				}
			}
			// During the combo's buffer window, only the first press is stored.
			if(buffering && bufferedAttack == ComboSystemScript.AttackType.Null)
			{
				ListenForAttackInput();
			}

            yield return null;
        }

		// Runs once the state changes, so speed after any attack is back at walk speed.
		movementSpeed = walkMovementSpeed;
    }

	protected Vector3 GetStickDirection(){
		float horizontal = Input.GetAxis ("Horizontal");
		float vertical = Input.GetAxis ("Vertical");

		if (cameraSwitch) {
			horizontal = Input.GetAxis ("Vertical");
			vertical = Input.GetAxis ("Horizontal") * -1;
		}

		// Normalised, so a diagonal is no faster than a straight push; a centred stick gives
		// Vector3.zero.
		Vector3 stickDirection = new Vector3(horizontal, 0, vertical).normalized;

		return stickDirection;
	}

    protected virtual IEnumerator OnGrabbedState(GameObject holder)
    {
        animator.Play("Flying");
        // The collider is off while carried and is turned back on whichever way the loop ends.
        GetComponent<Collider>().enabled = false;
        GameManager.instance.mainCamera.SetMinLerp();
        while (holder != null && currentState == PlayerStates.GrabbedState)
        {
            // The player is kept 1.5 units below the holder each frame.
            transform.position = new Vector3(holder.transform.position.x, holder.transform.position.y - 1.5f, holder.transform.position.z);
            yield return null;
        }
        GetComponent<Collider>().enabled = true;
        // Falls back to idle only when the holder is gone; if another state took over, that state
        // is kept.
        if (holder == null && currentState == PlayerStates.GrabbedState)
        {
            SetState(PlayerStates.IdleState);
        }
    }

    protected virtual IEnumerator OnFlyingState(Vector3 force)
    {
        // The force is added once, with the default ForceMode.Force.
        GetComponent<Rigidbody>().AddForce(force);
        animator.Play("Flying");
        GameManager.instance.mainCamera.SetState(CameraController.CameraState.Thrown);
        // The flying state never leaves itself. It plays the landing animation on ground contact,
        // but currentState stays FlyingState until some other caller changes it. A launch from
        // the ground waits for the physics step that applies the force and counts as flying while
        // the body still rises.
        yield return null;
        // Ends only when the 2-unit ground ray hits and the body is no longer rising.
        while (!IsGrounded() || GetComponent<Rigidbody>().velocity.y > 0f)
        {
            RotateToFaceVelocity();
            yield return null;
        }
        GameManager.instance.mainCamera.SetState(CameraController.CameraState.Transition);
        // Plays the landing animation only if nothing else has taken over during the flight.
        if (currentState == PlayerStates.FlyingState)
            animator.Play("Landing");
        yield return null;
    }

    protected IEnumerator OnDashAttackState()
    {
		playerAudio.clip = AudioManager.instance.dashClip;
		playerAudio.loop = false;
		playerAudio.Play();

        GetComponent<Rigidbody>().velocity = Vector3.zero;
        Physics.IgnoreLayerCollision(9, 10, true);
        // Reset so each dash plays dashAttackCurve from its start.
        dashCurveDelta = 0;

		GameManager.instance.mainCamera.SetState(CameraController.CameraState.Dash);
		//Get on the Motion Blur before dashing
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur> ().enabled = true;
		// Chromatic aberration is 25 during the dash; the end of the dash, death and cutscene set
		// it back to 0.2.
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().chromaticAberration = 25f;
		//and the ultrainstinct vignette

        while (dashCurveDelta <= 1 && currentState == PlayerStates.DashAttackState)
        {
            dashCurveDelta += Time.deltaTime * dashRampSpeed;
            // Speed is the curve value times dashBaseSpeed along the facing. Unlike dodge, this
            // sets the whole velocity, vertical part included.
            Vector3 newVelocity = dashAttackCurve.Evaluate(dashCurveDelta) * dashBaseSpeed * transform.forward;
            GetComponent<Rigidbody>().velocity = newVelocity;

            RaycastHit hitInfo;
            // The player is snapped to whatever the downward ray hits, plus 1.5 units. Over a gap,
            // where the ray hits nothing, the player keeps its height.
            if (Physics.Raycast(transform.position, Vector3.down, out hitInfo))
            {
                transform.position = hitInfo.point;
                transform.Translate(Vector3.up * 1.5f);
            }
            yield return null;
        }
		//get off of it
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur> ().enabled = false;
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().chromaticAberration = 0.2f;

		GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Collisions are restored after every dash, even an interrupted one.
        Physics.IgnoreLayerCollision(9, 10, false);

		// Clones are placed around the player at the end of every dash, interrupted or not.
		SummonClones();

        // Returns to idle only if no other state was set during the dash.
        if (currentState == PlayerStates.DashAttackState)
        {
            SetState(PlayerStates.IdleState);
        }
        GameManager.instance.mainCamera.SetState(CameraController.CameraState.Transition);
    }

    protected IEnumerator OnDodgingState()
    {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        // One movement read turns the player toward the stick before the roll; the curve velocity
        // then replaces that movement.
        ListenForMovementInput();
        // Restarting Dodge at normalised time 0 replays it even if it is already playing.
        animator.Play("Dodge", -1, 0f);
		CloneManager.instance.Dodge();
        curveDelta = 0;
        movementSpeed = runMovementSpeed;
        Physics.IgnoreLayerCollision(9, 10, true);
        // This loop does not check currentState, so a dodge cut short by another state keeps
        // setting velocity until the curve finishes.
        while (curveDelta <= 1)
        {
            curveDelta += Time.deltaTime * rampSpeed;
            Vector3 newVelocity = dodgeRollCurve.Evaluate(curveDelta) * dodgeBaseSpeed * transform.forward;
            // The vertical velocity is kept, so gravity still acts during the roll.
            newVelocity.y = GetComponent<Rigidbody>().velocity.y;
            GetComponent<Rigidbody>().velocity = newVelocity;
            yield return null;
        }
        Physics.IgnoreLayerCollision(9, 10, false);
        if (currentState == PlayerStates.DodgingState)
        {
            SetState(PlayerStates.IdleState);
        }
    }

    protected IEnumerator OnDeathState()
    {
        // Clears camera effects and layer collision settings that an interrupted dash would leave
        // on.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur> ().enabled = false;
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().chromaticAberration = 0.2f;
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ().intensity = startVignette;
        Physics.IgnoreLayerCollision(9, 10, false);
		if (HUDScript.instance != null)
		{
			HUDScript.instance.RefreshDashCooldown();
		}
		//reset cooldown
		canDash = true;
        yield return new WaitForSeconds(5f);
        // Without a checkpoint, a scene with a WaveSpawner goes to the game-over stats scene and
        // any other scene reloads. With a checkpoint, enemies are cleared and the player is moved,
        // healed, set idle and the checkpoint reloaded.
        if (currentCheckpoint == null)
        {
            if (FindObjectOfType<WaveSpawner>() != null)
            {
                Application.LoadLevel("StatsScreen_GameOver");
            }
            else
            {
                Application.LoadLevel(Application.loadedLevel);
            }
        }
        else
        {
            EnemyManager.instance.ClearAllEnemies();
            transform.position = currentCheckpoint.transform.position;
            currentHealth = maxHealth;
            animator.Play("Idle");
            SetState(PlayerStates.IdleState);
            currentCheckpoint.ReloadCheckpoint();
        }
    }

    protected IEnumerator OnCutsceneState()
    {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur> ().enabled = false;
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().chromaticAberration = 0.2f;
        Physics.IgnoreLayerCollision(9, 10, false);
        animator.Play("Idle");
		if (HUDScript.instance != null)
		{
			HUDScript.instance.RefreshDashCooldown();
		}
		//reset cooldown
		canDash = true;
        // Holds the player until some other caller sets a new state.
        while (currentState == PlayerStates.CutsceneState)
        {
            yield return null;
        }
    }

	protected IEnumerator OnCullingState(){
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		//animation for culling happens here
		HUDScript.instance.StartCullChannel();
		animator.Play ("Culling");
		float startTime = Time.time;
		// Channelling lasts while A is held and the state is unchanged, for at most
		// cullChannelTime seconds. Dodge, dash or attack input can change the state and cancel it.
		while (Input.GetButton ("AButton") && currentState == PlayerStates.CullingState) {
			if (Time.time >= startTime + cullChannelTime) {
				break;
			}
			ListenForDodgeInput();
			ListenForDashInput();
			ListenForAttackInput();
			yield return null;
		}
		// If the channel was not cancelled, the player goes idle. The idle animation and the end
		// of the HUD channel follow only if A was released early; holding A for the full time, for
		// example 1 second, leaves the HUD channel running here.
		if (currentState == PlayerStates.CullingState) {
			SetStateToIdle ();
			if (!Input.GetButton ("AButton")) {
				animator.Play ("Idle");
				HUDScript.instance.EndCullChannel ();
			}
		} else {
			// Cancelled by another state, so only the HUD channel is ended.
			HUDScript.instance.EndCullChannel ();
		}
	}

    //input-detection functions, can be overridden to use other controls
    protected void ListenForMovementInput()
    {
        //get input from keyboard
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

		if (cameraSwitch) {
			horizontal = Input.GetAxis ("Vertical");
			vertical = Input.GetAxis ("Horizontal") * -1;
		}

        //make a vector from our input data, assign it to our actual velocity
        Vector3 newVelocity = new Vector3(horizontal, 0f, vertical).normalized * movementSpeed;
        // Vertical velocity is kept so gravity is not cancelled.
        newVelocity.y = GetComponent<Rigidbody>().velocity.y;
        GetComponent<Rigidbody>().velocity = newVelocity;

        //play running animation (for now...later, it will use movementspeed to determine if it should run, wander, whatever)
        if (movementSpeed > 0)
        {
            Vector3 horizontalCheck = newVelocity;
            horizontalCheck.y = 0f;
            // Run plays at horizontal speed of 1 or more. Below that, the animator goes to Idle
            // only if Run is the current state, so other animations are not cut.
            if (horizontalCheck.magnitude >= 1f)
            {
                animator.Play("Run");
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
            {
                animator.Play("Idle");
            }
        }

        //rotate to face direction of movement
        RotateToFaceVelocity();
    }

    protected void ListenForDodgeInput()
    {
        //e.g. check for control input, call Dodge() when activated
        if (Input.GetButtonDown("Dodge"))
        {
            Dodge();
        }
    }

    protected void ListenForAttackInput()
    {
		//e.g. check for control input, call some attack when activated
		if (Input.GetButtonDown("LightAttack") || bufferedAttack == ComboSystemScript.AttackType.Light)
		{
			if (buffering)
			{
				bufferedAttack = ComboSystemScript.AttackType.Light;
				buffering = false;
			}
			else
			{
				LightAttack();
				bufferedAttack = ComboSystemScript.AttackType.Null;
			}
		}
		if (Input.GetButtonDown ("HeavyAttack") || bufferedAttack == ComboSystemScript.AttackType.Heavy)
		{
			if (buffering)
			{
				bufferedAttack = ComboSystemScript.AttackType.Heavy;
				buffering = false;
			}
			else
			{
			HeavyAttack();
			bufferedAttack = ComboSystemScript.AttackType.Null;
			}
		}
    }

	protected void ListenForDashInput()
	{
		// A dash needs a fully pulled trigger (axis at 1), a finished cooldown and a trigger that
		// was released since the last dash.
		if (canDash && !rightTriggerIsDown && Input.GetAxis("RightTrigger") >= 1)
		{
			animator.Play("Dash");
			DashAttack();
			rightTriggerIsDown = true;
		}
	}

	protected bool ListenForAButton()
	{
		if (Input.GetButtonDown("AButton"))
		{
			return true;
		}
		return false;
	}

    protected void DashAttack()
    {
		// The cooldown is counted from the start of the dash, not its end. HUDScript.instance is
		// used without a null check.
		StartCoroutine(DashCooldown ());
		HUDScript.instance.SetDashOnCooldown ();
        SetStateToDashing();
    }

    public void RotateTowardTarget()
    {
		float attackRange;
		if (comboSystem.lastAnimation.Equals ("Throw")) {
			// Throw uses a fixed 30-unit range; every other animation uses the combo system's
			// attackRange.
			attackRange = 30.0f;
		} else {
			attackRange = comboSystem.attackRange;
		}
        // An enemy with several colliders in range is checked once per collider.
        Collider[] others = Physics.OverlapSphere(transform.position, attackRange);

        for (int i = 0; i < others.Length; i++)
        {
            if (others[i].gameObject.GetComponent<EnemyBaseScript>() != null)
            {
                EnemyBaseScript enemy = others[i].gameObject.GetComponent<EnemyBaseScript>();

                Vector3 toTarget = enemy.GetReferencePoint() - transform.position;
                // Among enemies within autoTargetAngle degrees of the facing, the target moves to
                // whichever has the smallest angle. For example, a current target at 30 degrees is
                // replaced by a new enemy at 20 degrees and untargeted.
                if (Vector3.Angle(transform.forward, toTarget) <= autoTargetAngle)
                {
                    if (attackTarget == null)
                    {
                        attackTarget = enemy;
                        enemy.Targeted();
                    }
                    else if (Vector3.Angle(transform.forward, toTarget) < Vector3.Angle(transform.forward, attackTarget.GetReferencePoint() - transform.position))
                    {
                        attackTarget.Untarget();
                        attackTarget = enemy;
                        enemy.Targeted();
                    }
                }
            }
        }

        if (attackTarget != null)
        {
			// Range is measured to the enemy's transform, while aim uses its reference point; a
			// target beyond range is dropped.
			if(Vector3.Distance(transform.position, attackTarget.transform.position) > attackRange){
				attackTarget.Untarget();
				attackTarget = null;
			}
			else{
        		Vector3 lookTo = attackTarget.GetReferencePoint() - transform.position;
        		// Flattened so the player only turns about the vertical axis.
        		lookTo.y = 0f;
        		transform.rotation = Quaternion.LookRotation(lookTo, Vector3.up);
				GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			}
        }
    }

    protected void RotateToFaceVelocity()
    {
        Vector3 lookTo = GetComponent<Rigidbody>().velocity.normalized;
        lookTo.y = 0f;
        // A zero horizontal direction, as when standing still or moving straight up or down,
        // leaves the rotation unchanged.
        if (lookTo != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(lookTo, Vector3.up);
        }
        // Angular velocity is cleared so physics does not spin the player away from the set
        // facing.
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

    public void LightAttack()
    {
        //attack code...
		comboSystem.LightAttack();
        SetStateToAttacking();
    }

	public void HeavyAttack()
	{
		comboSystem.HeavyAttack();
		SetStateToAttacking();
	}

    protected void Dodge()
    {
        SetStateToDodging();
    }

    protected bool IsGrounded()
    {
        Vector3 origin = transform.position;
        // Grounded means any collider lies within 2 units below the player's pivot.
        return Physics.Raycast(origin, Vector3.down, 2f);
    }

    public void SpawnRangedObject()
    {
        // Spawns at one unit along the player's up axis, with the player's rotation.
        Instantiate(GameManager.instance.rangedObject, transform.position + transform.up, transform.rotation);
    }

    private void SummonClones()
    {
        int numReady = 0;
        foreach (CloneController clone in CloneManager.instance.clones)
        {
            if (clone.CanSummon())
            {
                numReady++;
            }
        }

        // Ready clones are counted from 1 so they are spread evenly on a circle of radius 3. For
        // example, with 4 ready clones the angles are 90, 180, 270 and 360 degrees, whichever
        // clones in the list are not ready.
        int numPlaced = 0;
        for (int i = 1; i <= CloneManager.instance.clones.Count; i++)
        {
            if (CloneManager.instance.clones[i-1].CanSummon())
            {
                numPlaced++;
                Vector3 pos = new Vector3();
                pos.x = Mathf.Cos((2 * Mathf.PI / numReady) * numPlaced) * 3f + transform.position.x;
                pos.y = transform.position.y;
                pos.z = Mathf.Sin((2 * Mathf.PI / numReady) * numPlaced) * 3f + transform.position.z;
                NavMeshHit hit;
                // Each clone is placed at the nearest NavMesh point within 10 units; if none is
                // found, that clone is not moved.
                if (NavMesh.SamplePosition(pos, out hit, 10f, NavMesh.AllAreas))
                {
                    CloneManager.instance.clones[i - 1].SetStateToSummoning();
                    pos = hit.position;
                    CloneManager.instance.clones[i - 1].transform.position = pos;
                    CloneManager.instance.clones[i - 1].SetStateToIdle();
                }
            }
        }
    }
	private IEnumerator DashCooldown()
	{
		canDash = false;
		yield return new WaitForSeconds (dashCooldown);
		// The wait runs as a coroutine on this component, so StopAllCoroutines in the cutscene
		// transition cancels it.
		canDash = true;
	}

	public void CullClones()
	{
		Instantiate (cloneCullParticle, transform.position - transform.up * 1f, cloneCullParticle.transform.rotation);
		// The loop runs over a snapshot array, so any change DestroyClone makes to the list does
		// not affect it.
		CloneController[] cloneArray = CloneManager.instance.clones.ToArray ();
		for (int i = 0; i < cloneArray.Length; i++) {
			// Clones are destroyed only while health is below max. With max 100, health 60 and a
			// return of 25, two clones go (60, 85, 110), and health is then clamped to 100.
			if (currentHealth >= maxHealth) {
				break;
			}
			cloneArray [i].DestroyClone();
			currentHealth += cullHealthReturn;
			StatsManager.instance.CloneMurder ();
		}

		if (currentHealth >= maxHealth) {
			currentHealth = maxHealth;
		}
	}

	//Called by animation event
	public void MoveForward(float multiplier){
		attackMoving = true;
        // Animation events call this to lunge and StopMoving to end the lunge.
        StartCoroutine(MoveForwardCoroutine(multiplier));
    }

	public void StopMoving(){
		attackMoving = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	public IEnumerator MoveForwardCoroutine(float multiplier){
		// Velocity is set once. The loop then waits until StopMoving is called or the state leaves
		// attacking and idle, and then zeroes velocity.
		GetComponent<Rigidbody>().velocity = transform.forward * movementSpeed * multiplier;
		while((currentState == PlayerStates.AttackingState || currentState == PlayerStates.IdleState) && attackMoving){
			yield return null;
		}

		StopMoving ();
	}

	public void PowerUp(){
		// A power-up still running, its fade included, is not started again, so the materials and
		// vignette it saved stay the ones to go back to.
		if (powerUpRoutine == null)
			powerUpRoutine = comboSystem.StartCoroutine (PowerUpCoroutine ());
	}

	public IEnumerator PowerUpCoroutine(){
		comboSystem.PowerUp ();

		//Look into the view
		Material[] oldMats = axeObject.GetComponent<MeshRenderer>().materials;
		// The renderer gets a two-element array holding the power-up material twice.
		axeObject.GetComponent<MeshRenderer>().materials = new Material[] { axePowerUpMaterial, axePowerUpMaterial };

		//Put on the particle effect
		GameObject particle = Instantiate(powerUpParticle, axeObject.transform.position, axeObject.transform.rotation);
		// Parenting makes the particle follow the axe.
		particle.transform.parent = axeObject.transform;

		//Vignette background
		UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration vignette = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
		float baseVignette = vignette.intensity;

		// Absolute end time for the power-up; death also ends it early.
		float timer = Time.time + powerUpTimer;

		while (Time.time < timer && currentState != PlayerStates.DeadState) {
			// Intensity rises by vignetteLerpIn per frame, not per second. For example, from 0
			// with steps of 0.2 it reaches 10 after 50 frames and is then held there.
			if (vignette.intensity < vignetteAmount) {
				vignette.intensity += vignetteLerpIn;
			} else {
				vignette.intensity = vignetteAmount;
			}

			yield return null;
		}

		yield return null;

		particle.GetComponentInChildren<ParticleSystem>().Stop ();

		//Revert power up looks
		axeObject.GetComponent<MeshRenderer>().materials = oldMats;

		comboSystem.EndPowerUp ();

		//Fade
		while (vignette.intensity > baseVignette) {
			vignette.intensity -= vignetteLerpOut;
			yield return null;
		}

		vignette.intensity = baseVignette;
		// Cleared only after the fade, which lets PowerUp start again.
		powerUpRoutine = null;

		yield return null;

	}

	public void EquipGear(Equipment newGear){
		Transform equipmentSlot;
		// Only Hand and Head gear is recorded in StatsManager; any other type goes to the hand
		// slot without being recorded.
		if (newGear.type == Equipment.EquipmentType.Hand) {
			equipmentSlot = handSlot;
			StatsManager.instance.currentlyEquippedHand = newGear;
		} else if (newGear.type == Equipment.EquipmentType.Head) {
			equipmentSlot = headSlot;
			StatsManager.instance.currentlyEquippedHead = newGear;
		} else {
			equipmentSlot = handSlot;
		}
		// Only the first Equipment found under the slot is removed before the new gear is added.
		Equipment toDestroy = equipmentSlot.GetComponentInChildren<Equipment> ();
		if (toDestroy != null) {
			Destroy (toDestroy.gameObject);
		}

		// A copy of the given gear is made at the slot's pose and parented to it, so it follows
		// the slot.
		GameObject newEquipment = Instantiate (newGear.gameObject, equipmentSlot.position, equipmentSlot.rotation);
		newEquipment.transform.SetParent (equipmentSlot);

	}
}
