/*
 * Xunit tests play the game through BlueCatHost.Command and Screen, as a player at the console
 * would, and inspect objects through the Unity-like stub calls. Time passes only through wait
 * commands, at 0.02 seconds a frame, and triggers fire during those frames. Helpers hide all cats
 * and stand one in front of the player, or move a thing onto the player, so each encounter happens
 * alone. Assertions read the text screen for marks, hearts, shield and panels, and read positions
 * and hp for exact amounts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: these run one by one, in one class.
public class BlueCatTests
{
    public BlueCatTests()
    {
        // Each test starts with these speeds, seed 7 and a freshly loaded world, so a test's
        // changes to them do not carry into the next.
        BlueCatMgr.blueCatSpeed = 1.5f;
        BlueCatMgr.bulletSpeed = 5;
        Random.InitState(7);
        BlueCatHost.Load();
    }

    /// <summary>
    /// Aggregate ignores its running value, so Play returns only the screen after the last command.
    /// </summary>
    static string Play(params string[] commands) => commands.Aggregate("", (screen, command) => BlueCatHost.Command(command));

    static Transform Player => BlueCatPlayer.instance.transform;
    static BlueCat[] Cats => Object.FindObjectsOfType<BlueCat>();
    /// <summary>
    /// Only buttons on active objects are found, and First throws if none has the name.
    /// </summary>
    static Button Control(string name) => Object.FindObjectsOfType<Button>().First(button => button.gameObject.name == name);

    // All cats stand still and hide.
    static BlueCat[] HideCats()
    {
        // With speed zero the cats do not roam. The one frame lets every behaviour run Start and
        // Update before the cats are gathered and hidden.
        BlueCatMgr.blueCatSpeed = 0;
        Play("wait 0.02");
        BlueCat[] cats = Cats;
        foreach (BlueCat cat in cats)
        {
            cat.gameObject.SetActive(false);
        }
        return cats;
    }

    // The cat shows before the player, facing that way.
    static BlueCat Stand(BlueCat cat, Vector3 facing)
    {
        cat.gameObject.SetActive(true);
        // One unit ahead along the player's forward, the cat misses the player's box (1 > 0.4 +
        // 0.4). It does meet the blade, whose center is 0.8 ahead and half a unit wide.
        cat.transform.position = Player.position + Player.forward;
        cat.transform.rotation = Quaternion.LookRotation(facing);
        return cat;
    }

    static BlueCat LoneCat(Vector3 facing) => Stand(HideCats()[0], facing);

    /// <summary>
    /// The 0.3 offset is inside 0.4 + 0.4 for a cat and the player, and inside 0.1 + 0.4 for a
    /// bullet, so the next frame's triggers fire.
    /// </summary>
    static void Touch(Component thing) => thing.transform.position = Player.position + Vector3.right * 0.3f;

    [Fact]
    public void StartLaysOutTheBoard()
    {
        string screen = BlueCatHost.Screen();
        Assert.Equal(117, BlueCatMgr.instance.transform.childCount);
        Assert.Equal(5, Cats.Length);
        // The screen is nine rows of thirteen, with statues in the four corners and the player in
        // the center cell. It starts with three hearts and the shield up; 1.6 seconds later the
        // shield is down.
        Assert.Matches("^S.{11}S\n(.{13}\n){3}......P......\n(.{13}\n){3}S.{11}S\nhearts: 3  shield: up\n$", screen);
        Assert.Contains("shield: down", Play("wait 1.6"));
    }

    [Fact]
    public void HeldDirectionMovesThePlayerWithinTheBoard()
    {
        HideCats();
        // Held right for 50 frames, the player reaches x 2.3 and faces +x. Released buttons stop
        // it. Holding down-left for five seconds stops it at the corner, -6 and -4.
        Play("press right", "wait 1");
        Assert.Equal(2.3, Player.position.x, 0.05);
        Assert.Equal(1, Player.forward.x, 0.01);
        Play("press up", "wait 1", "release up", "release right", "wait 1");
        Assert.Equal(2.3, Player.position.z, 0.05);
        Assert.Equal(2.3, Player.position.x, 0.05);
        Play("press down", "press left", "wait 5", "release left", "wait 5");
        Assert.Equal(-6, Player.position.x);
        Assert.Equal(-4, Player.position.z);
    }

    [Fact]
    public void TwoSwingsKillACatAndAddAHeart()
    {
        // A single swing leaves the cat. A second swing 1.1 seconds later removes it from the
        // screen and raises the hearts from 3 to 4.
        BlueCat cat = LoneCat(Vector3.right);
        Play("click attack", "wait 1.1");
        Assert.True(cat.gameObject.activeSelf);
        string screen = Play("click attack", "wait 0.1");
        Assert.DoesNotContain("C", screen);
        Assert.Contains("hearts: 4", screen);
    }

    [Fact]
    public void SwordWaitsASecondAndSparesACatFacingIt()
    {
        BlueCat cat = LoneCat(Vector3.right);
        // The click at 0.5 seconds falls inside the second the sword waits. The swing 1.1 seconds
        // in meets a cat turned to face back, which must survive.
        Play("click attack", "wait 0.5", "click attack", "wait 0.6");
        cat.transform.rotation = Quaternion.LookRotation(Vector3.back);
        Play("click attack", "wait 0.1");
        Assert.True(cat.gameObject.activeSelf);
    }

    [Fact]
    public void CatsRoamTheBoardAtTheirSpeed()
    {
        // Spawned at (1, 0, 1) with identity rotation, the clone moves 1.5 × 0.1 = 0.15 in five
        // frames, to z 0.85. Every cat then moves at most 1.5 × 0.02 = 0.03 a frame, with a little
        // slack, and stays on the board for 500 frames. Cats are compared by index, which relies
        // on FindObjectsOfType keeping its order.
        BlueCat chaser = Object.Instantiate(Cats[0], new Vector3(1, 0, 1), Quaternion.identity);
        Play("wait 0.1");
        Assert.Equal(0.85, chaser.transform.position.z, 0.01);
        Vector3[] start = Cats.Select(cat => cat.transform.position).ToArray();
        Vector3[] before = start;
        for (int frame = 0; frame < 500; frame++)
        {
            Play("wait 0.02");
            Vector3[] now = Cats.Select(cat => cat.transform.position).ToArray();
            for (int i = 0; i < now.Length; i++)
            {
                Assert.InRange(Vector3.Distance(before[i], now[i]), 0, 0.0301f);
                Assert.InRange(now[i].x, -6, 6);
                Assert.InRange(now[i].z, -4, 4);
            }
            before = now;
        }
        Assert.NotEqual(start, before);
    }

    [Fact]
    public void CatAndBulletCostHpAndKnockThePlayerBack()
    {
        BlueCatMgr.bulletSpeed = 0;
        BlueCat cat = LoneCat(Vector3.right);
        // Zero bullet speed keeps the statues' bullets in place. After 1.6 seconds the shield is
        // down, so the cat costs a heart (3 to 2), brings the shield up and knocks the player to x
        // -3. A bullet then takes 0.25 hp, from 2 to 1.75, still shows two hearts, and is gone.
        Play("wait 1.6");
        Touch(cat);
        Assert.Contains("hearts: 2  shield: up", Play("wait 0.5"));
        Assert.Equal(-3, Player.position.x, 0.1);
        Play("wait 1.5");
        BlueCatBullet bullet = Object.Instantiate(Resources.Load<BlueCatBullet>("Prefabs/BlueCatBullet"));
        Touch(bullet);
        string screen = Play("wait 0.1");
        Assert.Equal(1.75f, BlueCatPlayer.instance.hp);
        Assert.Contains("hearts: 2", screen);
        Assert.DoesNotContain(bullet, Object.FindObjectsOfType<BlueCatBullet>());
    }

    [Fact]
    public void ShieldBlocksDamageAndKnockBackStaysOnTheBoard()
    {
        BlueCatMgr.bulletSpeed = 0;
        BlueCat cat = LoneCat(Vector3.right);
        Touch(cat);
        // With the shield still up, the first touch costs nothing. Three seconds walking left pins
        // the player at x -6. The next touch costs one hp, and the knock back leaves x at -6.
        Play("wait 0.1", "press left", "wait 3", "release left");
        Assert.Equal(3, BlueCatPlayer.instance.hp);
        Touch(cat);
        Play("wait 0.1");
        Assert.Equal(2, BlueCatPlayer.instance.hp);
        Assert.Equal(-6, Player.position.x);
    }

    [Fact]
    public void StatuesShootEveryFewSecondsAndBulletsLeaveTheBoard()
    {
        // With the player hidden, bullets fly undisturbed. A bullet already seen must have moved 5
        // × 0.02 = 0.1 since the last frame. A new bullet marks a shot 3 to 7.03 seconds after its
        // spawn point's last shot, or after time 0, and there must be four spawn points.
        Player.gameObject.SetActive(false);
        Dictionary<BlueCatBullet, Vector3> flying = new Dictionary<BlueCatBullet, Vector3>();
        // Vector3 keys use default struct equality, so shots from one statue must start at exactly
        // the same coordinates.
        Dictionary<Vector3, float> lastShot = new Dictionary<Vector3, float>();
        for (float time = 0.02f; time < 12; time += 0.02f)
        {
            Play("wait 0.02");
            foreach (BlueCatBullet bullet in Object.FindObjectsOfType<BlueCatBullet>())
            {
                Vector3 at = bullet.transform.position;
                if (flying.TryGetValue(bullet, out Vector3 before))
                {
                    Assert.Equal(0.1, Vector3.Distance(before, at), 0.001);
                }
                else
                {
                    Assert.InRange(time - lastShot.GetValueOrDefault(at), 3, 7.03f);
                    lastShot[at] = time;
                }
                Assert.InRange(Mathf.Abs(at.x), 0, 7.1f);
                flying[bullet] = at;
            }
        }
        Assert.Equal(4, lastShot.Count);
    }

    [Fact]
    public void LastCatsDeathHidesStatuesAndOpensWin()
    {
        BlueCatMgr.bulletSpeed = 0;
        string screen = "";
        // Each of the five cats in turn is stood facing left and killed with two swings 1.1
        // seconds apart. WIN appears only after the last kill, with 3 + 5 = 8 hearts and no statue
        // drawn, and clicking win shows the statues again.
        foreach (BlueCat cat in HideCats())
        {
            Assert.DoesNotContain("WIN", screen);
            Stand(cat, Vector3.left);
            screen = Play("click attack", "wait 1.1", "click attack", "wait 1.1");
        }
        Assert.Contains("hearts: 8  shield: down\nWIN: <color=grey>", screen);
        Assert.DoesNotContain("S", screen);
        Assert.Contains("S", Play("click win"));
    }

    [Fact]
    public void WinTextFollowsHp()
    {
        // ShowWinPanel picks its text from hp: 4 gives the phrase asserted below, and 8.25 gives
        // the red colour tag.
        BlueCatPlayer.instance.hp = 4;
        BlueCatUIMgr.instance.ShowWinPanel();
        Assert.Contains("侥幸", BlueCatHost.Screen());
        BlueCatPlayer.instance.hp = 8.25f;
        BlueCatUIMgr.instance.ShowWinPanel();
        Assert.Contains("WIN: <color=red>", BlueCatHost.Screen());
    }

    [Fact]
    public void NoHpLeftHidesThePlayerAndOpensLose()
    {
        BlueCat cat = LoneCat(Vector3.right);
        // With the shield down, a touch at hp 1 leaves none. The player is no longer drawn, and
        // the screen ends with zero hearts and LOSE.
        Play("wait 1.6");
        BlueCatPlayer.instance.hp = 1;
        Touch(cat);
        string screen = Play("wait 0.1");
        Assert.DoesNotContain("P", screen);
        Assert.EndsWith("hearts: 0  shield: down\nLOSE\n", screen);
    }

    [Fact]
    public void RestartBringsEveryoneBack()
    {
        BlueCat cat = LoneCat(Vector3.right);
        Play("click attack", "wait 1.1", "click attack", "wait 1.1");
        // After the lone cat is killed, hp 0.25 and one bullet end the game. Clicking lose and one
        // frame restore the corner statues, three hearts with the shield up, the player and five
        // cats, and the once-killed cat survives one swing again.
        BlueCatPlayer.instance.hp = 0.25f;
        Touch(Object.Instantiate(Resources.Load<BlueCatBullet>("Prefabs/BlueCatBullet")));
        string screen = Play("wait 0.1", "click lose", "wait 0.02");
        Assert.Matches("^S.{11}S\n(.*\n){7}S.{11}S\nhearts: 3  shield: up\n$", screen);
        Assert.Contains("P", screen);
        Assert.Equal(5, Cats.Length);
        Stand(cat, Vector3.right);
        Play("click attack", "wait 0.1");
        Assert.True(cat.gameObject.activeSelf);
    }

    [Fact]
    public void MenuOpensAndItsSlidersScaleThePads()
    {
        // The sliders sit under the hidden menu panel until menu is clicked. Their values set the
        // pads' x scale to 0.5 and 1.5, and a second click closes the menu.
        Assert.Contains("No slider left on screen.", Play("slide left 0.5"));
        Assert.Contains("MENU: left 0.5  right 1.5", Play("click menu", "slide left 0.5", "slide right 1.5"));
        Assert.DoesNotContain("MENU", Play("click menu"));
    }

    [Fact]
    public void MyEventPassesEveryPointerEventToBothActions()
    {
        Button attack = Control("btnAttack");
        MyEvent helper = MyEvent.Get(attack);
        List<string> heard = new List<string>();
        // Every public field whose name starts with My gets a recorder. System.Action fields log
        // the name after My, and the others also log whether the sender is the attack button's
        // object. The expected string shows each pointer method calling its plain action before
        // its sender action.
        foreach (FieldInfo action in typeof(MyEvent).GetFields().Where(field => field.Name.StartsWith("My")))
        {
            action.SetValue(helper, action.FieldType == typeof(System.Action) ? () => heard.Add(action.Name.Substring(2))
                : (GameObject sender, PointerEventData data) => heard.Add(action.Name.Substring(2) + (sender == attack.gameObject)));
        }
        PointerEventData data = new PointerEventData();
        helper.OnPointerClick(data);
        helper.OnPointerDown(data);
        helper.OnPointerUp(data);
        helper.OnBeginDrag(data);
        helper.OnDrag(data);
        helper.OnEndDrag(data);
        helper.OnPointerEnter(data);
        helper.OnPointerExit(data);
        Assert.Equal("Click ClickObjTrue Down DownObjTrue Up UpObjTrue DragStart DragStartObjTrue Drag DragObjTrue DragEnd DragEndObjTrue "
            + "Enter EnterObjTrue Exit ExitObjTrue", string.Join(" ", heard));
    }

    [Fact]
    public void MyEventRefusesNullAndARemovedHelperHearsNothing()
    {
        // Get(null) must return null and write a message to the console. The console is swapped
        // for a StringWriter to catch it and restored before the asserts.
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        Assert.Null(MyEvent.Get<Button>(null));
        System.Console.SetOut(console);
        Assert.Contains("没有找到", log.ToString());
        HideCats();
        // With the helper removed from btnUp, pressing up for a second moves nothing. Get adds one
        // again, and the same press then moves the player.
        MyEvent.Remove(Control("btnUp").transform);
        Play("press up", "wait 1");
        Assert.Equal(0, Player.position.z);
        MyEvent.Get(Control("btnUp"));
        Play("press up", "wait 1");
        Assert.NotEqual(0, Player.position.z);
    }
}
