/*
 * A weapon that lies in the world as a pickup until the player touches it. On pickup it hides its
 * sprite and collider, copies its icon into the first free hotbar slot, then follows the player
 * and aims at the mouse. While equipped it fires on a left click, or while the button is held if
 * autoFire is set, spawning Projectile objects singly or in bursts. shotReady and Reload keep
 * shootDelay between shots. Player deactivates it when its slot is not selected and calls Unequip
 * to drop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ranged : MonoBehaviour
{
    public GameObject projectile;
    public Transform player;
    public int dpp = 1;
    public float projectileVelocity = 10f;
    public float shootDelay = 0.5f;
    bool shotReady = true;
    Camera cam;
    public bool autoFire = true;

    public bool burst = false;
    public int burstAmount = 3;
    public float burstDelay = 0.1f;

    public float burstGene = 0.5f;
    public float autoFireGene = 0.5f;

    /// <summary>
    /// Increased by one at every round start, and a pickup whose age goes above 1 is destroyed.
    /// </summary>
    public int age = 0;

    public bool equipped = false;

    void Start()
    {
        cam = Camera.main;
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (equipped)
        {
            if (Input.GetMouseButton(0) && autoFire)
            {
                Shoot(burstAmount, burstDelay);
            }
            else if (Input.GetMouseButtonDown(0))
            {
                Shoot(burstAmount, burstDelay);
            }
        }
    }

    private void FixedUpdate()
    {
        if (equipped)
        {
            transform.position = player.position;
            // Rotate adds a delta, so subtracting the current z leaves z equal to DirectToMouse()
            // + 180, which turns the weapon's right axis toward the mouse.
            transform.Rotate(new Vector3(0, 0, DirectToMouse() - transform.rotation.eulerAngles.z + 180f));
        }
    }

    void Shoot(int times, float delay)
    {
        if (shotReady == true )
        {
            if (burst == true)
            {
                StartCoroutine(BurstRound(times));
            }
            else
            {
                CreateProjectile(dpp, projectileVelocity);
                FindObjectOfType<AudioManager>().Play("Shoot");
            }

            // The cooldown counts from the start of the shot or burst. With the defaults, a
            // 3-round burst spans about 0.2 s and the next may start 0.5 s after the first round.
            shotReady = false;
            StartCoroutine(Reload(shootDelay));
        }
    }

    void CreateProjectile(int dp, float velocity)
    {
        GameObject bullet = Instantiate(projectile, player.position, Quaternion.Euler(new Vector3(0, 0, DirectToMouse())));
        Projectile BP = bullet.GetComponent<Projectile>();
        BP.dp = dp;
        BP.velocity = velocity;
    }

    float DirectToMouse()
    {
        Vector2 mousePos = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

        // Uses the vector from the mouse to the player, so the raw angle faces away from the
        // mouse. Callers add 180 degrees or fire along -right to face it.
        float angle = Mathf.Atan2(player.transform.position.y - mousePos.y, player.transform.position.x - mousePos.x) * Mathf.Rad2Deg;
        return angle;
    }

    public void Unequip()
    {
        equipped = false;
        // Steps one unit along the current facing, toward the mouse, before the rotation is
        // zeroed, so the dropped weapon lands beside the player.
        transform.position += transform.right;
        transform.Rotate(new Vector3(0, 0, -transform.rotation.eulerAngles.z));
        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
        gameObject.GetComponent<SpriteRenderer>().enabled = true;
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 3;
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            for (int i = 0; i < 6; i++)
            {
                // Takes the first slot whose icon sprite is null. With all six filled, nothing
                // changes and the weapon stays on the ground.
                if (collision.gameObject.GetComponent<Player>().hotbar[i].GetComponent<SpriteRenderer>().sprite == null)
                {
                    equipped = true;
                    gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    gameObject.GetComponent<BoxCollider2D>().enabled = false;

                    // The icon and hotbarItem are set together because Player treats a null icon
                    // sprite as an empty slot.
                    collision.gameObject.GetComponent<Player>().hotbar[i].GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
                    collision.gameObject.GetComponent<Player>().hotbar[i].GetComponent<SpriteRenderer>().color = gameObject.GetComponent<SpriteRenderer>().color;

                    collision.gameObject.GetComponent<Player>().hotbarItem[i] = gameObject;
                    break;
                }
            }
        }
    }

    IEnumerator Reload(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        shotReady = true;
    }

    IEnumerator BurstRound(int times)
    {
        // Each round waits burstDelay, so burstAmount 3 at 0.1 s fires at 0, 0.1 and 0.2 s.
        for (int i = 0; i < times; i++)
        {
            CreateProjectile(dpp, projectileVelocity);
            FindObjectOfType<AudioManager>().Play("Burst Shoot");
            yield return new WaitForSeconds(burstDelay);
        }
    }
}
