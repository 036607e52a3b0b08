using UnityEngine;

public class HelperScript : MonoBehaviour
{
    /// <summary>
    /// Set only through SetWillSpawn; subclasses read it to decide whether to leave a clone behind.
    /// </summary>
    protected bool willSpawn;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetWillSpawn()
    {
        willSpawn = true; 
        ChangeColor();
    } 

    public void ChangeColor()
    {
    }

    protected virtual GameObject GetClonePrefab()
    {
        return GameManager.instance.cloneNoCombo; 
    }
}
