using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial for the throw combo: Light, Heavy, Light.
/// </summary>
public class ThrowTutorialScript : TutorialBaseScript {
    public Image throwFirstButton; //the first UI button (hardcoded here)
    public Image throwSecondButton; //the second UI button (hardcoded here)
    public Image throwThirdButton; //the third UI button (hardcoded here)

    public override void Start() {
        base.Start();
        buttonOne = throwFirstButton;
        buttonTwo = throwSecondButton;
        buttonThree = throwThirdButton;
    }

    public override void Update() { //override update to allow for calls from parent class
        base.Update(); //base update
        GetComboList();
        if(comboList != null) { 
            CheckCombo(ComboSystemScript.AttackType.Light, ComboSystemScript.AttackType.Heavy, ComboSystemScript.AttackType.Light); //check to see if we performed correct combo
        }
    }
}
