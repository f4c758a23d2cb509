using UnityEngine;

public class BlueCatStatue : MonoBehaviour
{
    float codeTime;
    float maxCodeTime;

    Transform player;
    GameObject prefab;

    // Start is called before the first frame update
    void Start()
    {
        player = BlueCatMgr.instance.player.transform;
        codeTime = maxCodeTime = Random.Range(3f, 7f);
        prefab = Resources.Load<GameObject>("Prefabs/BlueCatBullet");
    }

    // Update is called once per frame
    void Update()
    {
        codeTime -= Time.deltaTime;
        if (codeTime <= 0)
        {
            maxCodeTime = Random.Range(3f, 7f);
            codeTime = maxCodeTime;
            Attack();
        }
    }

    void Attack()
    {
        Instantiate(prefab, transform.position, Quaternion.LookRotation(player.position - transform.position));
    }
}
