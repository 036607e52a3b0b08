using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Runs the twenty inspector waves once each, then repeats the last wave until the player's health
/// reaches zero.
/// </summary>
public class WaveSpawner : MonoBehaviour {
    [Header("Wave Groupings")]
    public EnemyBaseScript[] waveOne; //wave 1
    public EnemyBaseScript[] waveTwo; //wave 2
    public EnemyBaseScript[] waveThree; //wave 3
    public EnemyBaseScript[] waveFour; //wave 4
    public EnemyBaseScript[] waveFive; //wave 5
    public EnemyBaseScript[] waveSix; //wave 6
    public EnemyBaseScript[] waveSeven; //wave 7
    public EnemyBaseScript[] waveEight; //wave 8
    public EnemyBaseScript[] waveNine; //wave 9
    public EnemyBaseScript[] waveTen; //wave 10
    public EnemyBaseScript[] waveEleven; //wave 11
    public EnemyBaseScript[] waveTwelve; //wave 12
    public EnemyBaseScript[] waveThirteen; //wave 13
    public EnemyBaseScript[] waveFourteen; //wave 14
    public EnemyBaseScript[] waveFifteen; //wave 15
    public EnemyBaseScript[] waveSixteen; //wave 16
    public EnemyBaseScript[] waveSeventeen; //wave 17
    public EnemyBaseScript[] waveEighteen; //wave 18
    public EnemyBaseScript[] waveNineteen; //wave 19
    public EnemyBaseScript[] waveTwenty; //wave 20

    public Transform[] spawnPoints; //points to spawn the enemies
    public List<EnemyBaseScript[]> allWaves; //all of the waves

    public Text waveSpawnerText; //UI element

    public EnemyMosquitoScript mosquitoPrefab; //mosquito prefab
    [Header("Wave Timers")]
    public float initialStartTimer = 5.0f; //initial delay before the first wave spawns 
    public float waveStartDelay = 20.0f; //delay before next wave spawn
    private float spawnDelay = 2.0f; //delay before each individual enemy spawn

    public int mosquitoEveryNthWave = 4; //spawn individual mosquitoes every n number of waves

    void Start() {
        allWaves = new List<EnemyBaseScript[]>(); //create new list
        AddAllToList(); //fill the list with all the waves
        StatsManager.instance.wavesSurvived = 0;
    }

    public void Update() {
        if(waveSpawnerText != null) {
            waveSpawnerText.text = "Survive\n" + StatsManager.instance.wavesSurvived.ToString() + " / ∞";
        }
    }

    //the logic for actually spawning the wave
	public IEnumerator SpawnWave(EnemyBaseScript[] wave, Transform[] spawnPoints) {
        // Counted when a wave starts, not when it is cleared, so the end screen includes the wave
        // the player died in.
        StatsManager.instance.wavesSurvived++;
        // Enemy i spawns at point i, so spawnPoints must be at least as long as the longest wave
        // or the index throws.
        for(int i = 0; i < wave.Length; i++) { //loop through all enemies in wave, and spawn them
            if(spawnPoints[i] != null && wave[i] != null) { //check to make sure we have a spawn point
                EnemyBaseScript enemy = Instantiate(wave[i], spawnPoints[i].transform.position, wave[i].transform.rotation); //spawn an enemy at the given point
                // 300 makes spawned enemies aggressive right away.
                enemy.detectionRange = 300; //enemies are aggro after first wave
                // Only waits after a real spawn, so null slots cost no delay; a wave of 5 takes
                // about 10 seconds.
                yield return new WaitForSeconds(spawnDelay); //wait amount of seconds before spawning next enemy
            }
        }

        yield return null;
    }   

    //the timer mechanism
    public IEnumerator WaveTimer() {
        float timer = Time.time; //grab time of start
        yield return new WaitForSeconds(initialStartTimer); //delay first wave by a few seconds

        // Waves start every waveStartDelay whether or not the previous one is dead, so waves can
        // overlap.
        for(int i = 0; i < allWaves.Count; i++) { //loop through all the waves
            StartCoroutine(SpawnWave(allWaves[i], spawnPoints)); //spawn the current wave
            // True for i = 0, 3, 6 and so on, so trash is cleared on waves 1, 4, 7 and so on.
            if(i % 3 == 0) {
                TrashManager.instance.ClearAllTrash(); //every 3rd or xth wave, delete all spawned trash
            }
            yield return new WaitForSeconds(waveStartDelay); //wait for all enemies to spawn
        }

        StartCoroutine(InfiniteWaves()); //spawn infinite waves after the first 20 waves

        yield return null;
    }
    //spawns waves indefinitely after the last wave is spawned
    public IEnumerator InfiniteWaves() {
        int counter = 0;
        // Health is checked only after each delay, so one more wave can start in the same pass
        // that the player dies.
        while(GameManager.instance.player.currentHealth > 0) {
            yield return new WaitForSeconds(waveStartDelay); //wait a few seconds before next set
            counter++;
            StartCoroutine(SpawnWave(allWaves[allWaves.Count - 1], spawnPoints)); //spawn the last wave,
            // With the default 4, an extra mosquito comes on infinite waves 4, 8, 12 and so on.
            if (counter % mosquitoEveryNthWave == 0) {
                SpawnMosquito(); //every 4th wave we spawn an extra mosquito off screen
            }
            TrashManager.instance.ClearAllTrash(); //clear all trash every wave
            yield return null;
        }
    }

    //spawns a mosquito off screen every 4th wave
    private void SpawnMosquito() {
        // Random.Range with ints excludes the top value, so any spawn point can be chosen; an
        // empty array throws.
        EnemyMosquitoScript mosquito = Instantiate(mosquitoPrefab, spawnPoints[Random.Range(0, spawnPoints.Length)].position, mosquitoPrefab.transform.rotation);
        mosquito.detectionRange = 300;
    }

    //adding all the waves to the list
    private void AddAllToList() {
        // List order sets wave order; a null wave field throws when its Length is read in
        // SpawnWave.
        allWaves.Add(waveOne);
        allWaves.Add(waveTwo);
        allWaves.Add(waveThree);
        allWaves.Add(waveFour);
        allWaves.Add(waveFive);
        allWaves.Add(waveSix);
        allWaves.Add(waveSeven);
        allWaves.Add(waveEight);
        allWaves.Add(waveNine);
        allWaves.Add(waveTen);
        allWaves.Add(waveEleven);
        allWaves.Add(waveTwelve);
        allWaves.Add(waveThirteen);
        allWaves.Add(waveFourteen);
        allWaves.Add(waveFifteen);
        allWaves.Add(waveSixteen);
        allWaves.Add(waveSeventeen);
        allWaves.Add(waveEighteen);
        allWaves.Add(waveNineteen);
        allWaves.Add(waveTwenty);
    }
}
