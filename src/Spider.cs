using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

/// <summary>
/// A spider paths to the core and bites the core first, or the player if the core is out of range.
/// It drops nothing on death.
/// </summary>
public class Spider : MonoBehaviour
{
    #region Variables

    public int hp = 2;
    public int dp = 1;
    public float attackRange = 2f;
    public float attackDelay = 1f;

    private GameObject player;
    private GameObject crafter;

    private bool attackReady = true;

    private bool isDead;

    #endregion

    #region Functions

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        crafter = GameObject.FindGameObjectWithTag("Crafter");

        GetComponent<AIDestinationSetter>().target = crafter.transform;
    }

    void Update()
    {
        //Decide what to bite, if crafter is in range bite it, otherwise bite the player if in range
        if (attackReady == true)
        {
            if (Vector2.Distance(transform.position, crafter.transform.position) < attackRange)
            {
                crafter.GetComponent<Crafter>().TakeDamage(dp);
            }
            else if (Vector2.Distance(transform.position, player.transform.position) < attackRange)
            {
                player.GetComponent<Player>().TakeDamage(dp);
            }

            //The cooldown starts whether or not anything was in range, as the enemy's does
            attackReady = false;

            StartCoroutine(AttackDelay());
        }
    }

    IEnumerator AttackDelay()
    {
        yield return new WaitForSeconds(attackDelay);

        attackReady = true;
    }

    public void TakeDamage(int dp)
    {
        hp = hp - dp;

        //The isDead flag stops repeat hits during the death delay from scoring twice
        if (hp < 1 && isDead == false)
        {
            //Get score
            crafter.SendMessage("AddScore", SendMessageOptions.DontRequireReceiver);

            //Subtract enemies
            crafter.SendMessage("EnemySubtract", SendMessageOptions.DontRequireReceiver);

            isDead = true;

            //Play death sound
            FindObjectOfType<AudioManager>().Play("Enemy Death");

            //Play death effect
            gameObject.GetComponent<ParticleSystem>().Play();

            //Remove spider sprite
            gameObject.GetComponent<SpriteRenderer>().sprite = null;

            StartCoroutine(DestroyWithDelay());
        }
    }

    IEnumerator DestroyWithDelay()
    {
        //Wait some time after death for effect to work
        yield return new WaitForSeconds(0.15f);

        //Destroy the gameobject
        Destroy(gameObject);
    }

    #endregion
}
