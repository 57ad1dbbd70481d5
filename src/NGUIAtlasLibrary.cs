/*
 * Keeps one scene-wide list of named sprite entries, each pointing at an NGUI atlas and sprite,
 * plus a generated gray fallback entry. ParseAtlas adds an entry for each sprite name not yet
 * present, and TryLoad finds entries by name and hands back the fallback on a miss. Update, which
 * also runs in edit mode, rebuilds the fallback whenever it or its atlas is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class NGUIAtlasLibrary : MonoBehaviour
{
  private static NGUIAtlasLibrary mIN;

  /// <summary>
  /// Uses a scene instance if one exists, otherwise creates a GameObject holding one, and caches it
  /// in mIN.
  /// </summary>
  public static NGUIAtlasLibrary IN
  {
    get
    {
      if (mIN == null)
      {
        mIN = FindObjectOfType(typeof(NGUIAtlasLibrary)) as NGUIAtlasLibrary;

        if (mIN == null)
        {
          var go = new GameObject("NGUIAtlasLibrary");
          mIN = go.AddComponent<NGUIAtlasLibrary>();
        }
      }
      return mIN;
    }
  }

  public TextureSource defaultTexture;
  public List<TextureSource> library = new List<TextureSource>();

  private void CreateDefaultAtlas()
  {
    // Any earlier DefaultTexture child is destroyed first, so repeated rebuilds leave only one.
    var trans = transform.Find("DefaultTexture");

    if (trans)
    {
      DestroyImmediate(trans.gameObject);
    }
    trans = new GameObject("DefaultTexture").transform;
    trans.transform.parent = transform;

    defaultTexture = new TextureSource();
    defaultTexture.name = "DefaultTexture";
    var atlas = trans.gameObject.AddComponent<UIAtlas>();
    UIAtlas.Sprite sprite;
    atlas.spriteList = new List<UIAtlas.Sprite>();
    sprite = new UIAtlas.Sprite();
    sprite.name = "DefaultSprite";
    sprite.inner = new Rect();
    // The outer rect 0,0,1,1 covers the single pixel of the 1x1 gray texture.
    sprite.outer = new Rect(0, 0, 1, 1);
    atlas.spriteList.Add(sprite);
    atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
    var texture = new Texture2D(1, 1);
    texture.SetPixel(0, 0, Color.gray);
    texture.Apply();

    atlas.spriteMaterial.mainTexture = texture;
    defaultTexture.sprite = atlas.spriteList[0];
    defaultTexture.atlas = atlas;
  }

  void Update()
  {
    if (null == defaultTexture || null == defaultTexture.atlas)
    {
      CreateDefaultAtlas();
    }
  }

  /// <summary>
  /// 清空库
  /// </summary>
  public void Clear()
  {
    for (int i = 0; i < library.Count; i++)
    {
      var source = library[i];
      // Each entry is emptied before removal, so code still holding it sees a null atlas and
      // sprite and an updateFlag of -1.
      source.updateFlag = -1;
      source.atlas = null;
      source.sprite = null;
    }
    library.Clear();
  }

  public bool TryLoad(string name, out TextureSource source)
  {
    for (int i = 0; i < library.Count; i++)
    {
      var s = library[i];

      if (s.name == name)
      {
        source = s;
        return true;
      }
    }
    // On a miss the fallback is returned, which is null until Update has built it.
    source = defaultTexture;
    return false;
  }

  public void ParseAtlas(UIAtlas atlas)
  {
    for (int i = 0; i < atlas.spriteList.Count; i++)
    {
      TextureSource source;
      var sprite = atlas.spriteList[i];
      var name = sprite.name;
      // A name already in the library, from any atlas, is not replaced, so the first atlas parsed
      // wins.
      if (TryLoad(name, out source) == false)
      {
        source = new TextureSource();
        source.atlas = atlas;
        source.name = name;
        source.sprite = sprite;
        library.Add(source);
      }
    }
  }


  [Serializable]
  public class TextureSource
  {
    public string name;
    public int updateFlag;
    public UIAtlas atlas;
    public UIAtlas.Sprite sprite;
  }

  public struct Result
  {
    public UIAtlas atlas;
    public Material material;
    public UIAtlas.Sprite sprite;
  }
}
