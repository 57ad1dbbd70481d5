/*
 * A clickable reward floating over the store floor that grants cleanliness or hearts. Config picks
 * a random spot as fractions of the floor size, starts without a visual and enters the Fly phase.
 * RunInBackground(false) creates the visual at that spot and records its pivot. Update advances
 * the phase timer: Fly fades the visual in and bobs it. Once the day passes a threshold, or the
 * player clicks it through HitTest, it switches to Destory. That phase rises, grows and fades over
 * one second, then removes the award from the store. Save and Load move this state through
 * StoreAwardSaveData.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MotionLibrary;
using UnityEngine;

[System.Serializable]
public class StoreAward {
    [System.Serializable]
    public class StoreAwardSaveData {
        public StoreAwardType type;
        public AwardFlag flag;
        public float flagTime;
        public float size;
        public float alpha;
        /// <summary>
        /// Index 1 is the base height for bobbing and for the exit rise; it is set when the visual
        /// is created and reset to the current height on entering Destory.
        /// </summary>
        public float[] pivot;
        public float[] position;
        /// <summary>
        /// Fractions of the floor's x and z size, each between 0.2 and 0.8.
        /// </summary>
        public float[] buildRange;
    }
    public enum StoreAwardType {
        Clean,
        Heart,
    }

    public enum AwardFlag {
        Fly, Destory,
    }

    [XmlIgnore]
    public PlayerStore store;

    public bool isRunInBackground;

    [XmlIgnore]
    private Vector3 mPosition;

    [XmlIgnore]
    public GameObject cacheGameObject;

    [XmlIgnore]
    public Renderer cacheRenderer;

    [XmlIgnore]
    public Transform cacheTransform;

    public StoreAwardSaveData data = new StoreAwardSaveData();

    public void Config(StoreAwardType type) {
        data.type = type;
        // With these bounds the award never lands in the outer fifth of the floor along either
        // axis.
        data.buildRange = new float[] { Random.Range(0.2f, 0.8f), Random.Range(0.2f, 0.8f) };
        // The award starts with no visual; RunInBackground(false) must follow to create one, and
        // that needs store to be set.
        RunInBackground(true);
        Play();
    }

    public void GotoFlag(AwardFlag flag) {
        // Entering Destory with a visual rebases the pivot on the current height, so the rise
        // starts from wherever the bob left it.
        if (flag == AwardFlag.Destory && cacheTransform) {
            mPosition = cacheTransform.position;
            data.pivot[1] = mPosition.y;
        }
        data.flag = flag;
        // flagTime restarts so each phase's animation runs from zero.
        data.flagTime = 0;
    }

    public void Play() {
        GotoFlag(AwardFlag.Fly);
        data.size = 1.5f;

        if (!isRunInBackground) {
            cacheGameObject.SetActive(true);

            // The visual starts fully transparent and fades in during Fly.
            cacheRenderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
        }
    }

    public void Update() {
        if (store == null) {
            return;
        }
        // Frames with zero delta skip everything, including the day-time check.
        if (Timer.deltaTime == 0) {
            return;
        }
        data.flagTime += Timer.deltaTime;
        // Once dayTimeRate passes 0.5/6, about 0.083, every award not already leaving starts its
        // exit, even if it was never clicked.
        if (data.flag != AwardFlag.Destory && RuntimeGame.inst.dayTimeRate > 0.5f / 6) {
            GotoFlag(AwardFlag.Destory);
        }

        switch (data.flag) {
            case AwardFlag.Fly: {
                    if (!isRunInBackground) {
                        if (data.flagTime < 2.0f) {
                            // Alpha rises linearly over two seconds, reaching 0.5 at one second;
                            // after that the colour stays at its last value.
                            float alpha = Mathf.Lerp(0, 1, data.flagTime / 2.0f);
                            cacheRenderer.material.color = new Color(0.5f, 0.5f, 0.5f, alpha);
                        }
                        Vector3 pos = cacheTransform.position;
                        float length = 0.1f;
                        // Bobs 0.1 above and below the pivot with a period of 2π/3, about 2.1
                        // seconds.
                        pos.y = Mathf.Sin(data.flagTime * 3.0f) * length + data.pivot[1];
                        cacheTransform.position = pos;
                        mPosition = pos;
                    }
                }
                break;
            case AwardFlag.Destory: {
                    float destoryTime = 1.0f;
                    if (!isRunInBackground) {
                        Vector3 pos = cacheTransform.position;
                        float startY = data.pivot[1];
                        float endY = data.pivot[1] + 0.5f;
                        // Over one second, y eases from the pivot to 0.5 above it and size eases
                        // from 1.5 to 2, while alpha falls linearly from 1 to 0.
                        pos.y = Ease.InOutBack(startY, endY, data.flagTime / destoryTime);

                        data.size = Ease.InOutBack(1.5f, 2f, data.flagTime / destoryTime);

                        float alpha = Mathf.Lerp(1, 0, data.flagTime / destoryTime);
                        cacheRenderer.material.color = new Color(0.5f, 0.5f, 0.5f, alpha);
                        cacheTransform.position = pos;
                        mPosition = pos;
                    }
                    // This check also runs in the background, so unseen awards still leave one
                    // second after entering Destory.
                    if (data.flagTime >= destoryTime) {
                        Dispose();
                    }
                }
                break;
        }
        // Scale and facing are refreshed each frame only while a visual exists.
        if (!isRunInBackground) {
            ResizeSize();
            LockCamera(RuntimeGame.inst.mainCamera);
        }
    }

    /// <summary>
    /// Returns true only on the frame a left click hits this award's own object with a ray limited
    /// to the NGUI layer. Awards with no store, no visual or already leaving never count, and
    /// neither do clicks while timeScale is zero.
    /// </summary>
    public bool HitTest() {
        if (store == null) {
            return false;
        }

        if (isRunInBackground) {
            return false;
        }

        if (data.flag == AwardFlag.Destory) {
            return false;
        }

        if (Timer.timeScale != 0 && Input.GetMouseButtonDown(0)) {
            RaycastHit hit;
            Ray ray = RuntimeGame.inst.mainCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, float.MaxValue, 1 << (int)GameLayerMask.NGUI)) {
                if (hit.transform == cacheTransform) {
                    if (data.type == StoreAwardType.Clean) {
                        // A Clean award adds 10 to clean and a Heart award adds 10 to redHeart,
                        // and each switches to its plus texture for the exit.
                        RuntimeGame.inst.player.clean += 10;
                        SoundPlayer.PlaySound(SoundPlayer.SoundType.GetWaterAward);

                        cacheRenderer.material.mainTexture = RuntimeGame.inst.cleanPlusTexture;
                    } else if (data.type == StoreAwardType.Heart) {
                        RuntimeGame.inst.player.redHeart += 10;
                        SoundPlayer.PlaySound(SoundPlayer.SoundType.GetLoveAward);

                        cacheRenderer.material.mainTexture = RuntimeGame.inst.redHeartPlusTexture;
                    }
                    data.pivot[1] = cacheTransform.position.y;
                    GotoFlag(AwardFlag.Destory);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Nulling data makes ResizeSize skip its work from now on; the award also removes itself from
    /// the store's award list when present.
    /// </summary>
    public void Dispose() {
        data = null;
        Object.Destroy(cacheGameObject);
        if (store != null && store.data.storeAwards.Contains(this)) {
            store.data.storeAwards.Remove(this);
        }
    }

    void LockCamera(Camera cam) {
        if (cam) {
            // The fixed Euler offset is applied after the camera's rotation, so the award takes
            // the camera's orientation turned by that offset.
            Quaternion r = Quaternion.Euler(-90, 0, 180);
            cacheTransform.rotation = cam.transform.rotation * r;
        }
    }

    void ResizeSize() {
        if (cacheTransform && data != null) {
            Texture2D tex = cacheRenderer.sharedMaterial.mainTexture as Texture2D;
            // Width follows the texture's aspect ratio, so a 256 by 128 texture at size 1.5 gives
            // scale (3, 0, 1.5).
            float ratio = (float)tex.width / tex.height;
            cacheTransform.localScale = new Vector3(ratio, 0, 1) * data.size;
        }
    }

    void OnDrawGizmos() {
        if (isRunInBackground) {
            return;
        }
        if (!Application.isPlaying) {
            ResizeSize();
            LockCamera(RuntimeGame.inst.mainCamera);
        }
    }
    
    /// <summary>
    /// Switching to background destroys the visual. Switching back creates one only if none exists,
    /// so repeated calls do not duplicate it.
    /// </summary>
    public void RunInBackground(bool isBackground) {
        this.isRunInBackground = isBackground;
        if (isRunInBackground) {
            if (cacheGameObject) {
                Object.Destroy(cacheGameObject);
                cacheGameObject = null;
                cacheTransform = null;
                cacheRenderer = null;

            }
        } else if (!cacheGameObject) {
            cacheGameObject = Object.Instantiate(data.type == StoreAwardType.Clean ? RuntimeGame.inst.cleanPrefab : RuntimeGame.inst.redHeartPrefab) as GameObject;
            cacheTransform = cacheGameObject.transform;
            cacheRenderer = cacheGameObject.renderer;

            Bounds b = store.Obj_Floor.renderer.bounds;
            float x = b.size.x;
            float y = b.size.y;
            float z = b.size.z;

            // Floor bounds with min (0,0,0) and size 10 by 8 on x and z, with buildRange (0.5,
            // 0.25), give (5, 1.2, 2). The pivot is reset to this spot each time a visual is made.
            Vector3 pos = b.min + new Vector3(x * data.buildRange[0], 1.2f, z * data.buildRange[1]);
            cacheGameObject.transform.position = pos;
            data.pivot = new float[] { pos.x, pos.y, pos.z };

            cacheGameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Needs a visual. It writes the current world position and alpha into data and returns that
    /// same object, not a copy.
    /// </summary>
    public StoreAwardSaveData Save() {
        Vector3 pos = cacheTransform.position;
        data.position = new float[] { pos.x, pos.y, pos.z };
        data.alpha = cacheRenderer.material.color.a;
        return data;
    }

    /// <summary>
    /// Also needs an existing visual. The pivot, position and buildRange arrays are shared with the
    /// argument, not copied.
    /// </summary>
    public void Load(StoreAwardSaveData data) {
        this.data = new StoreAwardSaveData() {
            flag = data.flag,
            type = data.type,
            flagTime = data.flagTime,
            size = data.size,
            pivot = data.pivot,
            position = data.position,
            buildRange = data.buildRange,
        };
        mPosition = new Vector3(data.position[0], data.position[1], data.position[2]);
        cacheRenderer.material.color = new Color(0.5f, 0.5f, 0.5f, data.alpha);
        // A saved Destory state gets the plus texture for its type back.
        if (data.flag == AwardFlag.Destory) {
            if (data.type == StoreAwardType.Clean) {
                cacheRenderer.material.mainTexture = RuntimeGame.inst.cleanPlusTexture;
            } else if (data.type == StoreAwardType.Heart) {
                cacheRenderer.material.mainTexture = RuntimeGame.inst.redHeartPlusTexture;
            }
        }
        cacheTransform.position = mPosition;
    }
}
