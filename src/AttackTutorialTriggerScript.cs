using UnityEngine;
using System.Collections;

/// <summary>
/// Shows light then heavy attack panels once; leaving the trigger cuts the sequence short.
/// </summary>
public class AttackTutorialTriggerScript : MonoBehaviour {
    private PlayerController_v2 player;
    private bool triggered;
    public GameObject lightAttackPanel;
    public GameObject heavyAttackPanel;

    public void Start() {
        player = GameManager.instance.player;
        triggered = false;
    }

	public void OnTriggerEnter(Collider col) {
        if(!triggered && col.gameObject == player.gameObject) {
            triggered = true;
            StartCoroutine(PlayAttackTutorial());
        }
	}

    public void OnTriggerExit(Collider col) {
        if (col.gameObject == player.gameObject) {
            // Stopping can leave a panel active, and triggered stays true so it does not replay.
            StopAllCoroutines();
        }
    }

    public IEnumerator PlayAttackTutorial() {
        lightAttackPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        // The object is deactivated on the same frame, so the fade is not seen.
        lightAttackPanel.GetComponent<Animator>().Play("Tutorial_LightAttackPanel_FadeOut"); //fade from green to red
        lightAttackPanel.SetActive(false);
        yield return new WaitForSeconds(1);
        heavyAttackPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        heavyAttackPanel.GetComponent<Animator>().Play("Tutorial_HeavyAttackPanel_FadeOut");
        heavyAttackPanel.SetActive(false);
    }
}
