using UnityEngine;

public class TestMovementScript : MonoBehaviour 
{
    public Transform targetPoint;
    public float speed;

	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Scaling by frame time makes speed units per second; MoveTowards never overshoots the
        // target.
        float step = speed * Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, targetPoint.position, step);
	}
}
