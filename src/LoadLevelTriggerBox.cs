using UnityEngine;

/// <summary>
/// Loads the next scene when the player enters, through SceneManager if one exists.
/// </summary>
public class LoadLevelTriggerBox : MonoBehaviour
{
    public enum EndLevel { //what type of load level is the box?
        Tutorial,
        Main,
        Final
    } //defines if the triggerbox is the tutorial box (the first box in the forest) or the final box 

    public string levelName;
    public EndLevel currentLevel;

    public void OnTriggerEnter(Collider col) {
        if (col.GetComponent<PlayerController_v2>() != null) { //if the player entered it
            // This SceneManager is the game's own singleton, not Unity's.
            if(SceneManager.instance != null) { //check for scene manager, else load the level regularly
                if(currentLevel == EndLevel.Tutorial) { //if scenemanager is in use
                    SceneManager.instance.LoadLevel(SceneManager.instance.mainLevel); 
                }
                else if(currentLevel == EndLevel.Main) {
                    SceneManager.instance.LoadLevel(SceneManager.instance.finalLevel);
                }
            }
            else
            Application.LoadLevel(levelName); //if there is no scene manager, load the next scene
        }
    }
}
