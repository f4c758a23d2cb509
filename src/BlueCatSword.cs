/*
 * Swings the player's sword on a one-second cooldown and damages cats its trigger touches.
 */
using UnityEngine;

public class BlueCatSword : MonoBehaviour
{
    float maxCooldown = 1;
    float cooldown;
    Animator ani;

    float damage = 3;

    void Awake()
    {
        ani = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps counting below zero while idle; Attack only checks for zero or less.
        cooldown -= Time.deltaTime;

        // Pins the sword to its parent's origin every frame.
        transform.localPosition = Vector3.zero;
    }

    public void Attack()
    {
        if (cooldown <= 0)
        {
            cooldown = maxCooldown;
            ani.Play("BlueCatSword");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "BlueCat")
        {
            float angle = Vector3.Angle(transform.forward, other.transform.forward);
            // A cat facing 170 degrees or more away from the sword's direction, nearly head-on,
            // takes no damage.
            if (angle < 170)
            {
                other.GetComponentInParent<BlueCat>().GetDamage(damage);
            }
        }
    }
}
