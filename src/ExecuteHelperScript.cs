using UnityEngine;

public class ExecuteHelperScript : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // The object removes itself 1.2 seconds after Start.
        Destroy(gameObject, 1.2f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
