// Small working replacement for the Mecanim Locomotion script (not its code): sets the animator's
// Speed and Direction floats.
using UnityEngine;

public class Locomotion
{
    readonly Animator animator;

    public Locomotion(Animator animator)
    {
        this.animator = animator;
    }

    public void Do(float speed, float direction)
    {
        animator.SetFloat("Speed", speed);
        animator.SetFloat("Direction", direction);
    }
}
