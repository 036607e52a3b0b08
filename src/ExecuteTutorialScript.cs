using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial for the execute combo: Light, Heavy, Heavy.
/// </summary>
public class ExecuteTutorialScript : TutorialBaseScript {
    public Image executeFirstButton; //the first UI button (light)
    public Image executeSecondButton; //the second UI button (heavy)
    public Image executeThirdButton; //the third UI button (heavy)

    public override void Start() {
        base.Start();
        buttonOne = executeFirstButton;
        buttonTwo = executeSecondButton;
        buttonThree = executeThirdButton;
    }

    public override void Update() { //override update to allow for calls from parent class
        base.Update(); //base update
        GetComboList();
        if (comboList != null) {
            CheckCombo(ComboSystemScript.AttackType.Light, ComboSystemScript.AttackType.Heavy, ComboSystemScript.AttackType.Heavy); //check to see if we performed correct combo
        }
    }
}
