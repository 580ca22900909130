using System.Collections;
using UnityEngine;

public class FishSpawner : MonoBehaviour
{
    public ArrayList[] tables;
    public ArrayList[] weights;
    public GameObject[] currentTable;
    public GameObject[] table1;
    public GameObject[] table2;

    public GameObject coin;
    public StatManager statManager;

    public int[] currentWeight;
    public int[] weight1;
    public int[] weight2;

    public int spawnedFishCount; //number of fish that are in scene
    private int tempWeight;
    private int totalWeight; //fish spawn chance, calc automatically so no need to change these unless poss
    private int totalSubtractableWeight; //calc automatically

    public float roundSpeed = 10f; //scaling of a round per day

    private int fishNumber;
    public bool fishPicked;
    public bool fishSpawningActive;
    public bool menu;

    void Start()
    {
        if (menu)
        {
            StartRound();
        }
    }
    public void StartRound()
    {
        //start of day

        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
        spawnedFishCount = 0;
        currentTable = table1;
        currentWeight = weight1;
        fishSpawningActive = true;

        //calc weighting total for each fish
        fishPicked = false;
        totalWeight = 0;
        // Adds up all the entries in currentWeight.
        tempWeight = currentWeight.Length;
        while (tempWeight > 0)
        {
            totalWeight += currentWeight[tempWeight - 1];
            tempWeight -= 1;
        }

        if (menu)
        {
            SpawnFish();
        }
        else
        {
            Invoke("SpawnFish", 2);
        }
    }
    void SpawnFish()
    {
        //randomizes fish with weighting
        totalSubtractableWeight = totalWeight;
        fishPicked = false;
        fishNumber = 0;
        // Walks the table in order. Each fish is tested against the weight still remaining, so the
        // overall pick follows the weights. With weights 3 and 1, the first fish has a 3/4 chance,
        // and if it fails the second has 1/1.
        while (fishNumber != currentTable.Length && !fishPicked)
        {
            if (Random.Range(0f, 1f) <= (float)currentWeight[fishNumber] / totalSubtractableWeight) {
                //if success spawn fish and start timer to spawn another
                fishPicked = true;
                // Once spawning is inactive, no new spawn is scheduled, so the spawn loop stops
                // here.
                if (fishSpawningActive)
                {
                    spawnedFishCount++;
                    Instantiate(currentTable[fishNumber]);
                    if (menu)
                    {
                        Invoke("SpawnFish", 6 * Mathf.Exp(-1.74f));
                    }
                    else
                    {
                        // The gap between spawns shrinks exponentially with the round: about 5.2 s
                        // at round 1 and about 1.4 s at round 10. The menu always uses the round
                        // 12 gap, about 1.05 s.
                        Invoke("SpawnFish", 6 * Mathf.Exp(-0.145f * statManager.round));
                    }
                }
                    
            }
            else
            {
                //sets new weight in scope. if that fish fails then the next fish has a higher chance of spawning
                fishNumber += 1;
                totalSubtractableWeight -= currentWeight[fishNumber - 1];
            }
        }
    }
}
