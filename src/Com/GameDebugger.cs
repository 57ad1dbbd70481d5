/*
 * Component whose Update is empty, so attaching it adds no per-frame behavior.
 */
using UnityEngine;

namespace Com
{
    public class GameDebugger : MonoBehaviour
    {
        void Update()
        {

        }
    }
}
