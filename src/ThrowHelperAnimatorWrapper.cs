using UnityEngine;

public class ThrowHelperAnimatorWrapper : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Destroy()
    {
        // The projectile spawns 3 units forward and 1 unit to the left, using the parent's
        // position and rotation.
        Instantiate(GameManager.instance.rangedObject, transform.parent.position + transform.forward * 3 + transform.right * -1f, transform.parent.rotation);
        // Removes the whole parent object once the throw has been spawned.
        Destroy(transform.parent.gameObject);
    }
}
