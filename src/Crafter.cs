using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The core holds up to three picked-up weapons in fixed slots. It crafts them into one weapon,
/// drops them back, and tracks core hp and score calls.
/// </summary>
public class Crafter : MonoBehaviour
{
    #region Variables
    public int hp = 50;                      //Crafter hp
    public GameObject weaponTemplate;        //Weapon prefab

    public Slider slider;                    //Core hp slider

    private Ranged weapon1;                  //Weapon placeholders
    private Ranged weapon2;
    private Ranged weapon3;

    private Ranged[] weapons;                //Weapon list

    public Sprite itemHolder;                //Emtpy item sprite

    private SpriteRenderer slot1;            //Slot images
    private SpriteRenderer slot2;
    private SpriteRenderer slot3;

    private SpriteRenderer[] slots;          //Slot images list

    public int enemyRemain;                  //Enemy count for the score
    public GameObject gameOver;              //Game over screen
    #endregion

    #region Functions

    void Start()
    {
        //Take the item holders from slots object
        slot1 = this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        slot2 = this.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>();
        slot3 = this.transform.GetChild(2).gameObject.GetComponent<SpriteRenderer>();

        //Set healthbar values when the game starts
        slider.maxValue = hp;
        slider.value = hp;
    }

    void Update()
    {
        //Update healthbar value every frame
        slider.value = hp;

        //e key controls weapon groupping
        if (Input.GetKeyDown("e"))
        {
            // The craft key needs at least the first two slots filled, because Craft reads weapon1
            // and weapon2 without null checks.
            if (weapon1 != null && weapon2 != null)
            {
                Craft();            //If 2 weapons are available in the slot, use e key to group them
            }
        }

        //q key controls discarding weapons
        if (Input.GetKeyDown("q"))
        {
            // Discarding spawns copies at x offsets -1, 0 and +1 below the core, so the three
            // drops do not stack on each other.
            if (weapon1 != null)
            {
                //Instantiate weapon prefab
                Ranged weaponInstance1 = Instantiate(weaponTemplate, this.transform.position + new Vector3(-1f, -2f, 0f), Quaternion.identity).GetComponent<Ranged>();
                
                //Clone custom weapon
                weaponInstance1.dpp = weapon1.dpp;
                // projectileVelocity is not copied, so a dropped copy keeps the prefab's velocity.
                weaponInstance1.shootDelay = weapon1.shootDelay;
                weaponInstance1.burstAmount = weapon1.burstAmount;
                weaponInstance1.burstDelay = weapon1.burstDelay;
                weaponInstance1.burstGene = weapon1.burstGene;
                weaponInstance1.autoFireGene = weapon1.autoFireGene;
                weaponInstance1.burst = weapon1.burst;
                weaponInstance1.autoFire = weapon1.autoFire;
                weaponInstance1.age = weapon1.age;

                weaponInstance1.GetComponent<SpriteRenderer>().color = weapon1.GetComponent<SpriteRenderer>().color;
            }

            if (weapon2 != null)
            {
                //Instantiate weapon prefab
                Ranged weaponInstance2 = Instantiate(weaponTemplate, this.transform.position + new Vector3(0f, -2f, 0f), Quaternion.identity).GetComponent<Ranged>();

                //Clone custom weapon
                weaponInstance2.dpp = weapon2.dpp;
                weaponInstance2.shootDelay = weapon2.shootDelay;
                weaponInstance2.burstAmount = weapon2.burstAmount;
                weaponInstance2.burstDelay = weapon2.burstDelay;
                weaponInstance2.burstGene = weapon2.burstGene;
                weaponInstance2.autoFireGene = weapon2.autoFireGene;
                weaponInstance2.burst = weapon2.burst;
                weaponInstance2.autoFire = weapon2.autoFire;
                weaponInstance2.age = weapon2.age;

                weaponInstance2.GetComponent<SpriteRenderer>().color = weapon2.GetComponent<SpriteRenderer>().color;
            }

            if (weapon3 != null)
            {
                //Instantiate weapon prefab
                Ranged weaponInstance3 = Instantiate(weaponTemplate, this.transform.position + new Vector3(1f, -2f, 0f), Quaternion.identity).GetComponent<Ranged>();

                //Clone custom weapon
                weaponInstance3.dpp = weapon3.dpp;
                weaponInstance3.shootDelay = weapon3.shootDelay;
                weaponInstance3.burstAmount = weapon3.burstAmount;
                weaponInstance3.burstDelay = weapon3.burstDelay;
                weaponInstance3.burstGene = weapon3.burstGene;
                weaponInstance3.autoFireGene = weapon3.autoFireGene;
                weaponInstance3.burst = weapon3.burst;
                weaponInstance3.autoFire = weapon3.autoFire;
                weaponInstance3.age = weapon3.age;

                weaponInstance3.GetComponent<SpriteRenderer>().color = weapon3.GetComponent<SpriteRenderer>().color;
            }

            //Destroy weapons in slot
            if (weapon1 != null)
            {
                // The stored weapons were only deactivated on pickup, so they are destroyed here
                // after their values have been copied.
                Destroy(weapon1.gameObject);
            }

            if (weapon2 != null)
            {
                Destroy(weapon2.gameObject);
            }

            if (weapon3 != null)
            {
                Destroy(weapon3.gameObject);
            }

            //Clear slot placeholders
            weapon1 = null;
            weapon2 = null;
            weapon3 = null;

            //Clear item sprites
            slot1.sprite = itemHolder;
            slot2.sprite = itemHolder;
            slot3.sprite = itemHolder;

            //Clear item colors
            slot1.color = Color.white;
            slot2.color = Color.white;
            slot3.color = Color.white;
        }
    }

