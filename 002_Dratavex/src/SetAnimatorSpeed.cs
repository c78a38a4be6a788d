using UnityEngine;

public class SetAnimatorSpeed : MonoBehaviour {
    public Animator animator;
    public float speed = 1;
    // Start is called before the first frame update
    void Start() {
        // Falls back to an Animator on the same object. If there is none, the component removes
        // itself so Update never reads a null animator.
        if (animator == null) {
            animator = GetComponent<Animator>();
            if (animator == null) {
                Debug.LogError("SetAnimatorSpeed component on '" + this.name + "' has no Animator component!");
                Destroy(this);
                return;
            }
        }

    }

    // Update is called once per frame
    void Update() {
        // Applied every frame, so changing speed takes effect immediately.
        animator.speed = speed;
    }
}
