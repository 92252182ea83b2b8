/*
 * Moves a projectile along its negated local right axis at a fixed speed, destroys it once it is
 * farther than despawnRange from the player, and applies damage on trigger contact. fromEnemy
 * decides its side: player shots damage Enemy and Spider components, and enemy shots damage Player
 * and Crafter. Ranged overwrites dp and velocity right after spawning it.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public int dp = 1;
    public float velocity = 10f;
    public float despawnRange = 25;

    public bool fromEnemy;

    public GameObject breakAnimation;

    public Rigidbody2D projectileRB;

    GameObject player;

    private void Update()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        
        if (Vector3.Distance(transform.position, player.transform.position) > despawnRange)
        {
            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        // Ranged spawns the projectile rotated to an angle that points from the mouse toward the
        // player, so -right points at the mouse.
        projectileRB.velocity = transform.right * -velocity;
    }

    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        Enemy enemy = hitInfo.GetComponent<Enemy>();
        Spider spider = hitInfo.GetComponent<Spider>();
        Player player = hitInfo.GetComponent<Player>();
        Crafter crafter = hitInfo.GetComponent<Crafter>();

        if (enemy != null && fromEnemy == false)
        {
            enemy.TakeDamage(dp);
        }

        if (spider != null && fromEnemy == false)
        {
            spider.TakeDamage(dp);
        }

        if (player != null && fromEnemy == true)
        {
            player.TakeDamage(dp);
            FindObjectOfType<AudioManager>().Play("Player hit");
        }

        if (crafter != null && fromEnemy == true)
        {
            crafter.TakeDamage(dp);
        }

        // Contact with another projectile never removes it. A player shot breaks on anything not
        // tagged Player, and an enemy shot breaks on anything not tagged Enemy, so each passes
        // through its own side.
        if (hitInfo.gameObject.name.Contains("Projectile") == false)
        {
            if (hitInfo.gameObject.tag != "Player" && fromEnemy == false)
            {
                FindObjectOfType<AudioManager>().Play("Enemy Hit");
                CommitDie();
            }

            if (hitInfo.gameObject.tag != "Enemy" && fromEnemy == true)
            {
                CommitDie();
            }
        }
    }

    void CommitDie()
    {
        Instantiate(breakAnimation, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
