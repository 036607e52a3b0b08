/*
 * Player HUD that mirrors the player held by GameManager. Update syncs the health bar and flashes
 * it red on a loss or green on a gain. Dash cooldown and cull channel each run as coroutines that
 * fill an image, started and stopped by calls from elsewhere. Start reads max health, channel time
 * and dash cooldown once, so later changes to them are not picked up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HUDScript : MonoBehaviour {
	public static HUDScript instance;
	public Color healthBarDefault, healthBarHightlight;
	public Color redFlash, greenFlash;
	public Color cullComplete;
	public Slider healthBar;
	public Image cullIndicator, dashCooldown, portrait, background;

	private Color baseCull;
	private float cullCompletion;
	private float cullChannelTime;
	private float dashCooldownDuration;
	private bool dashOnCooldown, cullChannel;
	private Coroutine dashRoutine;

	void Start() {
		// instance is assigned in Start, not Awake, so callers cannot reach it before this runs.
		instance = this;

		healthBar.maxValue = GameManager.instance.player.maxHealth;
		cullChannelTime = GameManager.instance.player.cullChannelTime;
		cullIndicator.fillAmount = 0;
		baseCull = cullIndicator.color;
		dashCooldownDuration = GameManager.instance.player.dashCooldown;
	}

	void Update() {
		// The bar value is written after the comparison, so the flash colour is chosen against the
		// old value and a flash starts only on a change.
		if (healthBar.value != GameManager.instance.player.currentHealth) {
			if(healthBar.value > GameManager.instance.player.currentHealth) {
                StartCoroutine(HealthBarFlash(redFlash));
            } else {
                StartCoroutine(HealthBarFlash(greenFlash));
            }

            healthBar.value = GameManager.instance.player.currentHealth;
		}	
	}

	public void SetDashOnCooldown() {
		// The handle is kept so RefreshDashCooldown can stop this run and show the bar full at
		// once.
		dashRoutine = StartCoroutine(DashOnCooldown());
	}

	public void RefreshDashCooldown() {
		if (dashRoutine != null)
			StopCoroutine(dashRoutine);
		dashOnCooldown = false;
		dashCooldown.fillAmount = 1f;
	}

	IEnumerator DashOnCooldown() {
		float cdCompletion = 0f;
		// Ends once full, at dashCooldownDuration, so a later dash's routine is the only one
		// writing the fill.
		while (cdCompletion < dashCooldownDuration) {
			cdCompletion += Time.deltaTime;
			// With a 2-second cooldown, the fill is 0.25 half a second in.
			dashCooldown.fillAmount = cdCompletion / dashCooldownDuration;
			yield return null;
		}
	}

	IEnumerator HealthBarFlash(Color flashColor) {
		// Change color
		healthBar.fillRect.GetComponent<Image>().color = flashColor;
        portrait.color = flashColor;
		yield return new WaitForSeconds(.2f);
        // Change color back
		healthBar.fillRect.GetComponent<Image>().color = healthBarDefault;
        portrait.color = Color.white;
	}

	public void StartCullChannel() {
		cullChannel = true;
		StartCoroutine(CullChannel());
	}

	IEnumerator CullChannel() {
		cullIndicator.fillAmount = 0;
		cullIndicator.color = baseCull;
		while (cullChannel && cullIndicator.fillAmount < 1f) {
			// Fills over cullChannelTime; EndCullChannel stops it early.
			cullIndicator.fillAmount += Time.deltaTime / cullChannelTime;
			yield return null;
		}

		if (cullIndicator.fillAmount >= 1f) {
			cullIndicator.color = cullComplete;
		}

		// Yield for a frame so player can be notified that check is complete
		yield return null;

		// Lerping alpha 10% toward zero per frame fades it geometrically; from 1 it drops below
		// 0.1 after 22 frames.
		while (cullIndicator.color.a > 0.1f) {
			Color color = cullIndicator.color;
			color.a = Mathf.Lerp(cullIndicator.color.a, 0, .1f);
			cullIndicator.color = color;
			yield return null;
		}

		cullIndicator.fillAmount = 0;
	}

	public void EndCullChannel() {
		cullChannel = false;
	}
}
