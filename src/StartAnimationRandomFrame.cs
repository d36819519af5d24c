using UnityEngine;

public class StartAnimationRandomFrame : MonoBehaviour
{
    public int _layerIndex = 0;

    // Use this for initialization
    void Start()
    {
        var animator = GetComponent<Animator>();
        var st = animator.GetCurrentAnimatorStateInfo(_layerIndex);
        // Starts the current state at a random normalized time between 0 and 1 so copies of the
        // object do not animate in step.
        animator.Play(st.fullPathHash, -1, Random.Range(0f, 1f));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
