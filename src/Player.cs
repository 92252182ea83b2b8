/*
 * Drives the top-down player. Update reads raw axis input, evens out diagonal speed and stores the
 * result in movement, and FixedUpdate applies it through the Rigidbody2D. Update also handles
 * hotbar selection, dropping the selected weapon, teleporting to the "Teleporter"-tagged object
 * and pausing, and it copies hp into the health slider every frame. Weapons register themselves by
 * writing into hotbar and hotbarItem, so the two arrays must stay aligned slot for slot. A slot
 * counts as empty when its image sprite is null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Six slot image objects, filled in Start from the first six children of the "Hotbar" child,
    /// so any value set in the Inspector is overwritten.
    /// </summary>
    public GameObject[] hotbar;
    /// <summary>
    /// The weapon object held in each slot, parallel to hotbar by index; null means the slot holds
    /// nothing.
    /// </summary>
    public GameObject[] hotbarItem;
    public GameObject hotbarSelect;
    /// <summary>
    /// Index 0 to 5 of the highlighted slot.
    /// </summary>
    int currentSelect = 0;
    Rigidbody2D playerRB;
    public Slider slider;
    public Animator animator;
    public GameObject gameOver;
    public GameObject pause;
    public int maxHP = 20;
    public int hp = 20;
    public float moveSpeed = 3.0f;
    GameObject teleporter;
    /// <summary>
    /// Cleared when a teleport fires and set again one second later by teleportDelay, so the T key
    /// is ignored in between.
    /// </summary>
    bool teleportReady = true;

    Vector2 movement;

    // Start is called before the first frame update
    void Start()
    {
        playerRB = gameObject.GetComponent<Rigidbody2D>();

        slider.maxValue = maxHP;
        slider.value = hp;

        teleporter = GameObject.FindGameObjectWithTag("Teleporter");

        hotbar = new GameObject[6];
        for (int i = 0; i < hotbar.Length; i++ )
        {
            hotbar[i] = transform.Find("Hotbar").GetChild(i).transform.Find("Image").gameObject;
        }

        hotbarItem = new GameObject[6];
    }

    // Update is called once per frame
    void Update()
    {
        movement.x = Input.GetAxisRaw("Horizontal");
        movement.y = Input.GetAxisRaw("Vertical");

        // Both axes at magnitude 1 means a diagonal. Scaling each by √2/2 (about 0.707) gives the
        // vector length 1, so diagonal speed matches straight speed.
        if(Mathf.Abs(movement.x) == 1 && Mathf.Abs(movement.y) == 1)
        {
            movement.x = movement.x * Mathf.Sqrt(2) / 2;
            movement.y = movement.y * Mathf.Sqrt(2) / 2;
        }

        // After the scaling, a diagonal gives about 0.707 + 0.707 ≈ 1.41, a straight move gives 1
        // and standing still gives 0.
        animator.SetFloat("Speed", Mathf.Abs(movement.x) + Mathf.Abs(movement.y));

        // The timeScale check stops the sprite from flipping while paused or after game over,
        // since both set timeScale to 0.
        if(movement.x > 0 && Time.timeScale == 1)
        {
            gameObject.GetComponent<SpriteRenderer>().flipX = false;
        }

        if (movement.x < 0 && Time.timeScale == 1)
        {
            gameObject.GetComponent<SpriteRenderer>().flipX = true;
        }

        NavHotbar();

        if (Input.GetKeyDown("f"))
        {
            // Unequip puts the weapon back in the world, and then the slot and its icon are
            // cleared so a later pickup can fill them again.
            if (hotbarItem[currentSelect] != null)
            {
                hotbarItem[currentSelect].GetComponent<Ranged>().Unequip();
                hotbarItem[currentSelect] = null;
                hotbar[currentSelect].GetComponent<SpriteRenderer>().sprite = null;
            }
        }

        if(Input.GetKeyDown("t") && teleportReady == true)
        {
            teleportReady = false;
            StartCoroutine(teleportDelay());
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            pause.SetActive(true);
            Time.timeScale = 0.0f;
        }

        slider.value = hp;
    }

    private void FixedUpdate()
    {
        playerRB.MovePosition(playerRB.position + movement * moveSpeed * Time.fixedDeltaTime);
    }

    public void TakeDamage(int dp)
    {
        hp = hp - dp;

        // Any hp below 1, for example 1 - 2 = -1, ends the game: the game-over panel shows, time
        // stops and the music switches back.
        if (hp < 1)
        {
            Debug.Log("Ded lol");
            gameOver.SetActive(true);
            Time.timeScale = 0.0f;
            FindObjectOfType<AudioManager>().Play("Ambient Music");
            FindObjectOfType<AudioManager>().Stop("Battle Music");
        }
    }

    IEnumerator teleportDelay()
    {
        // The move happens at once, half a unit above the teleporter. Only the cooldown waits the
        // second, and it uses scaled time, so it does not run down while paused.
        transform.position = teleporter.transform.position + new Vector3 (0, 0.5f, 0);
        teleporter.GetComponent<ParticleSystem>().Play();
        FindObjectOfType<AudioManager>().Play("Teleport");
        yield return new WaitForSeconds(1.0f);
        teleportReady = true;
    }

    void NavHotbar()
    {
        // While the left mouse button is held, neither number keys nor the scroll wheel change the
        // selection.
        if (!Input.GetMouseButton(0))
        {
            if(Input.GetKeyDown(KeyCode.Alpha1))
            {
                currentSelect = 0;
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                currentSelect = 1;
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                currentSelect = 2;
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                currentSelect = 3;
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                currentSelect = 4;
            }
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                currentSelect = 5;
            }

            // Scrolling down moves the selection up one index and scrolling up moves it down one,
            // stopping at 0 and 5 without wrapping.
            if (Input.GetAxis("Mouse ScrollWheel") < 0 && currentSelect < 5)
            {
                currentSelect++;
            }
            else if (Input.GetAxis("Mouse ScrollWheel") > 0 && currentSelect > 0)
            {
                currentSelect--;
            }

            hotbarSelect.transform.position = hotbar[currentSelect].transform.position;
        }

        // Activates only the selected slot's weapon and deactivates every other held one. A
        // deactivated object gets no Update, so only the selected weapon can fire.
        for (int i = 0; i < hotbar.Length; i++ )
        {
            if (hotbarItem[currentSelect] != null & i == currentSelect)
            {
                hotbarItem[i].SetActive(true);
            }
            else if (hotbarItem[i] != null)
            {
                hotbarItem[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by name through SendMessage at each round start. It blanks the icon of any slot whose
    /// weapon reference compares equal to null, which Unity also reports for destroyed objects.
    /// </summary>
    void activeCheck()
    {
        for(int i = 0; i < hotbar.Length; i++)
        {
            if(hotbarItem[i] == null)
            {
                hotbar[i].GetComponent<SpriteRenderer>().sprite = null;
            }
        }
    }
}
