/*
 * Fills the end screen from the StatsManager totals, picks a favorite combo and one flavor line,
 * and waits for joystick button 0 to load the main menu scene. The flavor checks run in sequence,
 * so each later match overwrites an earlier one.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResetScript : MonoBehaviour {
    //stat texts
    public Text enemiesKilledText;
    public Text wavesSurvivedText;
    public Text favoriteComboText;
    public Text clonesSummonedText;
    public Text clonesKilledText;
    public Text flavorText;

    [Header("Flavor Texts")]
    public string monsterText; //for killing too many clones
    public string youTried; //for low kills
    public string forestSavior; //for high kills
    public string honoraryDeer; //for really high kills
    public string highestScorer; //for finding all the mushrooms

    void Start() {
        enemiesKilledText.text = "Enemies Killed: " + StatsManager.instance.enemiesKilled.ToString();
        wavesSurvivedText.text = "Waves Survived: " + StatsManager.instance.wavesSurvived.ToString();
        clonesSummonedText.text = "Clones Summoned: " + StatsManager.instance.clonesSummoned.ToString();
        clonesKilledText.text = "Clones Sacrificed: " + StatsManager.instance.clonesMurdered.ToString();

        // A combo wins only when its count is strictly greater than both others. With 5 executes,
        // 5 radials and 2 throws, neither branch matches and the result falls through to Whistle
        // Punk.
        if(StatsManager.instance.executesPerformed > StatsManager.instance.radialPerformed && StatsManager.instance.executesPerformed > StatsManager.instance.rangedPerformed) { //execute wins
            favoriteComboText.text = "Favorite Combo: Fool Killer";
        }
        else if(StatsManager.instance.radialPerformed > StatsManager.instance.executesPerformed && StatsManager.instance.radialPerformed > StatsManager.instance.rangedPerformed) {
            favoriteComboText.text = "Favorite Combo: Timber Beast"; //radial wins
        }
        else {
            favoriteComboText.text = "Favorite Combo: Whistle Punk"; //throw wins
        }

        // Cleared first, so a run with 200 to 349 kills, fewer than 30 clones sacrificed and not
        // all mushrooms found shows no flavor text.
        flavorText.text = string.Empty;
        if(StatsManager.instance.enemiesKilled < 200) {
            flavorText.text = youTried;
        }
        // Overrides the low-kill line, since both can match at once.
        if(StatsManager.instance.clonesMurdered >= 30) {
            flavorText.text = monsterText;
        }
        if(StatsManager.instance.enemiesKilled >=350) {
            flavorText.text = forestSavior;
        }
        // Checked after the 350 test, so 420 kills with 35 clones sacrificed ends on honoraryDeer.
        if (StatsManager.instance.enemiesKilled >= 400) {
            flavorText.text = honoraryDeer;
        }
        // Last check, so finding every mushroom beats every kill or clone result.
        if (StatsManager.instance.mushroomsCollected >= StatsManager.instance.totalMushrooms) {
            flavorText.text = highestScorer;
        }
    }

    void Update() {
        // GetKeyDown fires once on the frame the button is pressed, so holding it does not reload.
        if(Input.GetKeyDown(KeyCode.JoystickButton0)) {
            Application.LoadLevel("MainMenuScene_UI"); //reset at the main menu
        }
    }
}
