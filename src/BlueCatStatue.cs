/*
 * Fires a bullet from a statue aimed at the player's position at that moment, on a cooldown drawn
 * anew between 3 and 7 seconds after each shot.
 */
using UnityEngine;

public class BlueCatStatue : MonoBehaviour
{
    float cooldown;
    float maxCooldown;

    Transform player;
    GameObject prefab;

    // Start is called before the first frame update
    void Start()
    {
        // Read in Start, not Awake, because BlueCatMgr instantiates the statues before it creates
        // the player.
        player = BlueCatMgr.instance.player.transform;
        cooldown = maxCooldown = Random.Range(3f, 7f);
        prefab = Resources.Load<GameObject>("Prefabs/BlueCatBullet");
    }

    // Update is called once per frame
    void Update()
    {
        cooldown -= Time.deltaTime;
        if (cooldown <= 0)
        {
            maxCooldown = Random.Range(3f, 7f);
            cooldown = maxCooldown;
            Attack();
        }
    }

    void Attack()
    {
        Instantiate(prefab, transform.position, Quaternion.LookRotation(player.position - transform.position));
    }
}
