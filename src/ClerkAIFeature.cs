/*
 * Serializable snapshot of a clerk's AI state, expression type, timers and break flag.
 */
using UnityEngine;

[System.Serializable]
public class ClerkAIFeature {
    public bool isDebug;
    public ClerkAI.AIState state;
    public ClerkAI.PhizType phizType;
    public float time;
    public float phizTime;
    public bool isTakeABreak;
    public float restTime;
}
