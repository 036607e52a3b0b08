using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial for the radial combo: Light, Light, Heavy.
/// </summary>
public class RadialTutorialScript : TutorialBaseScript {
    public Image radialFirstButton; //the first UI button (light)
    public Image radialSecondButton; //the second UI button (light)
    public Image radialThirdButton;  //the third UI button (heavy)

    public override void Start() {
        base.Start();
        buttonOne = radialFirstButton;
        buttonTwo = radialSecondButton;
        buttonThree = radialThirdButton;
    }

    public override void Update() { //override update to allow for calls from parent class
        base.Update(); //base update
        GetComboList();
        if (comboList != null) {
            CheckCombo(ComboSystemScript.AttackType.Light, ComboSystemScript.AttackType.Light, ComboSystemScript.AttackType.Heavy); //check to see if we performed correct combo
        }
    }
}
