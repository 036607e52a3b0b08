/*
 * Keeps this screen alive across scene loads, starts loading a named level asynchronously, and
 * eases the image fill toward load progress each frame until loading is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TransitionScreen : MonoBehaviour
{
    public Image loadImage;
    private AsyncOperation operation; 

	// Use this for initialization
	void Start ()
    {
        DontDestroyOnLoad(this);
        operation = Application.LoadLevelAsync("Main_level 3"); 
        loadImage.fillAmount = 0;
        StartCoroutine(FillLoadImage());
	}
    void Update()
    {
        print(operation.progress);
    }
	
    IEnumerator FillLoadImage()
    {
        while (operation.isDone == false)
        {
            // Each frame closes a tenth of the remaining gap, so a fill of 0 moving toward
            // progress 0.5 becomes 0.05, then 0.095.
            loadImage.fillAmount = Mathf.Lerp(loadImage.fillAmount, operation.progress, 0.1f);
            yield return null;
        }
    }
}
