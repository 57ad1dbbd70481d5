/*
 * Checks EaseMotion driving a TransformMotion on a bare GameObject, with frames fixed at 0.1 s.
 * The tests cover linear progress, a single completion callback, a start delay, and Stop freezing
 * the target. NewTarget resets UnityHost, so each test starts from an empty scene.
 */
using MotionLibrary;
using UnityEngine;
using Xunit;

public class MotionTests
{
    static Transform NewTarget()
    {
        UnityHost.Reset();
        UnityHost.frameStep = 0.1f;
        return new GameObject("target").transform;
    }

    [Fact]
    public void MoveReachesItsEndAndCompletesOnce()
    {
        Transform t = NewTarget();
        int completed = 0;
        // A one-second linear move. Five frames of 0.1 s is halfway, so x is near 5.
        EaseMotion.Start<TransformMotion>(1f, Ease.linear, 0f, false, true, null, m => completed++, null)
            .localPositionMove(t, Vector3.zero, new Vector3(10, 0, 0));

        UnityHost.RunFrames(5);
        Assert.InRange(t.localPosition.x, 4f, 6f);
        Assert.Equal(0, completed);

        // Fifteen frames in total pass the end: x lands exactly on 10 and the callback has run
        // once.
        UnityHost.RunFrames(10);
        Assert.Equal(10f, t.localPosition.x);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void DelayHoldsTheTargetAndStopFreezesIt()
    {
        Transform t = NewTarget();
        bool completed = false;
        // A 0.5 s delay. For the first four frames the target is held at 0, not at the start value
        // of 1.
        EaseMotion.Start<TransformMotion>(1f, Ease.linear, 0.5f, false, true, null, m => completed = true, null)
            .localPositionMove(t, new Vector3(1, 0, 0), new Vector3(2, 0, 0));

        UnityHost.RunFrames(4);
        Assert.Equal(0f, t.localPosition.x);

        // At 0.8 s the move is 0.3 s in, so x is about 1.3. After Stop, twenty more frames change
        // nothing and the callback never runs.
        UnityHost.RunFrames(4);
        float stoppedAt = t.localPosition.x;
        Assert.InRange(stoppedAt, 1f, 1.5f);
        EaseMotion.Stop(t);
        UnityHost.RunFrames(20);
        Assert.Equal(stoppedAt, t.localPosition.x);
        Assert.False(completed);
    }
}
