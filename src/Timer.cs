/*
 * Per-frame clock singleton that keeps two times. App time comes from realtimeSinceStartup and
 * ignores scaling, while game time advances by Unity's deltaTime times its own timeScale. Static
 * properties read the instance. ControlAnimationSpeed copies the scale into an AnimationState only
 * once, so a later scale change needs another call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Timer : Singleton<Timer>
{
    [SerializeField]
    float mAppTime;
    [SerializeField]
    float mAppDeltaTime;
    [SerializeField]
    float mTime;
    [SerializeField]
    float mDeltaTime;
    [SerializeField]
    float mTimeScale;
    class BackupData
    {
        public AnimationState state;
        public float speed;
    }
    List<BackupData> backupData;
    public static float appTime
    {
        get { return Singleton<Timer>.IN.mAppTime; }
    }
    public static float appDeltaTime
    {
        get { return Singleton<Timer>.IN.mAppDeltaTime; }
    }
    public static float deltaTime
    {
        get { return Singleton<Timer>.IN.mDeltaTime; }
    }
    public static float time
    {
        get { return Singleton<Timer>.IN.mTime; }
    }
    public static float timeScale
    {
        get { return Singleton<Timer>.IN.mTimeScale; }
        // Stores the absolute value, so -2 becomes 2 and game time never runs backward.
        set { Singleton<Timer>.IN.mTimeScale = Mathf.Abs(value); }
    }
    public void Awake()
    {
        backupData = new List<BackupData>();
        mTimeScale = 1;
        // Runs one tick so the fields hold values before the first frame. On this call
        // mAppDeltaTime equals all real time since startup, because mAppTime starts at 0.
        Update();
    }
    public void Update()
    {
        mAppDeltaTime = Time.realtimeSinceStartup - mAppTime;
        mAppTime = Time.realtimeSinceStartup;
        // Example: a deltaTime of 0.02 at scale 0.5 adds 0.01; at scale 0 game time stands still.
        mTime += Time.deltaTime * mTimeScale;
        mDeltaTime = Time.deltaTime * mTimeScale;
    }

    public static void ControlAnimationSpeed(AnimationState state)
    {
        state.speed = Singleton<Timer>.IN.mTimeScale;
    }

    public static void ControlAnimationSpeed(AnimationState state, float defaultSpeed)
    {
        // A defaultSpeed of 1.5 at scale 0.5 gives speed 0.75.
        state.speed = defaultSpeed * Singleton<Timer>.IN.mTimeScale;
    }
}
