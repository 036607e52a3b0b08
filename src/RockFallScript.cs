using UnityEngine;
using System.Collections;

/// <summary>
/// Rockfall cutscene: seals the way back and holds the player for two seconds while the screen
/// shakes.
/// </summary>
public class RockFallScript : MonoBehaviour {
    public GameObject rockFall; //the parent of the rock animation
    private bool triggered;
    public GameObject dustParticles; //particles on impact
    public GameObject blockingCollider; //collider that blocks the back

	public void Start() {
        triggered = false;
	}

    void OnTriggerEnter(Collider col) {
        if (!triggered && col.gameObject == GameManager.instance.player.gameObject) { //run the "cutscene"
            triggered = true;
            StartCoroutine(TrapPlayer());
        }
    }

    IEnumerator TrapPlayer() {
        // The blocker is on before the animation so the player cannot slip back during it.
        blockingCollider.SetActive(true);
        float timer = Time.time;
        dustParticles.SetActive(true);
        rockFall.GetComponent<AudioSource>().Play();
        rockFall.GetComponent<Animator>().SetTrigger("TrapPlayer");
        GameManager.instance.player.SetStateToCutscene(); //freeze the player for a two seconds

        // Shake is called every frame for 2 scaled seconds.
        while(timer+2.0f> Time.time) {
            GameManager.instance.ScreenShake(0.3f, 0.3f);
            yield return null;
        }
        // Restores Idle even if the player was in another state before.
        GameManager.instance.player.SetStateToIdle();
        yield return null;
    }
}