    void Craft()
    {
        //Create a weapon object if there are only 2 weapons in slots
        if (weapon1 != null && weapon2 != null && weapon3 == null)
        {
            Ranged weaponInstance = Instantiate(weaponTemplate, this.transform.position + new Vector3(0f, -2f, 0f), Quaternion.identity).GetComponent<Ranged>();

            //Groupping genes according to their origins
            weaponInstance.dpp = (weapon1.dpp + weapon2.dpp) / 2;
            weaponInstance.shootDelay = (weapon1.shootDelay + weapon2.shootDelay) / 2;
            weaponInstance.burstAmount = (weapon1.burstAmount + weapon2.burstAmount) / 2;
            weaponInstance.burstDelay = (weapon1.burstDelay + weapon2.burstDelay) / 2;
            weaponInstance.burstGene = (weapon1.burstGene + weapon2.burstGene) / 2;
            weaponInstance.autoFireGene = (weapon1.autoFireGene + weapon2.autoFireGene) / 2;

            //Add random factors
            if (UnityEngine.Random.Range(0f, 1f) <= weaponInstance.autoFireGene)
            {
                weaponInstance.autoFire = true;
            }

            if (UnityEngine.Random.Range(0f, 1f) <= weaponInstance.burstGene)
            {
                weaponInstance.burst = true;
                weaponInstance.autoFire = false;
            }

            // Burst and autoFire are kept exclusive, and burst wins.
            if (weaponInstance.burst == true)
            {
                weaponInstance.autoFire = false;
            }

            weaponInstance.GetComponent<SpriteRenderer>().color = new Color(Random.value, Random.value, Random.value, 1f);
        } 
        else if (weapon1 != null && weapon2 != null && weapon3 != null)
        {
            Ranged weaponInstance = Instantiate(weaponTemplate, this.transform.position + new Vector3(0f, -2f, 0f), Quaternion.identity).GetComponent<Ranged>();

            //Groupping genes according to their origins
            weaponInstance.shootDelay = (weapon1.shootDelay + weapon2.shootDelay + weapon3.shootDelay) / 4;
            // burstAmount is divided by 2, so three parents of 3 give 4 shots per burst.
            weaponInstance.burstAmount = (weapon1.burstAmount + weapon2.burstAmount + weapon3.burstAmount) / 2;
            weaponInstance.burstDelay = (weapon1.burstDelay + weapon2.burstDelay + weapon3.burstDelay) / 4;
            // In this branch dpp is not set, so the result keeps the prefab's damage.
            weaponInstance.burstGene = (weapon1.burstGene + weapon2.burstGene + weapon3.burstGene) / 3;
            weaponInstance.autoFireGene = (weapon1.autoFireGene + weapon2.autoFireGene + weapon3.autoFireGene) / 3;

            //Add random factors
            if (UnityEngine.Random.Range(0f, 1f) <= weaponInstance.autoFireGene)
            {
                weaponInstance.autoFire = true;
            }

            if (UnityEngine.Random.Range(0f, 1f) <= weaponInstance.burstGene)
            {
                weaponInstance.burst = true;
                weaponInstance.autoFire = false;
            }

            weaponInstance.GetComponent<SpriteRenderer>().color = new Color(Random.value, Random.value, Random.value, 1f);
        }

        //Destroy used ingredients
        Destroy(weapon1.gameObject);
        Destroy(weapon2.gameObject);

        if (weapon3 != null)
        {
            Destroy(weapon3.gameObject);
        }

        //Clear slot placeholders
        weapon1 = null;
        weapon2 = null;
        weapon3 = null;

        //Clear item sprites
        slot1.sprite = itemHolder;
        slot2.sprite = itemHolder;
        slot3.sprite = itemHolder;

        //Clear item colors
        slot1.color = Color.white;
        slot2.color = Color.white;
        slot3.color = Color.white;
    }

