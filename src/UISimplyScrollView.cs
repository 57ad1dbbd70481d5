/*
 * Vertical scroll bar for a clipped label. min and max hold the thumb's local y at the two ends of
 * the track, and percent, from 0 to 1, places both the thumb and the label. Start attaches a press
 * message on the thumb that sets mDraging. While dragging, Update moves the thumb to the mouse y,
 * clamped to the track, and derives percent from it. It also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UISimplyScrollView : MonoBehaviour
{
    public UITTFLabel label;
    public UISprite SP_thumb;
    public UISprite SP_bar;

    public UIPanel root;

    [CallFunction("SaveMin", "Save Min")]
    public float min;

    [CallFunction("SaveMax", "Save Max")]
    public float max;

    [Range(0, 1)]
    public float percent;

    [CallFunction("UpdatePrecent", "Update")]
    public bool DEBUG_Update;

    public void SaveMin()
    {
        min = SP_thumb.cachedTransform.localPosition.y;
    }

    public void SaveMax()
    {
        max = SP_thumb.cachedTransform.localPosition.y;
    }

    public Color color
    {
        set
        {
            label.color = value;
            SP_thumb.color = value;
            SP_bar.color = value;
        }
    }

    /// <summary>
    /// Places the thumb at min + (max - min) * percent. For example, with min 100, max -100 and
    /// percent 0.25, the thumb goes to y 50.
    /// </summary>
    public void UpdatePrecent()
    {
        Vector3 position = SP_thumb.cachedTransform.localPosition;
        position.y = min + (max - min) * percent;
        SP_thumb.cachedTransform.localPosition = position;
        // The label moves by the part of its height beyond the clip height. For example, with
        // label height 300 and clip height 200, percent 0 gives y 100 and percent 1 gives y 0.
        label.cachedTransform.localPosition = new Vector3(0, (label.area.y - root.clipRange.w) * (1 - percent), 0);
    }

    void Start()
    {
        UIButtonMessage bmes = SP_thumb.GetComponent<UIButtonMessage>();
        // A handler is added only when the thumb has none; an existing UIButtonMessage keeps its
        // own settings.
        if (bmes == null)
        {
            bmes = SP_thumb.gameObject.AddComponent<UIButtonMessage>();
            bmes.target = gameObject;
            bmes.functionName = "OnThumbClick";
            bmes.trigger = UIButtonMessage.Trigger.OnPress;
        }
    }

    public void Active()
    {
        root.gameObject.SetActive(true);
        label.gameObject.SetActive(true);
        SP_thumb.gameObject.SetActive(true);
        SP_bar.gameObject.SetActive(true);
    }

    public void InActive()
    {
        root.gameObject.SetActive(false);
        label.gameObject.SetActive(false);
        SP_thumb.gameObject.SetActive(false);
        SP_bar.gameObject.SetActive(false);
    }

    public void Update()
    {
        if (root == null)
        {
            // Root is filled from this object if it is missing, in edit mode as well.
            root = GetComponent<UIPanel>();
        }
        if (mDraging)
        {

            if (Input.GetMouseButtonUp(0))
            {
                // The thumb still follows the mouse once more in the frame the button is released.
                mDraging = false;
            }

            Vector3 position = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            position = SP_thumb.cachedTransform.parent.InverseTransformPoint(position);
            position.y = Mathf.Clamp(position.y, min, max);
            Vector3 localPosition = SP_thumb.cachedTransform.localPosition;
            localPosition.y = position.y;
            SP_thumb.cachedTransform.localPosition = localPosition;
            // The fraction of the track covered. For example, min 0, max 200 and thumb y 50 give a
            // percent of 0.25.
            percent = Mathf.Abs((localPosition.y - min) / (max - min));
            label.cachedTransform.localPosition = new Vector3(0, (label.area.y - root.clipRange.w) * (1 - percent), 0);
        }
    }

    /// <summary>
    /// Set by OnThumbClick when the thumb is pressed, and cleared by Update on mouse release.
    /// </summary>
    bool mDraging;
    void OnThumbClick(GameObject go)
    {
        mDraging = true;
    }
}
