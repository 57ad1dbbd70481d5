/*
 * Gives a label a font and fixed text on Start, as a simple UITTFLabel test.
 */
using UnityEngine;

public class TestUITTFLabel : MonoBehaviour
{
  public Font font;

  public UITTFLabel ttfLabel;

  private void Start()
  {
    ttfLabel.font = font;
    ttfLabel.text = "TestUITTFLabel";
  }

  void Update()
  {

  }
}
