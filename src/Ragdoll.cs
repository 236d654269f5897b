/*
 * Drives a one-shot 2D ragdoll: ApplyForce kicks the body with an impulse, starts a timed fade,
 * and in decay mode later breaks some joints loose with blood effects. Awake pairs each
 * HingeJoint2D with the first ParticleSystem under its object by index, so bloodParticle[i]
 * belongs to hingeJoint2D[i].
 */
using System.Collections;
using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    private HingeJoint2D[] hingeJoint2D;
    private ParticleSystem[] bloodParticle;
    private SpriteRenderer[] spriteRenderer;

    [SerializeField]
    private float decayTime;

    [SerializeField]
    private float destructTime;

    [SerializeField]
    private ParticleSystem particle;

    [SerializeField]
    private Rigidbody2D rigidBody2D;

    private void Awake()
    {
        hingeJoint2D = GetComponentsInChildren<HingeJoint2D>();
        spriteRenderer = GetComponentsInChildren<SpriteRenderer>();
        bloodParticle = new ParticleSystem[hingeJoint2D.Length];
        for (int i = 0; i < bloodParticle.Length; i++)
        {
            bloodParticle[i] = hingeJoint2D[i].gameObject.GetComponentInChildren<ParticleSystem>();
        }
    }

    private void EnableHingeJoint()
    {
        for (int i = 0; i < hingeJoint2D.Length; i++)
        {
            // Integer Random.Range excludes its upper bound, so this is 0 or 1 and each joint is
            // released with even odds.
            int randomNumber = Random.Range(0, 2);
            if (randomNumber == 1)
            {
                hingeJoint2D[i].enabled = false;
                bloodParticle[i].Play();
            }
        }
    }
    public void ApplyForce(Vector3 force, Vector3 position, bool decay = false)
    {
        if (!decay)
        {
            particle.Play();
        }
        else
        {
            // In decay mode the single particle is not played, and joints break only after
            // decayTime seconds.
            Invoke("EnableHingeJoint", decayTime);
        }
        rigidBody2D.AddForceAtPosition(force, position, ForceMode2D.Impulse);
        StartCoroutine(Destruct());
    }

    private IEnumerator Destruct()
    {
        yield return new WaitForSeconds(destructTime);
        float alpha = 1;
        while (alpha > 0)
        {
            // Alpha drops by one unit per second, so after destructTime the sprites fade out over
            // about one second before the object is destroyed.
            alpha -= Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
            for (int i = 0; i < spriteRenderer.Length; i++)
            {
                spriteRenderer[i].color = new Color(spriteRenderer[i].color.r, spriteRenderer[i].color.g, spriteRenderer[i].color.b, alpha);
            }
            yield return null;
        }
        Destroy(gameObject);
    }
}
