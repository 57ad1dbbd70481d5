/*
 * Test scene script that builds the queue map at start and runs a full queue calculation on each
 * left mouse click.
 */
using UnityEngine;

public class TestCharacterQueue : MonoBehaviour
{
    public AStarManager aStarManager;
    public PayQueueManager queueManager;

    /// <summary>
    /// The attribute pairs each toggle with the named method.
    /// </summary>
    [CallFunction("InitMap", "初始化")]
    public bool ATT_InitMap = false;

    [CallFunction("SetQueue", "重置队列")]
    public bool ATT_SetQueue = false;

    [CallFunction("FindNext", "寻找下一个点")]
    public bool ATT_FindNext;

    void Start()
    {
        InitMap();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            FindNext();
        }
    }

    private void InitMap()
    {
        queueManager.InitMap(aStarManager);

        SetQueue();
    }

    /// <summary>
    /// Has no body, so the map starts with no queues added here.
    /// </summary>
    private void SetQueue()
    {

    }

    private void FindNext()
    {
        queueManager.CalculateQueue();
    }

    public void OnDrawGizmos()
    {
    }
}
