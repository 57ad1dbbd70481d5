/*
 * Shows debug text on one label. Log joins its arguments one per line and replaces the label text
 * of the instance from IN, which searches the scene when no instance was registered by the
 * constructor.
 */
using UnityEngine;

public class DEBUGUI : MonoBehaviour
{
    private static DEBUGUI mIn;

    public UITTFLabel label;


    public DEBUGUI()
    {
        mIn = this;
    }

    public static DEBUGUI IN
    {
        get
        {
            if (mIn == null)
            {
                mIn = FindObjectOfType(typeof(DEBUGUI)) as DEBUGUI;
            }
            return mIn;
        }
    }

    public static void Log(params object[] param) {
        string log = string.Empty;
        for (int i = 0; i < param.Length; i++) {
            log += param [i] + "\n";
        }
        IN.label.text = log;
    }

    void OnDrawGizmosSelected ()
    {
        label = GameObject.Find("TTFLabel_DEBUG").GetComponent<UITTFLabel>();
    }

}
