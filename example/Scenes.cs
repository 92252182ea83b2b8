/*
 * Builds each scene in code for the stub engine. Install puts the builders in the array Host
 * indexes by build number, and Host calls one on Load or at the end of a frame that asked for a
 * scene change. Each builder creates game objects, which join the scene as they are made, and it
 * sets their components' fields directly. The game builder first makes templates and takes them
 * out of the scene, then hands them to the scripts that copy them. Small helpers hold the repeated
 * setup of tags, sprites, boxes and walking.
 */
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

/// <summary>
/// The host's part: builds the scenes in code as the scene files would lay them out, by build index
/// (0 main menu, 1 game, 2 tutorial, 3 about), with blank placeholder art and silent clips named
/// after their role.
/// </summary>
public static class Scenes
{
    #region Functions

    public static void Install()
    {
        Host.scenes = new System.Action[] { MainMenu, Game, Tutorial, About };
    }

    public static void MainMenu()
    {
        New("Main Camera", "MainCamera").AddComponent<Camera>();
        New("Main Menu Canvas");

        //One sound for each name the scripts play
        AudioManager audioManager = New("AudioManager").AddComponent<AudioManager>();
        // Only this scene builds an AudioManager. The other scenes have one only if it outlived
        // the load, since a scene change destroys every root object that is not marked kept.
        audioManager.sounds = new Sound[]
        {
            Clip("Ambient Music", true), Clip("Battle Music", true), Clip("Shoot"), Clip("Burst Shoot"),
            Clip("Enemy Hit"), Clip("Player hit"), Clip("Enemy Death"), Clip("Teleport")
        };

        //Buttons Play, Tutorial, About and Exit
        New("Menu").AddComponent<Menu>();
    }

    public static void Tutorial()
    {
        New("Main Camera", "MainCamera").AddComponent<Camera>();
        New("Tutorial Canvas");
        New("Menu").AddComponent<Menu>();
    }

    public static void About()
    {
        New("Main Camera", "MainCamera").AddComponent<Camera>();
        New("About Canvas");
        New("Menu").AddComponent<Menu>();
    }

    public static void Game()
    {
        New("Main Camera", "MainCamera").AddComponent<Camera>();
        GameObject gameOver = New("Game Over Canvas");
        GameObject pause = New("Pause Canvas");
        // Both canvases start inactive, so Host.Live and show leave them out until a script
        // activates them.
        gameOver.SetActive(false);
        pause.SetActive(false);
        New("Menu").AddComponent<Menu>().canvas = pause;

        //Prefabs
        GameObject breakAnimation = Host.Prefab(Sprited("Break Animation", "Untagged", 0, 0));
        GameObject projectile = New("Projectile");
        Projectile projectileScript = projectile.AddComponent<Projectile>();
        projectileScript.projectileRB = projectile.AddComponent<Rigidbody2D>();
        projectileScript.breakAnimation = breakAnimation;
        // The trigger flag makes the projectile's contacts arrive as OnTriggerEnter2D on both
        // sides instead of OnCollisionEnter2D.
        Box(projectile, 0.2f).isTrigger = true;
        Art(projectile, "Projectile");
        Host.Prefab(projectile);

        GameObject weapon = Sprited("Weapon", "Pickup", 0, 0);
        // Clone redirects only references that point inside the copied hierarchy, so each copied
        // weapon still refers to this projectile template.
        weapon.AddComponent<Ranged>().projectile = projectile;
        Box(weapon, 0.5f);
        weapon.AddComponent<Rigidbody2D>();
        Host.Prefab(weapon);

        GameObject enemy = Sprited("Enemy", "Enemy", 0, 0);
        Enemy enemyScript = enemy.AddComponent<Enemy>();
        enemyScript.weaponTemplate = weapon;
        enemyScript.projectile = projectile;
        // The enemy stops 4 units from its target. The spider stops at 1.5, inside its bite range
        // of 2.
        Walker(enemy, 1f, 4f);
        Host.Prefab(enemy);

        GameObject spider = Sprited("Spider", "Enemy", 0, 0);
        spider.AddComponent<Spider>();
        Walker(spider, 1.5f, 1.5f);
        Host.Prefab(spider);

        //The core, with its three slots and the HUD
        GameObject crafterObject = New("Crafter", "Crafter");
        Crafter crafter = crafterObject.AddComponent<Crafter>();
        Box(crafterObject, 2f);
        crafter.weaponTemplate = weapon;
        crafter.itemHolder = new Sprite("Empty Item");
        crafter.slider = New("Core Health").AddComponent<Slider>();
        crafter.gameOver = gameOver;
        // Positions are set before parenting while the core sits at the origin, so local and world
        // positions agree: x runs -1, 0, 1 at y -1.5. If the core were moved first, the slots
        // would shift with it.
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = New("Slot " + (i + 1));
            slot.transform.position = new Vector3(i - 1, -1.5f, 0);
            slot.AddComponent<SpriteRenderer>().sprite = crafter.itemHolder;
            slot.transform.SetParent(crafterObject.transform);
        }
        // Score shares the core's object, so messages sent to the core, such as the spider's death
        // messages, reach Score as well as Crafter.
        Score score = crafterObject.AddComponent<Score>();
        score.scoreText = New("Score Text").AddComponent<Text>();
        score.roundText = New("Round Text").AddComponent<Text>();
        score.RoundText1 = New("Round Text 1").AddComponent<Text>();
        score.timerText = New("Timer Text").AddComponent<Text>();
        score.enemyText = New("Enemies Text").AddComponent<Text>();

