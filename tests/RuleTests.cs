/*
 * Checks the rules the job tests lean on: how the core crafts and discards guns, how far hotbar
 * selection can move, and how burst enemies are timed. OnTheCore plays into scene 1 and spawns
 * set-up guns at 0 0 on the core, then lets time pass so the core takes them. At finds a gun
 * afterwards by the spot where the core put it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

//The rules that the jobs rest on
public class RuleTests
{
    /// <summary>
    /// Gun i gets burst 3 + i, damage 2(i + 1) and blue i/4, so copies can be matched to their
    /// source.
    /// </summary>
    static Ranged[] OnTheCore(params float[] shootDelays)
    {
        Start("button Play", "wait 0.1");
        Ranged[] guns = shootDelays.Select((delay, i) => Gun(0, 0)).ToArray();
        for (int i = 0; i < guns.Length; i++)
        {
            guns[i].shootDelay = shootDelays[i];
            guns[i].burstAmount = 3 + i;
            guns[i].dpp = 2 * (i + 1);
            guns[i].GetComponent<SpriteRenderer>().color = new Color(0, 0, i / 4f);
        }
        Then("wait 0.1");
        return guns;
    }

    static Ranged At(float x, float y) => All<Ranged>().Single(r => Vector2.Distance(r.transform.position, new Vector2(x, y)) < 0.01f);

    [Fact]
    public void CraftingFromThreeGunsAndAFourthStaysWhereItLies()
    {
        Ranged[] guns = OnTheCore(0.2f, 0.4f, 0.6f, 0.8f);
        // The core takes three guns; the fourth stays active where it lies.
        Assert.Equal(new[] { false, false, false, true }, guns.Select(g => g.gameObject.activeSelf));

        Then("press e", "wait 0.1");
        Ranged crafted = At(0, -2);
        Assert.Equal((1.2f / 4, 6, 1), (crafted.shootDelay, crafted.burstAmount, crafted.dpp));
        Assert.True(guns[3] != null && guns[3].gameObject.activeSelf);
    }

    [Fact]
    public void CraftingFromTwoGunsAverages()
    {
        // Genes at 1 and 0 make the crafted gun auto-fire.
        foreach (Ranged gun in OnTheCore(0.2f, 0.4f)) (gun.autoFireGene, gun.burstGene) = (1, 0);
        Then("press e", "wait 0.1");
        Ranged crafted = At(0, -2);
        // Two guns average: delay (0.2 + 0.4) / 2 = 0.3, burst (3 + 4) / 2 kept as 3, damage (2 +
        // 4) / 2 = 3.
        Assert.Equal((0.3f, 3, 3, true), (crafted.shootDelay, crafted.burstAmount, crafted.dpp, crafted.autoFire));

        //A sure burst gene wins over auto-fire
        crafted.transform.position = new Vector3(5, 5, 0);
        // The first crafted gun has been moved off, so At finds only the new one.
        foreach (Ranged gun in new[] { Gun(0, 0), Gun(0, 0) }) gun.burstGene = 1;
        Then("wait 0.1", "press e", "wait 0.1");
        Assert.Equal((true, false), (At(0, -2).burst, At(0, -2).autoFire));
    }

    [Fact]
    public void DiscardingPutsCopiesBelowTheCore()
    {
        Ranged[] guns = OnTheCore(0.2f, 0.4f, 0.6f);
        // q destroys the held guns and puts a copy of gun i at x i - 1, y -2, with its stats and
        // colour, and turns the slots white again.
        Then("press q", "wait 0.1");
        Assert.True(guns.All(g => g == null));
        for (int i = 0; i < 3; i++)
        {
            Ranged copy = At(i - 1, -2);
            Assert.Equal((guns[i].shootDelay, guns[i].dpp), (copy.shootDelay, copy.dpp));
            Assert.Equal(new Color(0, 0, i / 4f), copy.GetComponent<SpriteRenderer>().color);
            Assert.Equal(Color.white, Tagged("Crafter").transform.GetChild(i).GetComponent<SpriteRenderer>().color);
        }
    }

    [Fact]
    public void HotbarSelectionClampsAndHoldsWhileFiring()
    {
        // Scroll 1 at slot 0 and scroll -1 at slot 5 stay put, and while mouse0 is held neither
        // keys nor scroll move the selection.
        Player player = Armed("scroll 1");
        Assert.Equal(player.hotbar[0].transform.position, player.hotbarSelect.transform.position);
        Then("press 6", "scroll -1");
        Assert.Equal(player.hotbar[5].transform.position, player.hotbarSelect.transform.position);
        Then("hold mouse0", "press 2", "scroll 1", "release mouse0");
        Assert.Equal(player.hotbar[5].transform.position, player.hotbarSelect.transform.position);
    }

    [Fact]
    public void ABurstEnemyWaitsForItsBurstBeforeTheNextShot()
    {
        Start("button Play", "wait 0.1");
        // Forty enemies spawned far out give a sample with some burst enemies, whose delay must
        // cover the whole burst.
        Enemy[] enemies = Enumerable.Range(0, 40).Select(i => Spawn(Find<RoundGenerator>().enemy, 12, 9).GetComponent<Enemy>()).ToArray();
        Then("wait 0.02");
        Assert.Contains(enemies, e => e.burst);
        Assert.All(enemies.Where(e => e.burst), e => Assert.True(e.shootDelay >= e.burstDelay * e.burstAmount));
    }
}
