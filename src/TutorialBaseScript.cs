using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Slows time and lights three buttons as the player enters a set combo, then restores time and
/// hides the panel.
/// </summary>
public class TutorialBaseScript : MonoBehaviour { //base tutorial class that handles button management etc.
    protected Image buttonOne; //first ui button
    protected Image buttonTwo; //second ui button
    protected Image buttonThree; //third ui button
    protected List<ComboSystemScript.AttackType> comboList; //the current combo the player is performing
    public Color failColor; //for fading the buttons when a player messes up or has fully deactivated the tutorial
    protected bool firstCheckDone; //have we checked for the first tap yet? (so we only do it once ensuring the user does the correct attacks after) 
    private Animator animator;
    /// <summary>
    /// At 0.5 the game runs at half speed while the tutorial is active.
    /// </summary>
    public float timeScaleFactor = 0.5f; //slow down time a little more than half, so its still permissive but tense
    private float baseVignetteIntensity = 0.375f;
    public float slowDownVignetteIntensity = 5.0f;
    public float vignetteLerp = 0.8f;

	public virtual void Start () {
        // Time.timeScale is global, so every system slows until ExitTutorialSection sets it back
        // to 1.
        Time.timeScale = timeScaleFactor;
        animator = GetComponent<Animator>();
        firstCheckDone = false;
	}
	
	// Update is called once per frame
	public virtual void Update () {

	}

    protected void GetComboList() { //add combo manager
        comboList = GameManager.instance.player.GetComponent<ComboSystemScript>().GetAttackList();
    }

    /// <summary>
    /// Checks the combo list against the three attacks each frame and lights correct buttons.
    /// </summary>
    protected void CheckCombo(ComboSystemScript.AttackType firstAttack, ComboSystemScript.AttackType secondAttack, ComboSystemScript.AttackType thirdAttack) { //check each stag that the player has entered the combo properly
        // Reset every frame, which overrides any timeScale change elsewhere while this runs.
        Time.timeScale = timeScaleFactor;
        // The first call clears taps made before the panel was shown.
        if(!firstCheckDone) { //first check is done to differentiate the first combo that the player entered (since the player could have tapped while walking)
            ClearList();
            firstCheckDone = true; //first check done, so the user will have to actually time their combo's
        }
        else if(comboList.Count == 1) {
            if(comboList[0] == firstAttack) { //if we have done a move
                buttonOne.color = Color.white; //enable the first button (its dark now)
            }
            else {
                ClearButtons();
            }
        }
        else if(comboList.Count == 2) {
            if(comboList[0] == firstAttack) {
                buttonOne.color = Color.white;
                if(comboList[1] == secondAttack) {
                    buttonTwo.color = Color.white;
                }
                else {
                    ClearButtons();
                }
            }
            else {
                ClearButtons();
            }
        }
        else if(comboList.Count == 3) {  //we did a range attack! Deactivate the button
            if(comboList[0] == firstAttack) {
                buttonOne.color = Color.white;
                if(comboList[1] == secondAttack) {
                    buttonTwo.color = Color.white;
                    if(comboList[2] == thirdAttack) { 
                        buttonThree.color = Color.white;
                        // Started each frame the list stays correct, so several exit coroutines
                        // can overlap.
                        StartCoroutine(ExitTutorialSection()); //wait for 1 second
                    }
                    else {
                        ClearButtons();
                    }
                }
                else {
                    ClearButtons();
                }
            }
            else {
                ClearButtons();
            }
        }
    }

    protected IEnumerator ExitTutorialSection() {
        // Reset before the wait, so the 1 second delay runs in normal time.
        Time.timeScale = 1.0f; //go back to normal time
        yield return new WaitForSeconds(1.0f);
        Time.timeScale = 1.0f; //an attack during the wait slowed time again
        ClearButtons();
        this.gameObject.SetActive(false); //deactivate the entire panel
    }

    protected void ClearButtons() {
        buttonOne.color = failColor;
        buttonTwo.color = failColor;
        buttonThree.color = failColor;
    }

    protected void ClearList() {
        // Clears the list from the ComboSystemScript, so the player's combo state is wiped too.
        comboList.Clear();
    }
}
