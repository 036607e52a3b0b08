/*
 * Helper-model callbacks. StartTrailRender parents a new axeTrail copy under trailRendererParent,
 * StopTrailRender lengthens the trail and detaches it so it stays behind, and Destroy removes the
 * helper's parent object. When willSpawn is set, Destroy first places a cloneRadial on the nearest
 * NavMesh point within 10 units, raised 1.5 units on the world up axis.
 */
using UnityEngine;

public class RadialHelperAnimatorWrapper : HelperScript
{

    public GameObject axeTrail;
    //trail
    public Transform trailRendererParent;


    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    protected override GameObject GetClonePrefab()
    {
        return GameManager.instance.cloneRadial;
    }

    public void Destroy()
    {
        NavMeshHit navMeshHit;
        if (willSpawn && NavMesh.SamplePosition(transform.position, out navMeshHit, 10f, NavMesh.AllAreas))
        {
            Instantiate(GameManager.instance.cloneRadial, navMeshHit.position + Vector3.up * 1.5f, transform.rotation);
        }
        Destroy(transform.parent.gameObject);
    }

    public void StartTrailRender()
    {
        GameObject axe = Instantiate(axeTrail, trailRendererParent.transform.position, transform.rotation);
        axe.transform.SetParent(trailRendererParent);
    }

    public void StopTrailRender()
    {
        TrailRenderer trailRenderer = GetComponentInChildren<TrailRenderer>();
        if (trailRenderer != null)
        {
            // Points now live 100 seconds, so the detached trail stays visible.
            trailRenderer.time = 100f;
            trailRendererParent.DetachChildren();
        }
    }
}
