/*
 * Plays the game end to end through Play: Start loads scene 0 and runs typed commands such as
 * "button Play", "hold d", "wait 0.5" or "mouse 10 2.5", and Then goes on in the same session,
 * each returning what was printed since the previous call. Sound checks rest on AudioSource.Play
 * printing "[sound] name", so Contains and Count on that output tell which clips started and how
 * often. State is read back live through Find, All, Tagged and Text. Tests set fields such as hp,
 * dpp or spreadTime between commands to stage a case. Tests share static state such as Host, Input
 * and Time.timeScale, so runs are kept serial and each test opens with Start or Armed.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;
using static Play;

//One test a job, played from scene 0 as the example joins the scripts
public class JobTests
{
    [Fact]
    public void MenuLoadsEachSceneAndQuits()
    {
        // Scene 0 is the menu, and starting it plays the ambient music.
        Assert.Contains("[sound] Ambient Music", Start("wait 0.1"));
        // Each pair is a menu button and the scene index it must load; Start reloads scene 0 on
        // every pass, so each button is pressed from the menu.
        foreach ((string button, int index) in new[] { ("Play", 1), ("Tutorial", 2), ("About", 3) })
        {
            Start("button " + button);
            Assert.Equal(index, Host.sceneIndex);
        }

        // Escape in scene 1 pauses, and leaving through ToMenu must reach scene 0 with timeScale
        // back at 1 and the menu music playing again.
        Start("button Play", "press escape");
        Assert.Contains("[sound] Ambient Music", Then("button ToMenu"));
        Assert.Equal((0, 1f), (Host.sceneIndex, Time.timeScale));

        // Then stays in the menu just loaded, and Exit goes through Application.Quit, which sets
        // Host.quit.
        Then("button Exit");
        Assert.True(Host.quit);
    }

    [Fact]
    public void EscapePausesAndResumeGoesOn()
    {
        // Escape comes before hold d, so with timeScale at 0 the half second of held input leaves
        // the player at x 0.
        Start("button Play", "wait 0.1", "press escape", "hold d", "wait 0.5");
        Assert.True(Find<Menu>().canvas.activeSelf);
        Assert.Equal((0f, 0f), (Time.timeScale, Tagged("Player").transform.position.x));

        // Resumed for 0.5 s at the 3 units a second shown in the next test, the player reaches
        // about x 1.5.
        Then("button Resume", "wait 0.5");
        Assert.False(Find<Menu>().canvas.activeSelf);
        Assert.InRange(Tagged("Player").transform.position.x, 1f, 2f);
    }

    [Fact]
    public void WasdMovesAtMoveSpeedDiagonalsNoFaster()
    {
        // One second of a from x 0 at 3 units a second ends near x -3; the range allows for the
        // last frame's step.
        Start("button Play", "wait 0.1", "hold a", "wait 1");
        Player player = Find<Player>();
        Assert.InRange(player.transform.position.x, -3f, -2.9f);
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(1f, player.animator.GetFloat("Speed"));

        Then("release a", "wait 0.1");
        Vector3 before = player.transform.position;
        // Two keys give an input of length √2, yet a second still covers about 3 units, so
        // movement is scaled to unit length while the animator's Speed gets the raw √2.
        Then("hold w", "hold d", "wait 1");
        Assert.InRange(Vector2.Distance(before, player.transform.position), 2.9f, 3f);
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(Mathf.Sqrt(2), player.animator.GetFloat("Speed"), 4);
    }

    [Fact]
    public void TeleportOnlyOnceASecond()
    {
        // t puts the player 0.5 above the teleporter and starts its particles and sound.
        string output = Start("button Play", "wait 0.1", "press t");
        GameObject teleporter = Tagged("Teleporter");
        Assert.Equal(teleporter.transform.position + new Vector3(0, 0.5f), Tagged("Player").transform.position);
        Assert.True(teleporter.GetComponent<ParticleSystem>().isPlaying);
        Assert.Contains("[sound] Teleport", output);

        // Half a second on, the second t is refused and the player stays past x 1; a full second
        // after the first, t works again and returns the player to x 0, the teleporter's x.
        Then("hold d", "wait 0.5", "press t");
        Assert.True(Tagged("Player").transform.position.x > 1);
        Then("wait 0.5", "press t");
        Assert.Equal(0f, Tagged("Player").transform.position.x);
    }

    [Fact]
    public void GunsFillTheHotbarAndOnlyTheSelectedIsActive()
    {
        // hotbarItem holds the guns themselves, hotbar the slot objects whose sprites show them.
        Player player = Armed("wait 0.1");
        GameObject first = player.hotbarItem[0];
        Assert.Equal("Weapon", player.hotbar[0].GetComponent<SpriteRenderer>().sprite.name);

        // A gun placed at the player's x and y 2.5 is picked up by the next frames into the first
        // free slot, and its colour carries over to that slot's sprite.
        Ranged second = Gun(player.transform.position.x, 2.5f);
        second.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0);
        Then("wait 0.1");
        Assert.Equal(second.gameObject, player.hotbarItem[1]);
        Assert.Equal(new Color(1, 0, 0), player.hotbar[1].GetComponent<SpriteRenderer>().color);
        Assert.Equal((true, false), (first.activeSelf, second.gameObject.activeSelf));

        Then("press 2");
        Assert.Equal((false, true), (first.activeSelf, second.gameObject.activeSelf));
        // A positive scroll steps the selection back, here from slot 1 to slot 0.
        Then("scroll 1");
        Assert.Equal((true, false), (first.activeSelf, second.gameObject.activeSelf));
    }

    [Fact]
    public void FDropsTheSelectedGunAheadAndFreesItsSlot()
    {
        // With the mouse to the right, f drops the selected gun one unit ahead of the player with
        // its collider and sprite on again, and empties the slot sprite and hotbarItem entry.
        Player player = Armed("mouse 10 2.5", "wait 0.1", "press f");
        GameObject gun = Tagged("Pickup");
        Assert.Equal(player.transform.position.x + 1, gun.transform.position.x, 3);
        Assert.True(gun.GetComponent<BoxCollider2D>().enabled && gun.GetComponent<SpriteRenderer>().enabled);
        Assert.Null(player.hotbar[0].GetComponent<SpriteRenderer>().sprite);
        Assert.True(player.hotbarItem[0] == null);

        // With slot 0 now empty, a second f leaves the dropped gun where it lies.
        Then("wait 0.5", "press f");
        Assert.Equal(player.transform.position.x + 1, gun.transform.position.x, 3);
    }

    [Fact]
    public void GunsAimAndFireTowardTheMouse()
    {
        // The mouse is almost straight above the player, so the held gun turns until its right
        // axis points up.
        Player player = Armed("mouse 1.56 10", "wait 0.1");
        Ranged gun = player.hotbarItem[0].GetComponent<Ranged>();
        Assert.InRange(gun.transform.right.y, 0.99f, 1f);

        Then("mouse 10 2.5", "click", "wait 0.2");
        Projectile shot = Find<Projectile>();
        Assert.InRange(shot.transform.position.x - player.transform.position.x, 1.8f, 2.2f);
        Assert.Equal(2.5f, shot.transform.position.y, 3);

        // Held with auto-fire for 1.1 s, the gun fires three times, once at the press and then
        // once per shoot delay; the wait before lets the last cooldown run out.
        Assert.Equal(3, Count(Then("wait 0.5", "hold mouse0", "wait 1.1", "release mouse0"), "[sound] Shoot"));
        gun.autoFire = false;
        Assert.Equal(1, Count(Then("wait 0.6", "hold mouse0", "wait 1.1", "release mouse0"), "[sound] Shoot"));
        gun.burst = true;
        // One click on a burst gun fires its three burst rounds, each with the burst sound.
        Assert.Equal(3, Count(Then("wait 0.6", "click", "wait 0.4"), "[sound] Burst Shoot"));
    }

    [Fact]
    public void ShotsHitTheirTargetsPassShotsAndVanishFarAway()
    {
        Player player = Armed("mouse 10 2.5", "wait 0.1");
        // The enemy stands in the line of fire at x 6; with its path target off and attack range 0
        // it is kept from walking or shooting.
        Enemy enemy = Spawn(Find<RoundGenerator>().enemy, 6, 2.5f).GetComponent<Enemy>();
        enemy.GetComponent<AIDestinationSetter>().enabled = false;
        enemy.attackRange = 0;
        string output = Then("click", "wait 0.6");
        // One hit takes the gun's damage off the enemy, leaving 4, and the shot is destroyed on
        // hitting.
        Assert.Equal(4, enemy.hp);
        Assert.Contains("[sound] Enemy Hit", output);
        Assert.True(Find<Projectile>() == null);

        GameObject prefab = player.hotbarItem[0].GetComponent<Ranged>().projectile;
        // A player shot and an enemy shot from one point must pass through each other: at speed
        // 100 both still exist after 0.1 s, and both are gone by 0.3 s as they get far away.
        Projectile mine = Spawn(prefab, -3, 5).GetComponent<Projectile>(), theirs = Spawn(prefab, -3, 5).GetComponent<Projectile>();
        theirs.fromEnemy = true;
        mine.velocity = theirs.velocity = 100;
        Then("wait 0.1");
        Assert.True(mine != null && theirs != null);
        Then("wait 0.2");
        Assert.True(mine == null && theirs == null);

        // Range 5 reaches the player, about 4.5 units off at x 1.5, and the hits take health below
        // the starting 20.
        enemy.attackRange = 5;
        Assert.Contains("[sound] Player hit", Then("wait 2"));
        Assert.True(player.hp < 20);
    }

    [Fact]
    public void EnemiesWalkShootTheCoreAndDieOnce()
    {
        Start("button Play", "wait 0.1");
        Crafter core = Find<Crafter>();
        core.hp = 500;  //Outlives the fastest-firing enemy, so time keeps running
        Enemy enemy = Spawn(Find<RoundGenerator>().enemy, 10, 0).GetComponent<Enemy>();
        Then("wait 9");
        // Walking in from x 10, the enemy stops just short of x 4 and shoots the core from there.
        Assert.InRange(enemy.transform.position.x, 3.9f, 4f);
        Assert.True(core.hp < 500);

        // Two lethal hits before the next frame still count one death: one sound, 50 points, and
        // the remaining count down by one from 0 to -1.
        enemy.TakeDamage(5);
        enemy.TakeDamage(5);
        string output = Then("wait 0.1");
        // Last picks the newest pickup, the enemy's drop, which copies its gun stats and lies at
        // its x.
        Ranged drop = GameObject.FindGameObjectsWithTag("Pickup").Last().GetComponent<Ranged>();
        Assert.Equal((enemy.dpp, enemy.projectileVelocity, enemy.shootDelay, enemy.burst), (drop.dpp, drop.projectileVelocity, drop.shootDelay, drop.burst));
        Assert.Equal(enemy.transform.position.x, drop.transform.position.x);
        Assert.Equal(("Score: 50", "Enemies Remaining:-1"), (Text("Score Text"), Text("Enemies Text")));
        Assert.Equal(1, Count(output, "[sound] Enemy Death"));
        // The dead enemy stays briefly with its particles playing and its sprite cleared, then is
        // removed.
        Assert.True(enemy.GetComponent<ParticleSystem>().isPlaying);
        Assert.Null(enemy.GetComponent<SpriteRenderer>().sprite);
        Then("wait 0.1");
        Assert.True(enemy == null);
    }

    [Fact]
    public void SpidersBiteTheCoreAndAShotKillsOne()
    {
        Player player = Armed("mouse 10 2.5", "wait 0.1");
        // The spider at x -6 walks to the core and bites it; the one at x 6 is held still in the
        // line of fire.
        Spawn(Find<RoundGenerator>().spider, -6, 0);
        Spider target = Spawn(Find<RoundGenerator>().spider, 6, 2.5f).GetComponent<Spider>();
        target.GetComponent<AIDestinationSetter>().enabled = false;
        // Damage 2 kills a spider with one shot, which scores 10 where an enemy scores 50.
        player.hotbarItem[0].GetComponent<Ranged>().dpp = 2;
        string output = Then("click", "wait 4");
        Assert.True(target == null);
        Assert.Equal(1, Count(output, "[sound] Enemy Death"));
        Assert.Equal(("Score: 10", "Enemies Remaining:-1"), (Text("Score Text"), Text("Enemies Text")));
        Assert.InRange(Find<Crafter>().slider.value, 46, 49);
    }

    [Fact]
    public void GunsDroppedOnTheCoreCraftIntoOne()
    {
        Player player = Armed("wait 0.1");
        Ranged first = player.hotbarItem[0].GetComponent<Ranged>(), second = Gun(player.transform.position.x, 2.5f);
        first.dpp = 2;
        second.dpp = 4;
        // With the mouse at 0 0 after teleporting, f drops the gun in slot 1, then the one in slot
        // 2, into the core's first two slots.
        Then("wait 0.1", "press t", "mouse 0 0", "wait 0.1", "press f", "press 2", "press f", "wait 0.1");
        Transform slots = Tagged("Crafter").transform;
        Assert.Equal(("Weapon", "Weapon", "Empty Item"), (slots.GetChild(0).GetComponent<SpriteRenderer>().sprite.name,
            slots.GetChild(1).GetComponent<SpriteRenderer>().sprite.name, slots.GetChild(2).GetComponent<SpriteRenderer>().sprite.name));

        Then("press e", "wait 0.1");
        Assert.True(first == null && second == null);
        Ranged crafted = player.hotbarItem[0].GetComponent<Ranged>();
        // e crafts both into one gun with the mean damage, (2 + 4) / 2 = 3, which the player ends
        // up holding, and empties the slots.
        Assert.Equal(3, crafted.dpp);
        Assert.Equal("Empty Item", slots.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void HitsLowerHealthAndGameOverStopsTime()
    {
        Start("button Play", "wait 0.1");
        Player player = Find<Player>();
        player.TakeDamage(5);
        Then("wait 0.1");
        // The bar shows 20 - 5 = 15 after the next update.
        Assert.Equal(15, player.slider.value);

        player.TakeDamage(15);
        string output = Then("wait 0.1");
        // Reaching 0 prints the death line, plays the menu music, shows the game-over panel and
        // stops time.
        Assert.Contains("Ded lol", output);
        Assert.Contains("[sound] Ambient Music", output);
        Assert.True(player.gameOver.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        Then("button ToMenu");
        Assert.Equal((0, 1f), (Host.sceneIndex, Time.timeScale));
    }

    [Fact]
    public void RoundsSpawnInWavesAndRestsHealAndGrow()
    {
        Player player = Armed();
        RoundGenerator rounds = Find<RoundGenerator>();
        rounds.spreadTime = 0.5f;
        rounds.restTime = 1;
        // The first round starts 10 s after the load, so 9.8 s in (0.5 from Armed plus 9.3) none
        // has begun and by 10.1 s one has.
        Assert.DoesNotContain("Round start", Then("wait 9.3"));
        string output = Then("wait 0.3");
        Assert.Contains("[sound] Battle Music", output);
        // The first wave brings 2 enemies and 5 spiders, the enemies placed 11 to 12 units out in
        // x.
        Assert.Equal((2, 5), (All<Enemy>().Length, All<Spider>().Length));
        Assert.All(All<Enemy>(), e => Assert.InRange(Mathf.Abs(e.transform.position.x), 11, 12));

        Then("wait 1.1");
        // Three waves half a second apart make 6 enemies and 15 spiders in all.
        Assert.Equal((6, 15), (All<Enemy>().Length, All<Spider>().Length));
        player.hp = 5;
        output = KillAll();
        Assert.Contains("[sound] Ambient Music", output);
        // The rest heals the player to the full 20 and raises the next round's totals to 9 and 24.
        Assert.Equal((20, 9, 24), (player.hp, rounds.enemyAmount, rounds.spiderAmount));
        Assert.Equal("60", Text("Timer Text"));

        //Guns age at each round start, held or not, and go at the second
        Then("wait 1");
        // After the one-second rest the second round starts, its 9 and 24 over three waves giving
        // 3 and 8 in the first.
        Assert.Equal((3, 8), (All<Enemy>().Length, All<Spider>().Length));
        Assert.True(player.hotbarItem[0] == null);
        // The 6 pickups are the guns dropped by the 6 enemies of round one.
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("Pickup").Length);
        Then("wait 1.1");
        KillAll();
        Then("wait 1");
        // These 9 are round two's drops, since round one's 6 went at this third start.
        Assert.Equal(9, GameObject.FindGameObjectsWithTag("Pickup").Length);
        Assert.Null(player.hotbar[0].GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void ARoundGoesOnUntilItsLastWaveIsOut()
    {
        Start("button Play");
        // With waves a second apart, 10.2 s in only the first wave is out.
        Find<RoundGenerator>().spreadTime = 1;
        Then("wait 10.2");
        Assert.Equal((2, 5), (All<Enemy>().Length, All<Spider>().Length));
        // Killing that wave leaves more to come, so the rest and its music do not start.
        Assert.DoesNotContain("Ambient Music", KillAll());
    }

    /// <summary>
    /// Hits every enemy and spider for 100, then waits 0.3 s so their deaths are handled, and
    /// returns what was printed.
    /// </summary>
    static string KillAll()
    {
        foreach (Enemy enemy in All<Enemy>()) enemy.TakeDamage(100);
        foreach (Spider spider in All<Spider>()) spider.TakeDamage(100);
        return Then("wait 0.3");
    }

    [Fact]
    public void HudShowsScoreRoundTimerAndEnemiesRemaining()
    {
        Start("button Play", "wait 3.1");
        // At 3.1 s the 10 s countdown reads 7 and no round has begun yet.
        Assert.Equal(("Score: 0", "Round:0", "Round:0", "7", "Enemies Remaining:0"),
            (Text("Score Text"), Text("Round Text"), Text("Round Text 1"), Text("Timer Text"), Text("Enemies Text")));
        Then("wait 7.2");
        // At 10.3 s round 1 counts 21 remaining, its 6 enemies plus 15 spiders.
        Assert.Equal(("Round:1", "Round:1", "0", "Enemies Remaining:21"), (Text("Round Text"), Text("Round Text 1"), Text("Timer Text"), Text("Enemies Text")));
    }

    [Fact]
    public void SoundsPlayByNameAndOneAudioManagerIsKept()
    {
        Start("button Play", "wait 0.1");
        AudioManager audio = AudioManager.instance;
        // Each play sets the volume within 5% of 0.75 and the pitch within 5% of 1, and 20 plays
        // test that range.
        Sound shoot = audio.sounds.First(s => s.name == "Shoot");
        for (int i = 0; i < 20; i++)
        {
            audio.Play("Shoot");
            Assert.InRange(shoot.source.volume, 0.75f * 0.95f, 0.75f * 1.05f);
            Assert.InRange(shoot.source.pitch, 0.95f, 1.05f);
        }
        audio.Stop("Shoot");
        Assert.False(shoot.source.isPlaying);
        // An unknown name logs a warning, which shows up in the next output.
        audio.Play("Nope");
        Assert.Contains("Warning: Sound: Nope not found!", Then("button ToMenu", "wait 0.1"));
        // Going back to the menu keeps the first manager as the only one, and its first sound is
        // playing again.
        Assert.Equal(audio, All<AudioManager>().Single());
        Assert.True(audio.sounds[0].source.isPlaying);
    }
}
