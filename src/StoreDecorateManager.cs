/*
 * Applies the store's floor, door and wall decoration textures from Resources and remembers the
 * level and names last applied. UpdateOnActive records the current values and applies all
 * textures. Update is meant to be called repeatedly: it compares the store data with the recorded
 * values and reapplies on a change, handling at most one change per call in the order level, floor
 * name, door name. Both methods skip stores running in the background. Each apply loads the
 * texture, destroys the renderer's current main texture and assigns a copy named after the
 * decoration. It then unloads the loaded asset. When the texture cannot be found, it logs an error
 * and leaves the old texture in place.
 */
using UnityEngine;

[System.Serializable]
public class StoreDecorateManager {

    /// <summary>
    /// Starts at -1, so the first Update applies every texture unless the store's level is -1.
    /// </summary>
    [SerializeField]
    private int mStoreLevel = -1;
    [SerializeField]
    private string mDoorDecorateName = string.Empty;

    [SerializeField]
    private string mFloorDecorateName = string.Empty;

    public void UpdateOnActive(PlayerStore store) {
        if (store.data.isRunInBackground) {
            return;
        }
        mStoreLevel = store.data.level;
        mDoorDecorateName = store.data.doorDecorateName;
        mFloorDecorateName = store.data.floorDecorateName;
        UpdateFloorDecorate(store, store.data.floorDecorateName);
        UpdateDoorWallDecorate(store, store.data.doorDecorateName);
    }
    public void Update(PlayerStore store) {
        if (store.data.isRunInBackground) {
            return;
        }
        // The floor texture depends on the level, so a level change reapplies floor, doors and
        // walls together, which also brings both recorded names up to date.
        if (store.data.level != mStoreLevel) {
            mStoreLevel = store.data.level;
            UpdateFloorDecorate(store, store.data.floorDecorateName);
            UpdateDoorWallDecorate(store, store.data.doorDecorateName);
            // Returning after one change spreads the work over calls; any name change seen
            // together with a level change was already applied by that reapply.
            return;
        }

        if (store.data.floorDecorateName != mFloorDecorateName) {
            UpdateFloorDecorate(store, store.data.floorDecorateName);
            return;
        }

        if (store.data.doorDecorateName != mDoorDecorateName) {
            UpdateDoorWallDecorate(store, store.data.doorDecorateName);
            return;
        }
    }

    private void UpdateFloorDecorate(PlayerStore store, string name) {
        GameObject go = store.Obj_Floor;
        if (go) {
            // The tile count follows the level: 1 gives 10, 2 gives 12 and any other level 8, so
            // level 2 with name X loads Decorate/X/floor_12.
            int floorCells = 8;
            if (store.data.level == 1) {
                floorCells = 10;
            } else if (store.data.level == 2) {
                floorCells = 12;
            }
            Texture2D floorTexture = Resources.Load("Decorate/" + name + "/floor_" + floorCells) as Texture2D;
            if (floorTexture) {
                Texture2D tex = go.renderer.material.mainTexture as Texture2D;
                if (tex) {
                    // Destroying the current texture before assigning the new copy keeps copies
                    // from earlier calls from piling up.
                    Object.Destroy(tex);
                }
                tex = Object.Instantiate(floorTexture) as Texture2D;
                tex.name = name;
                go.renderer.material.mainTexture = tex;
                // The texture scale is reset so the chosen tile-count image covers the floor
                // exactly once.
                go.renderer.material.mainTextureScale = new Vector2(1, 1);
                mFloorDecorateName = name;
                // Only the copy stays on the material; the loaded asset is unloaded.
                Resources.UnloadAsset(floorTexture);
            } else {
                Debug.LogError("找不到装饰品" + "Decorate/" + name + "/floor" + floorCells);
            }
        }
    }

    // 初始化墙壁的装饰材料
    private void UpdateDoorWallDecorate(PlayerStore store, string name) {
        for (int i = 0; i < store.Obj_Door.Length; i++) {
            GameObject go = store.Obj_Door[i];
            if (go) {
                // Every door loads the same door texture but gets its own copy.
                Texture2D doorTexture = Resources.Load("Decorate/" + name + "/door") as Texture2D;
                if (doorTexture) {
                    Texture2D tex = go.renderer.material.mainTexture as Texture2D;
                    if (tex) {
                        Object.Destroy(tex);
                    }
                    tex = Object.Instantiate(doorTexture) as Texture2D;
                    tex.name = name;
                    Resources.UnloadAsset(doorTexture);
                    go.renderer.material.mainTexture = tex;
                } else {
                    Debug.LogError("找不到装饰品" + "Decorate/" + name + "/door");
                }
                Resources.UnloadAsset(doorTexture);
            }
        }      
        // wall
        Texture2D wallTexture = Resources.Load("Decorate/" + name + "/wall") as Texture2D;
        if (wallTexture) {
            Texture2D tex = store.Obj_Wall.renderer.material.mainTexture as Texture2D;
            if (tex) {
                Object.Destroy(tex);
            }
            for (int i = 0; i < store.Obj_LevelWall.Length; i++) {
                tex = store.Obj_LevelWall[0].renderer.material.mainTexture as Texture2D;
                if (tex) {
                    Object.Destroy(tex);
                }
            }

            tex = Object.Instantiate(wallTexture) as Texture2D;
            tex.name = name;
            store.Obj_Wall.renderer.material.mainTexture = tex;
            // The main wall and every level wall share one texture copy.
            for (int i = 0; i < store.Obj_LevelWall.Length; i++) {
                store.Obj_LevelWall[i].renderer.material.mainTexture = tex;
            }
            Resources.UnloadAsset(wallTexture);
        } else {
            Debug.LogError("找不到装饰品" + "Decorate/" + name + "/wall");
        }

        // The door name is recorded even when textures were missing, so Update does not look for
        // that name again.
        mDoorDecorateName = name;
    }
}
