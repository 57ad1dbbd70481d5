/*
 * On Start, begins a TransformMotion that moves this object's local Euler angles from their
 * current value to (0,180,0). The callbacks log the motion's time and a completion message. F1, F2
 * and F3 map to pausing, resuming and stopping motions on this Transform.
 */
using UnityEngine;
using MotionLibrary;

public class TestMotion : MonoBehaviour {

    void Start ()
    {
        System.Action<Motion> onComplete = delegate(Motion o)
        {
            Debug.Log("Complete");
        };

        System.Action<Motion> onChange = delegate(Motion o)
        {
            Debug.Log(o.time + string.Empty);
        };

        EaseMotion.Start<TransformMotion>(6, Ease.InOutBack, 0f, false, false, null, onComplete, onChange).localEulerAnglesMove(transform, transform.localEulerAngles, new Vector3(0,180,0));
    }
	
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F1))
        {
            // The flag is passed as its integer, 3, the same value localEulerAnglesMove stores in
            // wapperPropertyFlag.
            EaseMotion.Pause<TransformMotion>(transform, (int)TransformMotion.Flag.localEulerAngles);
        }

        if(Input.GetKeyDown(KeyCode.F2))
        {
            EaseMotion.Resume(transform);
        }

        if(Input.GetKeyDown(KeyCode.F3))
        {
            EaseMotion.Stop(transform);
        }
    }
}
