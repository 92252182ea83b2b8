/*
 * Runs the wave cycle. An initial rest of initialRest seconds leads to rounds that spawn enemies
 * and spiders in three waves, spreadTime seconds apart, at random "Spawn point" objects, and each
 * round is followed by a rest of restTime seconds. A round ends once spawning is done and no
 * "Enemy"-tagged object is left. Ending it raises the next round's counts, restores the player's
 * hp and swaps the music. The Crafter object is kept in step through SendMessage calls, including
 * a one-second countdown, and pickups left lying too long are removed at round start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoundGenerator : MonoBehaviour
{
    GameObject[] spawnPoints;
    public GameObject enemy;
    public GameObject spider;

    bool timerWait;
    public int roundCount = 0;

    public int enemiesRemain;
    public int enemyAmount = 6;
    public int spiderAmount = 15;

    public int enemyIncrement = 3;
    public int spiderIncrement = 9;

    public float initialRest = 10f;
    public float restTime = 60f;
    public float spreadTime = 15f;
    float timer = 10f;

    bool firstRound = true;
    bool rest = true;
    bool spawning;

    GameObject player;
    GameObject crafter;

    void Start()
    {
        spawnPoints = GameObject.FindGameObjectsWithTag("Spawn point");
        
        player = GameObject.FindGameObjectWithTag("Player");
        crafter = GameObject.FindGameObjectWithTag("Crafter");
    }

    void Update()
    {
        // firstRound is cleared inside StartRest, so this branch runs only on the first frame.
        if(firstRound == true)
        {
            StartRest();
        }

        // A round ends when its last wave is out and no "Enemy"-tagged object remains; the rest flag
        // prevents restarting rest every frame.
        if (GameObject.FindGameObjectsWithTag("Enemy").Length < 1 && rest == false && spawning == false)
        {
            StartRest();
        }

        // timerWait allows one TimerSubtract at a time, so timer drops by 1 each second until it
        // reaches 0.
        if (timer > 0 && timerWait == false)
        {
            timerWait = true;
            StartCoroutine(TimerSubtract());
        }
    }

    void StartRound()
    {
        Debug.Log("Round start");

        rest = false;

        roundCount = roundCount + 1;

        // With the defaults, the first round reports 6 + 15 = 21.
        crafter.gameObject.GetComponent<Crafter>().enemyRemain = enemyAmount + spiderAmount;
        crafter.SendMessage("EnemySet", SendMessageOptions.DontRequireReceiver);
        crafter.SendMessage("RoundCount", SendMessageOptions.DontRequireReceiver);

        // A pickup lying at one round start survives with age 1, and it is destroyed at the next
        // round start when its age reaches 2.
        GameObject[] weaponObjects = GameObject.FindGameObjectsWithTag("Pickup");
        for (int i = 0; i < GameObject.FindGameObjectsWithTag("Pickup").Length; i++)
        {
            weaponObjects[i].GetComponent<Ranged>().age += 1;
            if (weaponObjects[i].GetComponent<Ranged>().age > 1)
            {
                Destroy(weaponObjects[i]);
                Debug.Log("Weapon destroy attempt");
            }
        }

        player.SendMessage("activeCheck", SendMessageOptions.DontRequireReceiver);

        FindObjectOfType<AudioManager>().Stop("Ambient Music");
        FindObjectOfType<AudioManager>().Play("Battle Music");

        StartCoroutine(SpawningWait());
    }

    void StartRest()
    {
        if (firstRound == false)
        {
            // This is the displayed countdown; the actual wait before the next round is restTime
            // in RestTimer.
            timer = 60f;

            rest = true;

            FindObjectOfType<AudioManager>().Play("Ambient Music");
            FindObjectOfType<AudioManager>().Stop("Battle Music");

            // The counts grow after each completed round. With the defaults, rounds get 6, 9, 12…
            // enemies and 15, 24, 33… spiders.
            enemyAmount = enemyAmount + enemyIncrement;
            spiderAmount = spiderAmount + spiderIncrement;
            GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().hp = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().maxHP;

            crafter.SendMessage("TimerReset", SendMessageOptions.DontRequireReceiver);

            StartCoroutine(RestTimer());
        }

        if (firstRound == true)
        {
            timer = 10f;
            StartCoroutine(FirstRestTimer());

            firstRound = false;
        }
        
    }

    IEnumerator TimerSubtract()
    {
        yield return new WaitForSeconds(1);
        timerWait = false;
        timer = timer - 1;
        crafter.SendMessage("TimerSubtract", SendMessageOptions.DontRequireReceiver);
    }

    IEnumerator SpawningWait()
    {
        for (int j = 0; j < 3; j++)
        {
            // Each wave spawns the integer quotient of the count divided by 3, so a count of 10
            // spawns 3 per wave, 9 in total.
            for (int i = 0; i < enemyAmount/3; i++)
            {
                // The tiny random offset keeps objects spawned on the same point from stacking
                // exactly.
                Instantiate(enemy, spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position + new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 0), Quaternion.identity);
            }

            for (int i = 0; i < spiderAmount/3; i++)
            {
                Instantiate(spider, spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position + new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 0), Quaternion.identity);
            }

            //Waves are still to come until the third is out
            spawning = j < 2;

            yield return new WaitForSeconds(spreadTime);
        }
    }

    IEnumerator RestTimer()
    {
        yield return new WaitForSeconds(restTime);
        StartRound();
    }

    IEnumerator FirstRestTimer()
    {
        yield return new WaitForSeconds(initialRest);
        StartRound();
    }

}
