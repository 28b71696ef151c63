/*
 * Swaps the main texture on the assigned material while an animator state is active. The dash
 * texture is set on entry and again on every update of that state, and the normal texture is set
 * back on exit.
 */
using UnityEngine;

public class DashAnimation : StateMachineBehaviour
{
    public Material material;

    public Texture normal;

    public Texture dash;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        material.SetTexture("_MainTex", dash);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        material.SetTexture("_MainTex", dash);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        material.SetTexture("_MainTex", normal);
    }
}
