using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The text drawn with a dynamic font (TextField, TestFont, the UITTFLabel glyphs FontUpdater asks
// for) and the helpers of the characters: AnimationHelper, CombineUtility, CachePool.
public class TextFontToolTests
{
    [Fact]
    public void TextIsLaidOutAndItsGlyphsRequestedAtTheSizeItIsDrawnAt()
    {
        Play.Setup();
        Font font = new Font("TestFont");

        // A text ending in a tag is anchored as the same text without it.
        TextField field = new GameObject("TextField").AddComponent<TextField>();
        field.font = font;
        field.anchor = TextAnchor.LowerLeft;
        field.input = "<color=#ff0000>便利店";
        UnityHost.RunFrame();
        Bounds open = field.GetComponent<MeshFilter>().sharedMesh.bounds;
        field.input = "<color=#ff0000>便利店</color>";
        UnityHost.RunFrame();
        Assert.Equal(open.max.y, field.GetComponent<MeshFilter>().sharedMesh.bounds.max.y, 3);

        // TestFont at size 20 places a glyph as its default size 30 does, scaled: 24 above the
        // baseline at 30 is 16 at 20.
        GameObject fontObject = new GameObject("TestFont");
        MeshFilter meshFilter = fontObject.AddComponent<MeshFilter>();
        fontObject.AddComponent<MeshRenderer>();
        TestFont testFont = fontObject.AddComponent<TestFont>();
        testFont.font = font;
        testFont.data = "店";
        UnityHost.RunFrame();
        Assert.Equal(16f, meshFilter.sharedMesh.bounds.max.y, 3);

        // Labels of one font at two sizes have their glyphs made at those sizes.
        UITTFLabel small = new GameObject("small").AddComponent<UITTFLabel>();
        small.font = font;
        small.fontSize = 24;
        small.text = "甲";
        UITTFLabel large = new GameObject("large").AddComponent<UITTFLabel>();
        large.font = font;
        large.fontSize = 40;
        large.text = "乙";
        UnityHost.RunFrame();
        List<CharacterInfo> glyphs = new List<CharacterInfo>(font.characterInfo);
        Assert.Contains(glyphs, g => g.index == '甲' && g.size == 24);
        Assert.Contains(glyphs, g => g.index == '乙' && g.size == 40);
    }

    [Fact]
    public void AnimationTextureAndPoolHelpersFinishScaleAndReturn()
    {
        Play.Setup();

        // A one-shot clip is complete once it has stopped playing.
        GameObject body = new GameObject("Client");
        Animation animation = body.AddComponent<Animation>();
        AnimationClip clip = new AnimationClip();
        clip.name = AnimationHelper.PAY;
        clip.length = 0.5f;
        animation.AddClip(clip, AnimationHelper.PAY);
        AnimationHelper helper = new AnimationHelper();
        helper.Initialize(body.transform, animation);
        helper.PlayAnimation(AnimationHelper.PAY, WrapMode.Once);
        Assert.False(helper.IsComplete());
        Play.Seconds(1f);
        Assert.True(helper.IsComplete());

        // A 2x2 texture combined at 4x4 fills each quarter from its pixel.
        Texture2D source = new Texture2D(2, 2);
        source.SetPixel(1, 1, Color.red);
        Color[] combined = CombineUtility.CombineTexture(4, 4, source).GetPixels();
        Assert.Equal(Color.red, combined[3 * 4 + 3]);
        Assert.Equal(new Color(0f, 0f, 0f, 0f), combined[0]);

        // An object returned to the pool gets the entry's return callback, as a spawned one gets
        // its spawn callback.
        CachePool pool = new GameObject("CachePool").AddComponent<CachePool>();
        CachePool.CacheObject entry = new CachePool.CacheObject();
        entry.name = "item";
        entry.cacheObject = new GameObject("item");
        List<Object> returned = new List<Object>();
        entry.OnReturn = o => returned.Add(o);
        CachePool.CachePackage package = new CachePool.CachePackage();
        package.name = "pkg";
        package.cacheDatas.Add(entry);
        pool.packages.Add(package);
        GameObject item = CachePool.Spawn<GameObject>("pkg/item");
        CachePool.Return("pkg/item", item);
        Assert.Equal(new List<Object> { item }, returned);
    }
}
