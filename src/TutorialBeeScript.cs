using UnityEngine;
using System.Collections;

//scripts that handle the bees most commonly used in the two tutorial sections
public class TutorialBeeScript : MonoBehaviour {
    /// <summary>
    /// Flees to beeDestination once triggered is set, then destroys itself.
    /// </summary>
    public Transform beeDestination;

    private NavMeshAgent navAgent;
    
    internal bool triggered;

	// Use this for initialization
	void Start () {
        navAgent = GetComponent<NavMeshAgent>();
       
    }
	
	// Update is called once per frame
	void Update () {
        // Checked in Update so that any script can start the flight by setting a flag.
        if(triggered) { //callee of this class sets the "triggered" variable, when they need the bee to fly away
            triggered = false; //only needs to be run once
            StartCoroutine(Flee());
        }
	}

    public IEnumerator Flee() { //bee runs to its designated flee spot
        navAgent.SetDestination(beeDestination.transform.position);
        while(this.gameObject != null) { //while bee is still alive
            // Destroyed within 5 units; the NavMeshAgent must be able to reach that point.
            if ((transform.position-beeDestination.transform.position).magnitude <=5) { //if bee is around the designated flee spot, destroy it
                Destroy(this.gameObject);
            }
            yield return null;
        }
    }
}
