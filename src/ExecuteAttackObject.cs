/*
 * A short-lived execute hit volume: on start it shakes the camera, then removes its collider after
 * 0.2 seconds and itself after 3. Any WeakPoint entering in that window takes the player's
 * executeAttackDamage and triggers ExecuteSuccess, once per contact.
 */
using UnityEngine;

public class ExecuteAttackObject : MonoBehaviour {

    private PlayerController_v2 player;
    private ComboSystemScript comboSystem;

    public float camShakeDuration = 0.1f;
    public float camShakeIntensity = 0.23f;

    // Use this for initialization
    void Start () {
        player = GameManager.instance.player;
        if (player != null) comboSystem = player.GetComponent<ComboSystemScript>(); // an older controller: no PlayerController_v2
        GameManager.instance.ScreenShake(camShakeDuration, camShakeIntensity);
        Destroy(GetComponent<Collider>(), 0.2f);
        Destroy(gameObject, 3);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnTriggerEnter(Collider col)
    {
        WeakPoint weakPoint = col.GetComponent<WeakPoint>();

        if (weakPoint != null)
        {
            weakPoint.TakeDamage(comboSystem.executeAttackDamage);
            comboSystem.ExecuteSuccess();
        }
    }
}
