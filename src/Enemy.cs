using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

/// <summary>
/// An enemy paths to the core and shoots the core first, or the player if the core is out of range.
/// On death it drops a weapon carrying its stats.
/// </summary>
public class Enemy : MonoBehaviour
{
    #region Variables

    public int hp = 5;
    public float attackRange = 5f;

    public int dpp = 1;
    public float projectileVelocity = 10f;
    public float shootDelay = .5f;

    public int burstAmount = 3;
    public float burstDelay = .1f;

    public float burstGene = .5f;
    public float autoFireGene = .5f;

    public bool autoFire;
    public bool burst;

    public float dppR = 2f;
    public float velocityR = 5f;
    public float shootDelayR = .4f;

    public float burstAmountR = 3f;
    public float burstDelayR = .075f;

    public GameObject weaponTemplate;
    public GameObject projectile;

    private GameObject player;
    private GameObject crafter;

    private bool shotReady = true;

    private bool isDead;

    #endregion

    #region Functions

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        crafter = GameObject.FindGameObjectWithTag("Crafter");

        GetComponent<AIDestinationSetter>().target = crafter.transform;

        //Adding random factors
        projectileVelocity = projectileVelocity + Random.Range(-velocityR, velocityR);
        shootDelay = shootDelay + Random.Range(-shootDelayR, shootDelayR);

        // The int cast truncates toward zero. With burstAmountR 3, the added value is -1 to 2,
        // giving 2 to 5 shots from the default 3.
        burstAmount = burstAmount + (int)Random.Range(-1, burstAmountR);
        burstDelay = burstDelay + Random.Range(-burstDelayR, burstDelayR);

        burstGene = Random.Range(0f, 1f);
        autoFireGene = Random.Range(0f, 1f);

        if (Random.Range(0f, 1f) <= .5f)
        {
            burst = true;
        }

        if (Random.Range(0f, 1f) <= .5f)
        {
            autoFire = true;
        }

        // This lengthens the delay so a burst finishes before the next shot. For example, 5 shots
        // at 0.15 with a shootDelay of 0.5 gives 1.25.
        if (burst == true && burstDelay * burstAmount > shootDelay)
        {
            shootDelay = shootDelay + burstDelay * burstAmount;
        }
    }

    void Update()
    {
        Vector2 direction = new Vector2(player.transform.position.x - transform.position.x, player.transform.position.y - transform.position.y).normalized;

        //Turn enemy to where player heading
        if (direction.x >= 0)
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            transform.eulerAngles = new Vector3(0, 180, 0);
        }

        //Decide where to shoot, if crafter is in range shoot it, otherwise shoot the player if in range
        if (shotReady == true)
        {
            if (Vector2.Distance(transform.position, crafter.transform.position) < attackRange)
            {
                StartCoroutine(ShootingCrafter());
            }
            else if (Vector2.Distance(transform.position, player.transform.position) < attackRange)
            {
                StartCoroutine(ShootingPlayer());
            }

            // The cooldown starts whether or not anything was in range, so targets are checked
            // only once per shootDelay.
            shotReady = false;

            StartCoroutine(Reload());
        }
    }
    IEnumerator ShootingCrafter()
    {
        //Shoot 
        Shoot();

        yield return new WaitForSeconds(shootDelay);
    }

    IEnumerator ShootingPlayer()
    {
        //Shoot 
        Shoot();

        yield return new WaitForSeconds(shootDelay);
    }

    IEnumerator Reload()
    {
        yield return new WaitForSeconds(shootDelay);

        shotReady = true;
    }

    void Shoot()
    {
        if (burst == true)
        {
            StartCoroutine(Burst());

            return;
        }

        FindObjectOfType<AudioManager>().Play("Shoot");

        CreateProjectile(dpp, projectileVelocity);
    }

    void CreateProjectile(int dp, float velocity)
    {
        // The target is chosen again at fire time, so each burst shot can switch to the player
        // once the core leaves range.
        if (Vector2.Distance(transform.position, crafter.transform.position) < attackRange) 
        { 
            //Create the projectile and set its damage and velocity
            Projectile projectileInstance = Instantiate(projectile, transform.position, Quaternion.Euler(new Vector3(0, 0, DirectToObject(crafter)))).GetComponent<Projectile>();

            //Assign variables to the projectile
            projectileInstance.dp = dp;
            projectileInstance.velocity = velocity;
            projectileInstance.fromEnemy = true;
        }
        else if (Vector2.Distance(transform.position, player.transform.position) < attackRange)
        {
            //Create the projectile and set its damage and velocity
            Projectile projectileInstance = Instantiate(projectile, transform.position, Quaternion.Euler(new Vector3(0, 0, DirectToObject(player)))).GetComponent<Projectile>();

            //Assign variables to the projectile
            projectileInstance.dp = dp;
            projectileInstance.velocity = velocity;
            projectileInstance.fromEnemy = true;
        }
    }

    float DirectToObject(GameObject gObject)
    {
        // The angle points from the target toward this enemy, so the projectile prefab must travel
        // along its negative facing.
        return Mathf.Atan2(transform.position.y - gObject.transform.position.y, transform.position.x - gObject.transform.position.x) * Mathf.Rad2Deg;
    }

    IEnumerator Burst()
    {
        //For loop to iterate over number of bursts
        for (int i = 0; i < burstAmount; i++)
        {
            //Play burst shot sound
            FindObjectOfType<AudioManager>().Play("Burst Shoot");

            CreateProjectile(dpp, projectileVelocity);

            //Wait before creating the next bullet so they appear one after the other
            yield return new WaitForSeconds(burstDelay);
        }
    }

    public void TakeDamage(int dp)
    {
        hp = hp - dp;

        // The isDead flag stops repeat hits during the 0.15 s death delay from dropping more
        // weapons or scoring twice.
        if (hp < 1 && isDead == false)
        {
            //Combining variables and spawn a weapon
            Ranged weaponInstance = Instantiate(weaponTemplate, transform.position, Quaternion.identity).GetComponent<Ranged>();

            //Seta the weapon attributes to that of the enemy
            weaponInstance.dpp = dpp;
            weaponInstance.projectileVelocity = projectileVelocity;
            weaponInstance.shootDelay = shootDelay;
            weaponInstance.autoFire = autoFire;
            weaponInstance.burst = burst;
            if (weaponInstance.burst == true) { weaponInstance.autoFire = false; }
            weaponInstance.burstGene = burstGene;
            weaponInstance.autoFireGene = autoFireGene;

            //Set the weapon's color to a random color
            weaponInstance.GetComponent<SpriteRenderer>().color = new Color(Random.value, Random.value, Random.value, 1f);

            //Get score
            crafter.SendMessage("AddEnemyScore", SendMessageOptions.DontRequireReceiver);

            //Subtract enemies
            crafter.SendMessage("EnemySubtract", SendMessageOptions.DontRequireReceiver);

            isDead = true;

            //Play death sound
            FindObjectOfType<AudioManager>().Play("Enemy Death");

            //Play death effect
            gameObject.GetComponent<ParticleSystem>().Play();

            //Remove enemy sprite
            gameObject.GetComponent<SpriteRenderer>().sprite = null;

            StartCoroutine(DestroyWithDelay());
        }
    }

    /// <summary>
    /// The delay lets the particle effect play before the object is removed, while the sprite has
    /// already been cleared.
    /// </summary>
    IEnumerator DestroyWithDelay()
    {
        //Wait some time after death for effect to work
        yield return new WaitForSeconds(0.15f);

        //Destroy the gameobject
        Destroy(gameObject);
    }

    #endregion
}
