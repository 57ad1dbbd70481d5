/*
 * Creates a pool for AStarAgentFeature, then spawns and returns an object ten times. Only the
 * first spawn constructs an instance; the next nine reuse that same instance.
 */
using UnityEngine;
using Com.Data.Pool;

namespace Com
{
    public class TestObjectPool : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            ObjectPool.IN.CreatePool(typeof(AStarAgentFeature));
            for (int i = 0; i < 10; i++)
            {
                AStarAgentFeature o = ObjectPool.IN.SpawnObject<AStarAgentFeature>();
                ObjectPool.IN.ReturnObject<AStarAgentFeature>(o);
            }

        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
