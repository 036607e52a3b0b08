/*
 * Shows an object the first time the player enters this trigger; on the first exit it fires that
 * object's Exit animation and destroys this trigger two seconds later.
 */
using UnityEngine;
using System.Collections;

public class UIFadeIn : MonoBehaviour
{
    public GameObject activatedObject; //object that fades
    /// <summary>
    /// Separate flags let the enter and exit reactions each fire once, independently.
    /// </summary>
    private bool entered;
    private bool exited;
    private PlayerController_v2 player;

    public void Start() {
        entered = false;
        exited = false;
        player = GameManager.instance.player;
    }

    public void OnTriggerEnter(Collider col) {
        if (!entered && col.gameObject == player.gameObject) {
            entered = true;
            activatedObject.SetActive(true);
        }
    }

    public void OnTriggerExit(Collider col) {
        if(!exited && col.gameObject == player.gameObject) {
            exited = true;
            StartCoroutine(FadeUI());
        }
    }

    IEnumerator FadeUI() { //play fadeout animation
        activatedObject.GetComponent<Animator>().SetTrigger("Exit");
        // The two-second wait lets the Exit animation play before this trigger is removed.
        yield return new WaitForSeconds(2.0f);
        Destroy(this.gameObject);
    }
}
