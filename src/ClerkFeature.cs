/*
 * Serializable record of one clerk. It holds a background-run flag, an employee slot, nested
 * path-agent and AI snapshots and an animation helper. It also holds descriptive strings,
 * appearance choices, ability numbers, live animation values and owned equipment. The helper and
 * equipment list start non-null, while the two nested snapshots stay null until assigned.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ClerkFeature {

    public bool isRunInBackground;
    public int employeeSlot;
    public Vector2 clipRange;
    public AStarAgentFeature SaveAStarAgent;
    public ClerkAIFeature save_clerkAI;
    public AnimationHelper animation = new AnimationHelper();

    // meta data
    public int payFailCount;
    public string clerkname;
    public string post;
    public string status;

    // appreance
    public bool isMan;
    public int skinType;
    public int eyeType;
    public int mouthType;
    public float outlineSize = 0.03f;

    // ability parameters
    public int level = 0;
    public int brains;
    public int nice;
    public int speed;
    public int power;
    public int maxPower;
    public int money;

    // online intermediary variables
    public bool isOutside;
    public ClerkAnimationType aniamtionType;
    public WrapMode aniamtionWrap;
    public float animationTime;

    // inner data
    public List<ShopEquipment> equipments = new List<ShopEquipment>();
}
