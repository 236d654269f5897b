/*
 * Plays the Animator state named by `parameter` each time the object is enabled, and hands the
 * object back to SmartPool in `DisableSelf`.
 */
using UnityEngine;

public class Animate : MonoBehaviour
{
    Animator animator;
    public int index;
    public string parameter;
    
    void Awake()
    {
        // Awake runs before OnEnable, so `animator` is assigned before Play uses it.
        animator = GetComponent<Animator>();
    }
    void OnEnable()
    {
        animator.Play(parameter);
    }

    void DisableSelf()
    {
        SmartPool.Despawn(gameObject); 
    }
}
