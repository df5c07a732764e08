/*
 * Yield instruction that pauses a coroutine while an Animator layer stays in the state it was in
 * when the instruction was created. It resumes once that state changes or its normalized time
 * reaches 1.
 */
using UnityEngine;

public class WaitForAnimation : CustomYieldInstruction
{
    private Animator m_animator;
    private int m_lastStateHash;

    private int m_layerNo;

    public WaitForAnimation(Animator animator, int layerNo = 0)
    {
        Init(animator, layerNo, animator.GetCurrentAnimatorStateInfo(layerNo).fullPathHash);
    }

    private void Init(Animator animator, int layerNo, int hash)
    {
        m_layerNo = layerNo;
        m_animator = animator;
        m_lastStateHash = hash;
    }

    public override bool keepWaiting
    {
        get
        {
            AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(m_layerNo);
            // Unity polls this each frame. A looping state also ends the wait once its first cycle
            // completes, because normalizedTime keeps rising past 1.
            return (info.fullPathHash == m_lastStateHash && info.normalizedTime < 1f);
        }
    }
}
