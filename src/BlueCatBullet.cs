/*
 * Moves a statue's bullet straight along its facing every frame, damages the player on touch and
 * destroys itself once it is more than one unit past the grid's edge.
 */
using UnityEngine;

public class BlueCatBullet : MonoBehaviour
{
    float damage = 0.25f;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<BlueCatPlayer>().GetDamage(damage, (other.transform.position - transform.position).normalized);
            // Destroying on the hit means each bullet deals its 0.25 only once.
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += transform.forward * BlueCatMgr.bulletSpeed * Time.deltaTime;

        if (transform.position.x < -BlueCatMgr.maxX - 1 || transform.position.x > BlueCatMgr.maxX + 1 || transform.position.z < -BlueCatMgr.maxZ - 1 || transform.position.z > BlueCatMgr.maxZ + 1)
            Destroy(gameObject);

    }
}
