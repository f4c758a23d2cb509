/*
 * Drives the player. Update moves it by the most recently pressed direction button and clamps it
 * to the grid. After a hit, Update instead slides it back to a knockback point and accepts no
 * input until it gets there. Hits arriving through GetDamage cost hp, start knockback and grant
 * 1.5 seconds of invincibility shown by the shield; ReBorn resets hp and grants the same
 * invincibility.
 */
using UnityEngine;

public class BlueCatPlayer : MonoBehaviour
{
    public static BlueCatPlayer instance;

    public GameObject shild;
    BlueCatSword sword;

    public float hp;
    float invincibleTime;
    float invincibleTimeMax = 1.5f;
    bool isInvincible;

    bool canMove = true;

    Vector3 forceBackPos;

    void Awake()
    {
        instance = this;
        sword = GetComponentInChildren<BlueCatSword>();
        ReBorn();
    }

    public void ReBorn()
    {
        hp = BlueCatMgr.maxHP;
        canMove = true;
        isInvincible = true;
        invincibleTime = invincibleTimeMax;
        BlueCatUIMgr.instance.RefreshHp(hp);
    }

    void Update()
    {
        if (canMove)
        {
            if (BlueCatUIMgr.playerDir.Count != 0)
            {
                // Index 0 is the button pressed last, so holding two buttons moves only in the
                // newer direction.
                Vector3 dir = BlueCatUIMgr.btnToVector3[BlueCatUIMgr.playerDir[0]];
                transform.position += dir * BlueCatMgr.playerSpeed * Time.deltaTime;
                transform.rotation = Quaternion.LookRotation(dir);
            }

            //将Player 限制在范围内
            Vector3 pos = transform.position;
            pos.x = Mathf.Clamp(pos.x, -BlueCatMgr.maxX, BlueCatMgr.maxX);
            pos.z = Mathf.Clamp(pos.z, -BlueCatMgr.maxZ, BlueCatMgr.maxZ);
            transform.position = pos;
        }
        else
        {
            // Knockback travels at 10 units per second and ignores input until within 0.1 of the
            // point.
            transform.position = Vector3.MoveTowards(transform.position, forceBackPos, 10 * Time.deltaTime);

            if (Vector3.Distance(transform.position, forceBackPos) < 0.1f)
            {
                canMove = true;
            }
        }

        

        //无敌判断
        if (invincibleTime > 0)
        {
            invincibleTime -= Time.deltaTime;
        }
        else
        {
            isInvincible = false;
        }
        shild.SetActive(isInvincible);
    }

    public void Attack()
    {
        sword.Attack();
    }

    public void AddHP()
    {
        // There is no upper limit; ShowWinPanel grades the final value.
        hp++;
        BlueCatUIMgr.instance.RefreshHp(hp);
    }

    public void GetDamage(float damage, Vector3 dir)
    {
        // While invincible every hit is ignored, so at most one hit lands per 1.5 seconds.
        if (isInvincible)
        {
            return;
        }

        hp -= damage;
        BlueCatUIMgr.instance.RefreshHp(hp);
        if (hp <= 0)
        {
            gameObject.SetActive(false);
            BlueCatUIMgr.instance.ShowLosePanel();
        }

        //受击退
        forceBackPos = dir * 3 + transform.position;
        // The point lies 3 units along the hit direction, clamped to the grid, e.g. from (5, 0, 0)
        // pushed along +x it becomes (6, 0, 0).
        forceBackPos.x = Mathf.Clamp(forceBackPos.x, -BlueCatMgr.maxX, BlueCatMgr.maxX);
        forceBackPos.z = Mathf.Clamp(forceBackPos.z, -BlueCatMgr.maxZ, BlueCatMgr.maxZ);

        canMove = false;
        //进入无敌时间
        isInvincible = true;
        invincibleTime = invincibleTimeMax;
    }
}