        //The player, with the six-slot hotbar below it
        GameObject playerObject = Sprited("Player", "Player", 0, 2.5f);
        Player player = playerObject.AddComponent<Player>();
        playerObject.AddComponent<Rigidbody2D>();
        Box(playerObject, 0.8f);
        player.animator = playerObject.AddComponent<Animator>();
        GameObject hotbar = New("Hotbar");
        hotbar.transform.SetParent(playerObject.transform);
        for (int i = 0; i < 6; i++)
        {
            GameObject slot = New("Slot " + (i + 1));
            slot.transform.SetParent(hotbar.transform);
            // Local x runs from -2.5 to 2.5, one unit apart and 4 units below the player. With the
            // player at (0, 2.5), the bar sits at world y -1.5.
            slot.transform.localPosition = new Vector3(i - 2.5f, -4f, 0);
            GameObject image = New("Image");
            image.AddComponent<SpriteRenderer>();
            image.transform.SetParent(slot.transform);
        }
        player.hotbarSelect = New("Hotbar Select");
        player.slider = New("Player Health").AddComponent<Slider>();
        player.gameOver = gameOver;
        player.pause = pause;

        //A gun lies beside the player
        Object.Instantiate(weapon, new Vector3(2f, 2.5f, 0), Quaternion.identity);

        GameObject teleporter = New("Teleporter", "Teleporter");
        teleporter.AddComponent<ParticleSystem>();
        teleporter.transform.position = new Vector3(0, -2.5f, 0);
        // The tag is "Spawn point" with a lower-case p, and tag lookups must match it exactly.
        foreach (Vector3 point in new[] { new Vector3(-12, 1), new Vector3(-12, -1), new Vector3(12, 1), new Vector3(12, -1) })
        {
            New("Spawn Point", "Spawn point").transform.position = point;
        }

        RoundGenerator roundGenerator = New("RoundGenerator").AddComponent<RoundGenerator>();
        roundGenerator.enemy = enemy;
        roundGenerator.spider = spider;
    }

    static GameObject New(string name, string tag = "Untagged")
    {
        return new GameObject(name) { tag = tag };
    }

    //An object with a blank sprite named after its role
    static GameObject Sprited(string name, string tag, float x, float y)
    {
        GameObject gameObject = New(name, tag);
        gameObject.transform.position = new Vector3(x, y, 0);
        Art(gameObject, name);
        return gameObject;
    }

    static void Art(GameObject gameObject, string name)
    {
        gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
    }

    static BoxCollider2D Box(GameObject gameObject, float size)
    {
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        return box;
    }

    //Walks to its target and plays particles on death
    static void Walker(GameObject gameObject, float speed, float stopDistance)
    {
        // Speed is in units per second. The particle system is what the spider's death plays.
        AIDestinationSetter walker = gameObject.AddComponent<AIDestinationSetter>();
        walker.speed = speed;
        walker.stopDistance = stopDistance;
        gameObject.AddComponent<ParticleSystem>();
        Box(gameObject, 1f);
    }

    static Sound Clip(string name, bool loop = false)
    {
        return new Sound { name = name, clip = new AudioClip(name), loop = loop };
    }

    #endregion
}
