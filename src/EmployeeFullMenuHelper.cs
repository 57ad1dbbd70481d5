using UnityEngine;

/// <summary>
/// The bubble on the hiring screen that says why a candidate cannot be hired (money below zero,
/// or the staff limit reached). Play shows root (the bubble) at the clicked slot with the message
/// for showTime seconds of real time (the game clock is paused while the screen is open); while
/// isPlaying the staff screens ignore hovers and clicks. Unlike the UIMono default, root is shown
/// while playing and hidden otherwise, so root must be a child object, not the helper's own.
/// </summary>
public class EmployeeFullMenuHelper : UIMono
{
    public UITTFLabel TL_Message;
    public float showTime = 2f;

    float mTime;

    public override void Start()
    {
        if (!isPlaying)
        {
            root.SetActive(false);
        }
    }

    /// <summary>
    /// The bubble moves to worldPos on x and y and keeps its own z.
    /// </summary>
    public void Play(Vector3 worldPos, string message)
    {
        root.SetActive(true);
        Vector3 pos = worldPos;
        pos.z = root.transform.position.z;
        root.transform.position = pos;
        TL_Message.text = message;
        mTime = 0f;
        isPlaying = true;
    }

    public override void Stop()
    {
        root.SetActive(false);
        isPlaying = false;
    }

    public override void OnUpdate()
    {
        mTime += Timer.appDeltaTime;
        if (mTime >= showTime)
        {
            Stop();
        }
    }
}
