/*
 * Advances the cinematic to its next text each time this animator state exits.
 */
using UnityEngine;

public class FonduScript : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UICinematique.instance.PassageProchainTexte();
    }
}
