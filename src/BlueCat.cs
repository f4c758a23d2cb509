/*
 * Moves an enemy cat tile by tile across the integer grid bounded by BlueCatMgr.maxX and maxZ,
 * tracks its health and hurts the player on contact. Update slides the cat toward nextPos. Once
 * the cat has travelled and is within 0.1 of it, Update calls WalkEnd, which makes the target the
 * current tile and asks Walk for the next one. Walk may step toward a nearby player, repeat the
 * last direction through WalkContinue, or pick a random direction checked by JudgeCanWalk; every
 * path ends in WalkStart, which stores the target and turns the cat. Sword hits arrive through
 * GetDamage, and the fatal one reports to BlueCatMgr.
 */
using UnityEngine;

public class BlueCat : MonoBehaviour
{
    /// <summary>
    /// curX/curZ is the tile the cat last arrived at; nextX/nextZ is the tile it is heading for.
    /// </summary>
    int curX, curZ;
    int nextX, nextZ;
    /// <summary>
    /// nextPos and curDir are UnityEngine.Vector3Int, not the struct nested in BlueCatMgr, and
    /// convert implicitly to Vector3 for Distance and LookRotation.
    /// </summary>
    Vector3Int nextPos;
    Vector3Int curDir;
    /// <summary>
    /// Set once the cat has moved toward nextPos while more than 0.1 away, so arrival only counts
    /// after real travel; WalkEnd clears it for the next leg.
    /// </summary>
    bool isEnd;

    public bool isDie;

    /// <summary>
    /// Six points against the sword's 3 damage means two hits kill.
    /// </summary>
    float hp = 6;
    float damage = 1;

    // Start is called before the first frame update
    void Start()
    {
        // The cast truncates toward zero; BlueCatMgr spawns cats on whole coordinates, so nothing
        // is lost.
        curX = nextX = (int)transform.position.x;
        curZ = nextZ = (int)transform.position.z;

        // nextPos is still zero here; this call picks the first real target before any Update.
        WalkEnd();
    }

    void OnEnable()
    {
        // Runs when ReStartGame reactivates the cat, restoring full health.
        hp = 6;
    }

    // Update is called once per frame
    void Update()
    {
        //判断是否接近下一个目的地了
        if (Vector3.Distance(transform.position, nextPos) < 0.1f)
        {
            //目的地已经移动完了
            if (isEnd)
            {
                WalkEnd();
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, nextPos, BlueCatMgr.blueCatSpeed * Time.deltaTime);
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, nextPos, BlueCatMgr.blueCatSpeed * Time.deltaTime);
            isEnd = true;
        }
    }

    //走到了目的地，开始走下一个目的地
    void WalkEnd()
    {
        curX = nextX;
        curZ = nextZ;
        isEnd = false;

        Walk();
    }

    void Walk()
    {
        int x = curX;
        int z = curZ;

        //有50% 的概率追玩家
        Collider[] overlaps = Physics.OverlapBox(transform.position, Vector3.one * 1.5f, Quaternion.identity,
                              LayerMask.GetMask("Player"));
        // Only the first Player-tagged overlap matters: the loop either returns after stepping
        // toward it or breaks, so there is one coin flip per call.
        for (int i = 0; i < overlaps.Length; i++)
        {
            //判断标签
            if (overlaps[i].tag == "Player")
            {
                int odds = Random.Range(0, 2);
                if (odds == 0)
                {
                    Vector3 dir = overlaps[i].transform.position - transform.position;
                    float dirX = dir.x;
                    float dirZ = dir.z;
                    float dirXAbs = Mathf.Abs(dirX);
                    float dirZAbs = Mathf.Abs(dirZ);

                    // The larger axis of the offset wins, e.g. offset (2, 0, -1) gives x + 1,
                    // while a tie such as (-1, 0, 1) falls through to the z branches and gives z +
                    // 1.
                    if (dirX >= 0 && dirXAbs >= dirZAbs)
                    {
                        x = curX + 1;
                    }
                    else if (dirX < 0 && dirXAbs > dirZAbs)
                    {
                        x = curX - 1;
                    }
                    else if (dirZ >= 0 && dirZAbs >= dirXAbs)
                    {
                        z = curZ + 1;
                    }
                    else if (dirZ < 0 && dirZAbs >= dirXAbs)
                    {
                        z = curZ - 1;
                    }
                    WalkStart(x, z);
                    return;
                }
                break;
            }
        }

        //75%的概率继续沿之前的方向走
        int retrace = Random.Range(0, 4);
        // Three of four rolls reuse curDir; the remaining roll picks one of the four neighbours at
        // random.
        if (retrace != 0)
        {
            WalkContinue();
            return;
        }

        switch (Random.Range(0, 4))
        {
            case 0:
                x = curX - 1;
                break;
            case 1:
                x = curX + 1;
                break;
            case 2:
                z = curZ - 1;
                break;
            case 3:
                z = curZ + 1;
                break;
        }

        JudgeCanWalk(x, z);
    }

    //继续移动之前的方向
    void WalkContinue()
    {
        // curDir is zero until the first WalkStart, so the first continue falls back to a fresh
        // Walk.
        if (curDir.x != 0 || curDir.z != 0)
        {
            JudgeCanWalk(curX + curDir.x, curZ + curDir.z);
        }
        else
        {
            Walk();
        }
    }

    void JudgeCanWalk(int x, int z)
    {
        // A target off the grid re-enters Walk for another roll, recursing until a legal tile is
        // drawn.
        if (x < -BlueCatMgr.maxX || x > BlueCatMgr.maxX 
            || z < -BlueCatMgr.maxZ || z > BlueCatMgr.maxZ)
        {
            Walk();
        }
        else
        {
            WalkStart(x,z);
        }
    }

    //开始走下一个目的地
    void WalkStart(int x, int z)
    {
        nextX = x;
        nextZ = z;
        nextPos = new Vector3Int(nextX, 0, nextZ);
        // Every target is one step from the current tile on a single axis, so curDir is a unit
        // vector that WalkContinue can add again.
        curDir = new Vector3Int(nextX - curX, 0, nextZ - curZ);
        transform.rotation = Quaternion.LookRotation(curDir);
    }

    public void GetDamage(float damage)
    {
        hp -= damage;
        // The cat is hidden and isDie set before BlueCatMgr counts survivors, so that count
        // already sees this cat as dead.
        if (hp <= 0)
        {
            gameObject.SetActive(false);
            isDie = true;
            BlueCatMgr.instance.OnBlueCatDie();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Contact costs the player 1 hp and pushes them directly away from the cat.
            other.GetComponent<BlueCatPlayer>().GetDamage(damage, (other.transform.position - transform.position).normalized);
        }
    }
}
