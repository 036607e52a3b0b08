using UnityEngine;

public class RadialHelperScript : MonoBehaviour
{
    /// <summary>
    /// This field is never assigned here.
    /// </summary>
    Animator animator;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
