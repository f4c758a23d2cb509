using UnityEngine;

public class BlueCatSword : MonoBehaviour
{
    float maxCodeTime = 1;
    float codeTime;
    Animator ani;

    float damage = 3;

    void Awake()
    {
        ani = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        codeTime -= Time.deltaTime;

        transform.localPosition = Vector3.zero;
    }

    public void Attack()
    {
        if (codeTime <= 0)
        {
            codeTime = maxCodeTime;
            ani.Play("BlueCatSword");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "BlueCat")
        {
            float angle = Vector3.Angle(transform.forward, other.transform.forward);
            if (angle < 170)
            {
                other.GetComponentInParent<BlueCat>().GetDamage(damage);
            }
        }
    }
}
