/*
 * Relays calls from this object to the PlayerController_v2 and ComboSystemScript found on it or
 * its parents: state changes, hit checks, ranged spawns, movement, input buffering, trail
 * rendering and clone culling. It also plays its own footstep sound and particle. The references
 * are resolved in Start, so the relays need Start to have run and those components to exist on
 * this object or a parent.
 */
using UnityEngine;

public class PlayerAnimatorWrapper : MonoBehaviour {
	private PlayerController_v2 playerController;
	private ComboSystemScript comboSystem;
	private AudioSource playerAudio;
	public ParticleSystem footstepParticle;
	public Vector3 particleOffset;
	
	void Start(){
		playerController = this.GetComponentInParent<PlayerController_v2>();
		comboSystem = this.GetComponentInParent<ComboSystemScript>();
		playerAudio = this.GetComponentInParent<AudioSource>();
		
		// Overrides any inspector value, so footstep particles spawn one unit below the player's
		// position.
		particleOffset = Vector3.up;
	}
	
	void SetStateToIdle() {
		playerController.SetStateToIdle();
	}
	
	void SetStateToDashing() {
		playerController.SetStateToDashing();
	}
	
	void EndAttack() {
		comboSystem.EndAttack();
	}
	
	public void LightAttackHitCheck() {
		comboSystem.LightAttackHitCheck();
	}
	
	public void HeavyAttackHitCheck() {
		comboSystem.HeavyAttackHitCheck();
	}
	
	public void RadialAttackHitCheck() {
		comboSystem.RadialAttackHitCheck();
	}
	
	public void ExecuteAttackHitCheck() {
		comboSystem.ExecuteAttackHitCheck();
	}
	
	public void SpawnRangedObject() {
		playerController.SpawnRangedObject();
	}
	
	/// <summary>
	/// Both the clip and the particle depend on an AudioSource being found, and the particle is
	/// placed relative to GameManager's player rather than this object.
	/// </summary>
	public void Footsteps() {
		if (playerAudio != null) {
			playerAudio.clip = AudioManager.instance.footsteps;
			playerAudio.Play();
			if (footstepParticle != null) {
				Instantiate(footstepParticle, GameManager.instance.player.transform.position - particleOffset, Quaternion.identity);
			}
		}
	}
	
	public void MoveForward(float multiplier) {
		playerController.MoveForward(multiplier);
	}
	
	public void StopMoving() {
		playerController.StopMoving();
	}
	
	public void BeginBuffering() {
		playerController.buffering = true;
	}
	
	public void StopBuffering() {
		playerController.buffering = false;
	}

	public void StartTrailRenderer()
	{
		comboSystem.StartTrailRender();
	}

	public void StopTrailRenderer()
	{
		comboSystem.StopTrailRender();
	}
	
	public void CullClones() {
		playerController.CullClones();
	}
	
}
