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
            // The panels are hidden with the sequence, and triggered stays true so it does not
            // replay.
            StopAllCoroutines();
            lightAttackPanel.SetActive(false);
            heavyAttackPanel.SetActive(false);
        }
    }

    public IEnumerator PlayAttackTutorial() {
        lightAttackPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        // Each panel stays up for a second of fade before it is deactivated.
        lightAttackPanel.GetComponent<Animator>().Play("Tutorial_LightAttackPanel_FadeOut"); //fade from green to red
        yield return new WaitForSeconds(1);
        lightAttackPanel.SetActive(false);
        heavyAttackPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        heavyAttackPanel.GetComponent<Animator>().Play("Tutorial_HeavyAttackPanel_FadeOut");
        yield return new WaitForSeconds(1);
        heavyAttackPanel.SetActive(false);
    }
}
