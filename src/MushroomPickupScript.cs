using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Collectible that adds to the stats and UI count and plays a short chromatic aberration pulse
/// before removing itself.
/// </summary>
public class MushroomPickupScript : MonoBehaviour { //collectable item that is found throughout the forest
    bool collected;
    public ParticleSystem mushroomParticle;
    public GameObject model;

    private bool triggered;

    private void Start() {
        triggered = false;
    }

    void OnTriggerEnter(Collider col) { //if the player passes over this piece
        if (!triggered && col.gameObject == GameManager.instance.player.gameObject) {
            triggered = true;
            StatsManager.instance.MushroomCollected();
            StartCoroutine(MushroomTrip());
        }
    }

    //logic handling UI overlay and UI count
    IEnumerator MushroomTrip() {
        // The visible model goes at once but the object stays alive until the effect ends.
        MushroomManager.instance.currentMushrooms++; //add one to mushroom UI count
        Destroy(model);
        float drugTimer = Time.time;

        //create particle effect
        Instantiate(mushroomParticle, transform.position, mushroomParticle.transform.rotation);

        //lerp chromatic aberration 
        float sinValue = 0.0f;
        // sin(t*5)*100 over about 1 second runs through 5 radians, peaking near 100 and dipping
        // negative.
        while (drugTimer + 1.0f > Time.time) {
            Camera.main.GetComponent<VignetteAndChromaticAberration>().chromaticAberration = Mathf.Sin(sinValue) * 100;
            sinValue += Time.deltaTime * 5.0f;
            yield return null;
        }

        // For one more second the value eases toward 0.2, then it is set there.
        while (drugTimer + 2.0f > Time.time) {
            Camera.main.GetComponent<VignetteAndChromaticAberration>().chromaticAberration = Mathf.Lerp(Camera.main.GetComponent<VignetteAndChromaticAberration>().chromaticAberration, 0.2f, 0.05f);
            yield return null;
        }

        // The camera must have VignetteAndChromaticAberration or these calls throw.
        Camera.main.GetComponent<VignetteAndChromaticAberration>().chromaticAberration = 0.2f;

        Destroy(this.gameObject);
    }
}
