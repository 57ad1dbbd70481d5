/*
 * Tracks, for each Font, the labels that use it and an origin offset read from the glyph 'A', and
 * refreshes those labels after any label reports a change. RegisterLabel and GetFontOrigin add a
 * label, registering its font the first time it is seen, and DisposeLabel removes it. LabelChange
 * clears the updated flag, and the next Update call marks every tracked label changed and requests
 * its text in the font texture. All state is static and shared by every label.
 */
using System.Collections.Generic;
using UnityEngine;

public static class FontUpdater
{
  /// <summary>
  /// False means a label changed since the last pass; it starts false, so the first Update call
  /// does a pass.
  /// </summary>
  private static bool mIsUpdated;
  private static List<FontData> mFontDatas = new List<FontData>();
  private static int mUpdateFrame = int.MinValue;

  public static void Reset()
  {
    // Reset leaves the flag true, so no pass runs until the next LabelChange call.
    mIsUpdated = true;
    mFontDatas.Clear();
    mUpdateFrame = -1;
  }

  private static bool Contains(Font font)
  {
    for (int i = 0; i < mFontDatas.Count; i++)
    {
      var d = mFontDatas[i];
      if (d.font == font)
      {
        return true;
      }
    }
    return false;
  }

  private static FontData Find(Font font)
  {
    for (int i = 0; i < mFontDatas.Count; i++)
    {
      var d = mFontDatas[i];
      if (d.font == font)
      {
        return d;
      }
    }

    return null;
  }

  public static void LabelChange(UITTFLabel label)
  {
    mIsUpdated = false;
  }

  public static void RegisterFont(Font font)
  {
    if (Contains(font) == false)
    {
      var data = new FontData();
      data.font = font;
      data.origin = GetOrigin(font);
      mFontDatas.Add(data);
    }
  }

  public static void RegisterLabel(UITTFLabel label)
  {
    //注册
    var font = label.font;

    // Labels without a font are ignored.
    if (font)
    {
      var data = Find(font);

      // If the font is unknown it is registered first, and the new entry is fetched again so the
      // label can be added.
      if (data == null)
      {
        RegisterFont(font);
        data = Find(font);
      }

      if (data != null && data.labels.Contains(label) == false)
      {
        data.labels.Add(label);
      }
    }
  }

  public static void DisposeLabel(UITTFLabel label)
  {
    //注销
    var font = label.font;

    if (font)
    {
      var data = Find(font);

      if (data != null)
      {
        if (data.labels.Contains(label))
        {
          data.labels.Remove(label);
        }
      }
    }
  }



  public static Vector2 GetFontOrigin(UITTFLabel label)
  {
    var font = label.font;

    if (font)
    {
      var data = Find(font);

      if (data == null)
      {
        RegisterFont(font);
        data = Find(font);
      }

      if (data != null)
      {
        // A label's first call also registers it.
        if (data.labels.Contains(label) == false)
        {
          data.labels.Add(label);
        }
        return data.origin;
      }

    }
    return Vector2.zero;
  }

  /// <summary>
  /// The origin is the vertex offset of 'A' at size 1, requested into the font texture first; it is
  /// zero if the glyph info cannot be read.
  /// </summary>
  private static Vector2 GetOrigin(Font font)
  {
    font.RequestCharactersInTexture("A", 1);
    CharacterInfo cInfo;
    if (font.GetCharacterInfo('A', out cInfo, 1))
    {
      return new Vector2(cInfo.vert.x, cInfo.vert.y);
    }
    return Vector2.zero;
  }

  public static void Update(int frame)
  {
    // Several LabelChange calls between two Update calls lead to a single pass.
    if (mIsUpdated == false)
    {
      for (int i = 0; i < mFontDatas.Count; i++)
      {
        //更新
        var data = mFontDatas[i];
        var size = 30;
        for (int j = 0; j < data.labels.Count; j++)
        {
          var label = data.labels[j];
          size = label.fontSize;
          label.MarkAsChanged();
          // Each label's text is requested at the label's own size, the size its glyphs are made at.
          data.font.RequestCharactersInTexture(label.text, size);
        }
      }

      mIsUpdated = true;
    }
  }

  private class FontData
  {
    public Font font;
    public Vector2 origin;
    public List<UITTFLabel> labels = new List<UITTFLabel>();
  }
}
