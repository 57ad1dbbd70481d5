/*
 * Serializable record of a checkout queue's path, its client indices, and clerk and widget indices
 * that default to -1.
 */
using UnityEngine;
using System.Collections.Generic;
using SettlersEngine;

[System.Serializable]
public class CheckOutQueueSaveData {
    public List<Point> path;
    public List<int> clientIndex;
    public int clerkIndex = -1;
    public int widgetIndex = -1;
}
