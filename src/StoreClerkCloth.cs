/*
 * Keeps the list of clerk outfits and which of them are unlocked. Init creates ids 1 to 5 with
 * only id 1 active, and ActiveCloth unlocks the first locked one in list order. PrevCloth and
 * NextCloth step cyclically through the active ids starting from a given id. LoadPreviewTexture
 * returns a copy of an outfit's preview image loaded from Resources.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class StoreClerkCloth {

    [System.Serializable]
    public class Cloth {
        public int id = 0;
        public bool isActive;
    }

    public List<Cloth> cloths;

    // 初始化服装数据
    public void Init() {
        cloths = new List<Cloth>();
        cloths.Add(new Cloth() { id = 1, isActive = true });
        cloths.Add(new Cloth() { id = 2 });
        cloths.Add(new Cloth() { id = 3, });
        cloths.Add(new Cloth() { id = 4, });
        cloths.Add(new Cloth() { id = 5, });
    }

    public void ActiveCloth() {
        for (int i = 0; i < cloths.Count; i++) {
            if (!cloths[i].isActive) {
                // Only one outfit is unlocked per call, and nothing changes once all are active.
                cloths[i].isActive = true;
                return;
            }
        }
    }

    public int PrevCloth(int type) {
        // 返回上一套装备类型
        List<int> clothTypes = new List<int>();
        for (int i = 0; i < cloths.Count; i++) {
            if (cloths[i].isActive) {
                clothTypes.Add(cloths[i].id);
            }
        }
        if (clothTypes.Count > 1) {
            // Active ids 1, 2 and 4 with type 1 give index -1, which wraps to 4; an inactive type
            // gives IndexOf -1 and also wraps to the last active id.
            int find = clothTypes.IndexOf(type);
            find -= 1;
            if (find < 0) {
                find = clothTypes.Count - 1;
            }
            return clothTypes[find];
        }
        // With one or no active outfit, the given id comes back unchanged.
        return type;
    }

    public int NextCloth(int type) {
        // 返回下一套装备类型
        List<int> clothTypes = new List<int>();
        for (int i = 0; i < cloths.Count; i++) {
            if (cloths[i].isActive) {
                clothTypes.Add(cloths[i].id);
            }
        }
        if (clothTypes.Count > 1) {
            // Active ids 1, 2 and 4 with type 4 step past the end and wrap to 1; an inactive type
            // gives -1 + 1 = 0, the first active id.
            int find = clothTypes.IndexOf(type);
            find += 1;
            if (find >= clothTypes.Count) {
                find = 0;
            }
            return clothTypes[find];
        }
        return type;
    }

    // 返回当前装备的穿衣截图
    public Texture2D LoadPreviewTexture(int type) {
        string path = string.Empty;
        path = "ClerkCloth/nandianyuan-" + type;

        Object obj = Resources.Load(path);
        // The loaded asset is unloaded after copying, so the returned copy is owned by the caller.
        Texture2D pre = Object.Instantiate(obj) as Texture2D;
        Resources.UnloadAsset(obj);
        return pre;
    }

}