    /// <summary>
    /// Slots fill in order 1, 2, 3. A pickup touching the core when all three are full stays where
    /// it is.
    /// </summary>
    void OnCollisionEnter2D (Collision2D collision)
    {
        //Picking up weapons, up to 3
        if (collision.gameObject.tag == "Pickup")
        {
            // The weapon is deactivated rather than destroyed, so its Ranged values stay readable
            // until crafting or discarding.
            if (weapon1 == null)
            {
                //Copy the Ranged script values
                weapon1 = collision.gameObject.GetComponent<Ranged>();

                //Destroy weapon after picking up
                collision.gameObject.SetActive(false);

                //Copy item sprites to slot images
                slot1.sprite = collision.gameObject.GetComponent<SpriteRenderer>().sprite;
                slot1.color = collision.gameObject.GetComponent<SpriteRenderer>().color;
            }
            else if (weapon2 == null)
            {
                //Copy the Ranged script values
                weapon2 = collision.gameObject.GetComponent<Ranged>();

                //Destroy weapon after picking up
                collision.gameObject.SetActive(false);

                //Copy item sprites to slot images
                slot2.sprite = collision.gameObject.GetComponent<SpriteRenderer>().sprite;
                slot2.color = collision.gameObject.GetComponent<SpriteRenderer>().color;
            }
            else if (weapon3 == null)
            {
                //Copy the Ranged script values
                weapon3 = collision.gameObject.GetComponent<Ranged>();

                //Destroy weapon after picking up
                collision.gameObject.SetActive(false);

                //Copy item sprites to slot images
                slot3.sprite = collision.gameObject.GetComponent<SpriteRenderer>().sprite;
                slot3.color = collision.gameObject.GetComponent<SpriteRenderer>().color;
            }
        }
    }

    public void TakeDamage (int dp)
    {
        //Deal damage to core
        hp -= dp;

        // Any hp at or below 0 ends the game. Further hits keep re-running this block, because
        // nothing stops it repeating.
        if (hp < 1)
        {
            Debug.Log("Core destroyed");

            //Destroy crafter if hp < 0 and trigger game over
            gameOver.SetActive(true);

            //Freeze time scale
            Time.timeScale = 0;

            //Play music
            FindObjectOfType<AudioManager>().Play("Ambient Music");
            FindObjectOfType<AudioManager>().Stop("Battle Music");
        }
    }

    /// <summary>
    /// These private methods take no direct calls here. They are reached by name through
    /// SendMessage, so renaming them breaks those calls without an error.
    /// </summary>
    private void AddScore()
    {
        //Getting score script of gameobject that this script is attached
        gameObject.GetComponent<Score>().scoreVal += 10;
    }

    private void AddEnemyScore()
    {
        //Getting score script of gameobject that this script is attached
        gameObject.GetComponent<Score>().scoreVal += 50;
    }


    private void RoundCount()
    {
        //Getting score script of gameobject that this script is attached
        gameObject.GetComponent<Score>().roundVal++;
    }

    private void EnemySet()
    {
        //Getting score script of gameobject that this script is attached
        gameObject.GetComponent<Score>().enemyRemain = enemyRemain;
    }
    private void EnemySubtract()
    {
        //Getting score script of gameobject that this script is attached
        gameObject.GetComponent<Score>().enemyRemain--;
    }

    private void TimerSubtract()
    {
        //Getting score script of gameobject that this script is attached
        gameObject.GetComponent<Score>().timerVal--;
    }

    private void TimerReset()
    {
        //Getting score script of gameobject that this script is attached
        gameObject.GetComponent<Score>().timerVal = 60;
    }
    #endregion
}
