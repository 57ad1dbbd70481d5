/*
 * Base for UI behaviours whose OnUpdate runs each frame only while isPlaying is set. Play
 * deactivates root and starts; Stop reactivates root and stops. Subclasses override Start,
 * OnUpdate and OnDrawGizmos.
 */
using UnityEngine;
using MotionLibrary;
using static MotionLibrary.Ease;

public class UIMono : MonoBehaviour
{
    public GameObject root;

    public bool isPlaying;

    public virtual void Start()
    {

    }

    public virtual void Play()
    {
        root.SetActive(false);
        isPlaying = true;
    }
    public virtual void Stop()
    {
        root.SetActive(true);
        isPlaying = false;
    }
    void Update()
    {
        if (isPlaying)
        {
            OnUpdate();
        }
    }
    public virtual void OnUpdate()
    {

    }
    public virtual void OnDrawGizmos()
    {

    }
}
