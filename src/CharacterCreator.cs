/*
 * Builds shop characters from model entries keyed by status and sex. Each creation method clones
 * the entry's body prefab and optional looks prefab, hands their skinned mesh renderers to
 * CombineUtility.CombineSkinMesh and destroys the sources. It then rebuilds the head and body
 * materials from skin, eye and mouth texture indices and attaches a fresh Animation whose clips
 * are registered under fixed state names. NewCharacter and NewClerk wrap the result in a ClientAI
 * or Clerk with a shadow, a path agent and an expression sprite, while CreateClientModel,
 * CreateClerkModel and CreateInfoClerk return only the GameObject. An index of -1 means a random
 * pick, and clips come either from the entry's replaceClips by position or from the shared
 * animations list by name.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using Com.Data.Xml;

[ExecuteInEditMode]
public class CharacterCreator : MonoBehaviour
{
    /// <summary>
    /// Cached instance behind IN; it stays null until IN is first read, and is looked up again if
    /// the cached object was destroyed, since Unity's null check treats destroyed objects as null.
    /// </summary>
    static CharacterCreator mIn;

    /// <summary>
    /// Lazy accessor: on first use it searches the loaded scenes for an active CharacterCreator,
    /// and only if none exists creates a GameObject named _CHARACTER_CREATOR carrying a new one. A
    /// component created this way has an empty allModel list and unset texture arrays, so lookups
    /// through it find no ModelData.
    /// </summary>
    public static CharacterCreator IN
    {
        get
        {
            if (mIn == null)
            {
                mIn = FindObjectOfType(typeof(CharacterCreator)) as CharacterCreator;
                if (mIn == null)
                {
                    mIn = new GameObject("_CHARACTER_CREATOR").AddComponent<CharacterCreator>();
                }
            }
            return mIn;
        }
    }

    /// <summary>
    /// One configured character: body is cloned as the root, looks is an optional second prefab
    /// whose skinned meshes are merged into it, and the pair (status, isMan) is the lookup key.
    /// When replaceClips is non-empty, NewCharacter, NewClerk and the two model builders read
    /// indices 0 to 4, so it then needs at least five clips. replaceTexture is searched for a
    /// texture whose name contains 身体, which is used as the outfit.
    /// </summary>
    [Serializable]
    public class ModelData
    {
        /// <summary>
        /// Overwritten by OnDrawGizmosSelected with a label built from status and sex; every
        /// builder copies it onto the created GameObject's name.
        /// </summary>
        public string name;
        public string status;
        public UnityEngine.Object body;
        public UnityEngine.Object looks;
        public AnimationClip[] replaceClips;
        public bool isMan = true;
        public List<Texture2D> replaceTexture = new List<Texture2D>();
    }

    /// <summary>
    /// Named clip entry searched by SetAnimation; name is the lookup key such as 顾客_待机, not the
    /// state name the clip is registered under.
    /// </summary>
    [Serializable]
    public class AnimationData
    {
        public string name;
        public AnimationClip clip;
    }

    /// <summary>
    /// Searched linearly by every lookup; when two entries share status and isMan, List.Find
    /// returns the first, so later duplicates are never used.
    /// </summary>
    public List<ModelData> allModel = new List<ModelData>();

    /// <summary>
    /// Returns the first entry matching both status and sex, or null when none matches.
    /// </summary>
    public ModelData Find(string status, bool isMan)
    {
        return allModel.Find(o => o.status == status && o.isMan == isMan);
    }

    /// <summary>
    /// Same predicate as Find; true exactly when Find would return a non-null entry.
    /// </summary>
    public bool ContainsCharacterSetting(string status, bool isMan)
    {
        ModelData m = allModel.Find(o => o.status == status && o.isMan == isMan);
        if (m != null)
            return true;
        return false;
    }

    /// <summary>
    /// Texture pools indexed by the skin, eye and mouth values. One skin index selects both
    /// TEX_Head and TEX_Body, and a random skin is drawn from TEX_Body's length, so TEX_Head needs
    /// at least as many entries as TEX_Body. Which eye pool is used depends on ModelData.isMan.
    /// </summary>
    public Texture2D[] TEX_Head;
    public Texture2D[] TEX_Body;
    public Texture2D[] TEX_Eye_Women;
    public Texture2D[] TEX_Eye_Man;
    public Texture2D[] TEX_Mouth;
    public GameObject PREFAB_Shadow;
    /// <summary>
    /// Template expression sprite; each character gets a clone placed under this sprite's parent
    /// with its local position and scale.
    /// </summary>
    public UISprite SP_Phiz;
    /// <summary>
    /// Shader slots by index: customer paths use 0 for plain and base body materials, 1 for a body
    /// with an outfit texture and 2 for the head; clerk paths use 3, 4 and 5 in the same roles, so
    /// building a clerk needs all six slots filled.
    /// </summary>
    public Shader[] Shaders;
    /// <summary>
    /// Shared clip library that SetAnimation searches by name whenever a ModelData has no
    /// replaceClips.
    /// </summary>
    public List<AnimationData> animations;

    /// <summary>
    /// Passes -1 for skin, eye and mouth, so all three are picked at random.
    /// </summary>
    public ClientAI NewCharacter(PlayerStore store, string status, bool isMan)
    {
        return NewCharacter(store, status, isMan, -1, -1, -1);
    }
    /// <summary>
    /// Last GameObject built by NewCharacter; outside play mode NewCharacter and NewClerk destroy
    /// it before building, so repeated editor calls to NewCharacter leave a single preview.
    /// </summary>
    public GameObject temp;


    /// <summary>
    /// 生成模型
    /// </summary>
    /// <param name="store"></param>
    /// <param name="status"></param>
    /// <param name="isMan"></param>
    /// <param name="skin"> -1 随机 0-n 指定 </param>
    /// <param name="eye"></param>
    /// <param name="mouth"></param>
    /// <returns></returns>
    public ClientAI NewCharacter(PlayerStore store, string status, bool isMan, int skin, int eye, int mouth)
    {
        // Outside play mode the previous preview in temp is removed with DestroyImmediate, because
        // deferred Destroy cannot be used in edit mode.
        if (!Application.isPlaying)
        {
            if (temp)
            {
                DestroyImmediate(temp);
            }
        }
        ModelData md = allModel.Find(o => o.status == status && o.isMan == isMan);
        if (md == null)
        {
            Debug.LogError("没有角色设定:" + status + " " + (isMan ? "男" : "女"));
        }
        GameObject go = Instantiate(md.body) as GameObject;
        go.name = md.name;
        GameObject looks = null;
        if (md.looks)
            looks = Instantiate(md.looks) as GameObject;

        // Collects the active skinned mesh renderers of both the body clone and the looks clone
        // and passes them to CombineSkinMesh with the body's Bip02 child as the bone root
        // (FindChild gives null if go has no direct child of that name). The sources are destroyed
        // only after the combine, which reads them, and from then on only go's own renderer is
        // used.
        List<SkinnedMeshRenderer> cmList = new List<SkinnedMeshRenderer>();
        cmList.AddRange(go.GetComponentsInChildren<SkinnedMeshRenderer>());
        if (looks != null)
        {
            cmList.AddRange(looks.GetComponentsInChildren<SkinnedMeshRenderer>());
        }
        CombineUtility.CombineSkinMesh(go, go.transform.FindChild("Bip02"), cmList.ToArray());
        foreach (SkinnedMeshRenderer item in cmList)
        {
            // Destroys the whole GameObject of each source renderer, not just the component, so
            // any other components or children on those objects go with it.
            DestroyImmediate(item.gameObject);
        }
        if (looks != null)
        {
            DestroyImmediate(looks);
        }

        #region 替换材质

        // Working copies of the requested indices; each -1 is replaced by a random pick below, and
        // the resolved values, not the inputs, are stored on ai.data so the same look can be
        // requested again.
        int skinType = skin;
        int eyeType = eye;
        int mouthType = mouth;

        if (skinType == -1)
        {
            // The int overload of Random.Range gives a value in [0, TEX_Body.Length); with 5 body
            // textures the skin becomes 0 to 4, and that same value later indexes TEX_Head.
            skinType = UnityEngine.Random.Range(0, TEX_Body.Length);
        }

        // sharedMaterials returns a new array, so the slot replacements below take effect only
        // when the array is assigned back after the loop.
        Material[] mats = go.renderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            Material mt = mats[i];
            // Every slot first gets Shaders[0] and white. This edits the shared material object
            // itself, so other renderers using that material see the change.
            mt.shader = Shaders[0];
            mt.color = Color.white;

            // The head slot, recognised by the exact material name tou1, is replaced by a new
            // material on Shaders[2] that receives eye, mouth and head textures through _EyeTex,
            // _MouthTex and _MainTex.
            if (mt.name == "tou1")//头
            {
                Material mNew = new Material(Shaders[2]);
                mNew.color = Color.white;
                mNew.name = "头部";
                mats[i] = mNew;

                Texture2D eyeTex = null;
                // The eye pool is chosen by sex: for a woman with eye -1 and 3 textures in
                // TEX_Eye_Women, eyeType becomes 0, 1 or 2. An explicit eye index is used as
                // given, so it must lie within that sex's pool.
                if (md.isMan)
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Man.Length);
                    }
                    eyeTex = TEX_Eye_Man[eyeType];
                }
                else
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Women.Length);
                    }
                    eyeTex = TEX_Eye_Women[eyeType];
                }
                mNew.SetTexture("_EyeTex", eyeTex);


                Texture2D mouthTex = null;
                // The mouth pool is shared by both sexes. If the model has no tou1 material, eye
                // and mouth stay as passed, possibly -1, and are stored that way.
                if (mouthType == -1)
                {
                    mouthType = UnityEngine.Random.Range(0, TEX_Mouth.Length);
                }
                mouthTex = TEX_Mouth[mouthType];
                mNew.SetTexture("_MouthTex", mouthTex);

                Texture2D headTex = null;
                // The head takes the skin index, so head and body textures come from the same skin
                // slot.
                headTex = TEX_Head[skinType];
                mNew.SetTexture("_MainTex", headTex);
            }

            // The body slot shenti01 gets a fresh material. With an outfit texture found in
            // replaceTexture it switches to Shaders[1], shows the outfit as its main texture and
            // passes the skin through _SkinTex; otherwise the skin texture itself is set as
            // _MainTex.
            if (mt.name == "shenti01")//身体
            {
                Material mNew = new Material(Shaders[0]);
                mNew.color = Color.white;
                mNew.name = "身体";
                mNew.mainTexture = mt.mainTexture;

                Texture2D outfitTex = md.replaceTexture.Find(o => o.name.Contains("身体"));
                if (outfitTex)
                {
                    mNew.shader = Shaders[1];
                    mNew.color = Color.white;
                    mNew.mainTexture = outfitTex;

                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_SkinTex", bodyTex);
                }
                else
                {
                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_MainTex", bodyTex);
                }
                mats[i] = mNew;
            }
        }
        go.renderer.sharedMaterials = mats;
        #endregion 替换材质


        // Hidden while the animation component is rebuilt; NewCharacter shows it again near the
        // end together with the shadow.
        go.renderer.enabled = false;

        // Any Animation carried by the prefab is removed at once, so the component added next
        // starts with no clips.
        if (go.animation)
        {
            DestroyImmediate(go.animation);
        }
        Animation ani = go.gameObject.AddComponent<Animation>();
        // Without replaceClips the five customer states come from the shared library via
        // SetAnimation; with them, positions 0 to 4 map to 待机, 走路, 拿货, 给钱 and 扫视, so the order of
        // replaceClips matters.
        if (md.replaceClips == null || md.replaceClips.Length == 0)
        {
            SetAnimation(ani, "顾客_待机", "待机");
            SetAnimation(ani, "顾客_走路", "走路");
            SetAnimation(ani, "顾客_拿货", "拿货");
            SetAnimation(ani, "顾客_给钱", "给钱");
            SetAnimation(ani, "顾客_扫视", "扫视");
        }
        else
        {
            ani.AddClip(md.replaceClips[0], "待机");
            ani.AddClip(md.replaceClips[1], "走路");
            ani.AddClip(md.replaceClips[2], "拿货");
            ani.AddClip(md.replaceClips[3], "给钱");
            ani.AddClip(md.replaceClips[4], "扫视");
        }



        // ani["待机"] is null when no clip was registered under 待机, so either replaceClips or a
        // library entry named 顾客_待机 must exist. With playAutomatically off, nothing plays until
        // the caller starts a state.
        ani.clip = ani["待机"].clip;
        ani.playAutomatically = false;
        ani.wrapMode = WrapMode.Loop;

        //角色
        ClientAI ai = new ClientAI();
        // ClientAI is created with new rather than added to go; it holds references to the built
        // GameObject, its transform, its new Animation and its merged renderer.
        ai.cacheGameObject = go;
        ai.cacheTransform = go.transform;
        ai.cacheAnimation = go.animation;
        ai.cacheRenderer = go.renderer;
        ai.data.meshSkinType = skinType;
        ai.data.meshEyeType = eyeType;
        ai.data.meshMouthType = mouthType;
        ai.data.outlineSize = ClientAI.OUTLINE_SIZE;
        ai.SetOutlineSize(ClientAI.OUTLINE_SIZE);
        // The shadow clone starts with its renderer off and is parented at the character's local
        // origin so it moves with the character; it is switched on together with the body below.
        GameObject sd = Instantiate(PREFAB_Shadow) as GameObject;
        sd.renderer.enabled = false;
        ai.cacheShadow = sd;
        sd.transform.parent = ai.cacheTransform;
        sd.transform.localPosition = Vector3.zero;
        // Only NewCharacter records its result in temp.
        this.temp = go;

        // The path agent takes its store from RuntimeGame.inst.player.store, so a player with a
        // store must exist when this runs.
        SpatialAStarAgent agent = new SpatialAStarAgent();
        agent.store = RuntimeGame.inst.player.store;
        ai.agent = agent;

        ai.data.status = status;
        ai.data.isMan = md.isMan;

        #region 表情控制
        // The expression sprite is cloned from SP_Phiz into the same UI parent with the template's
        // local position and scale, renamed after the character and left disabled.
        GameObject _Phiz = Instantiate(SP_Phiz.gameObject) as GameObject;
        UISprite Phiz = _Phiz.GetComponent<UISprite>();
        Phiz.name = go.name + " 表情";
        Phiz.transform.parent = SP_Phiz.cachedTransform.parent;
        Phiz.transform.localPosition = SP_Phiz.cachedTransform.localPosition;
        Phiz.transform.localScale = SP_Phiz.cachedTransform.localScale;
        ai.cachePhizSprite = Phiz;
        ai.cachePhizSprite.enabled = false;
        #endregion 表情控制

        ai.cacheShadowRenderer = sd.renderer;
        ai.cacheRenderer.enabled = true;
        ai.cacheShadowRenderer.enabled = true;

        // Parked far below the scene at y = -10000, so the now-visible character stays out of view
        // until the caller moves it.
        go.transform.position = new Vector3(0, -10000, 0);
        return ai;
    }

    /// <summary>
    /// Passes -1 for all three indices, so the clerk's look is random.
    /// </summary>
    public Clerk NewClerk(PlayerStore store, string status, bool isMan)
    {
        return NewClerk(store, status, isMan, -1, -1, -1);
    }

    /// <summary>
    /// Clerk counterpart of NewCharacter: same lookup, mesh merge and texture choice, but with
    /// shader slots 3 to 5, clerk clip names, a name drawn from a data table, a clip range, a
    /// deactivated shadow and a set agent speed. The result is not stored in temp, and the model is
    /// placed at y = -1000 right after cloning.
    /// </summary>
    public Clerk NewClerk(PlayerStore store, string status, bool isMan, int skin, int eye, int mouth)
    {
        if (!Application.isPlaying)
        {
            if (temp)
            {
                DestroyImmediate(temp);
            }
        }
        ModelData md = allModel.Find(o => o.status == status && o.isMan == isMan);
        if (md == null)
        {
            Debug.LogError("没有角色设定:" + status + " " + isMan);
        }
        GameObject go = Instantiate(md.body) as GameObject;
        go.transform.position = new Vector3(0f, -1000f, 0f);
        go.name = md.name;
        GameObject looks = null;
        if (md.looks)
            looks = Instantiate(md.looks) as GameObject;

        List<SkinnedMeshRenderer> cmList = new List<SkinnedMeshRenderer>();
        cmList.AddRange(go.GetComponentsInChildren<SkinnedMeshRenderer>());
        if (looks != null)
        {
            cmList.AddRange(looks.GetComponentsInChildren<SkinnedMeshRenderer>());
        }
        CombineUtility.CombineSkinMesh(go, go.transform.FindChild("Bip02"), cmList.ToArray());
        foreach (SkinnedMeshRenderer item in cmList)
        {
            DestroyImmediate(item.gameObject);
        }
        if (looks != null)
        {
            DestroyImmediate(looks);
        }

        #region 替换材质

        int skinType = skin;
        int eyeType = eye;
        int mouthType = mouth;

        if (skinType == -1)
        {
            skinType = UnityEngine.Random.Range(0, TEX_Body.Length);
        }

        Material[] mats = go.renderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            Material mt = mats[i];
            // Every slot gets Shaders[3] and white on the shared material before the head and body
            // slots are swapped for new materials on Shaders[5], Shaders[3] or Shaders[4].
            mt.shader = Shaders[3];
            mt.color = Color.white;

            if (mt.name == "tou1")//头
            {
                Material mNew = new Material(Shaders[5]);
                mNew.color = Color.white;
                mNew.name = "头部";
                mats[i] = mNew;

                Texture2D eyeTex = null;
                if (md.isMan)
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Man.Length);
                    }
                    eyeTex = TEX_Eye_Man[eyeType];
                }
                else
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Women.Length);
                    }
                    eyeTex = TEX_Eye_Women[eyeType];
                }
                mNew.SetTexture("_EyeTex", eyeTex);


                Texture2D mouthTex = null;
                if (mouthType == -1)
                {
                    mouthType = UnityEngine.Random.Range(0, TEX_Mouth.Length);
                }
                mouthTex = TEX_Mouth[mouthType];
                mNew.SetTexture("_MouthTex", mouthTex);

                Texture2D headTex = null;
                headTex = TEX_Head[skinType];
                mNew.SetTexture("_MainTex", headTex);
            }

            if (mt.name == "shenti01")//身体
            {
                Material mNew = new Material(Shaders[3]);
                mNew.color = Color.white;
                mNew.name = "身体";
                mNew.mainTexture = mt.mainTexture;

                Texture2D outfitTex = md.replaceTexture.Find(o => o.name.Contains("身体"));
                if (outfitTex)
                {
                    mNew.shader = Shaders[4];
                    mNew.color = Color.white;
                    mNew.mainTexture = outfitTex;

                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_SkinTex", bodyTex);
                }
                else
                {
                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_MainTex", bodyTex);
                }
                mats[i] = mNew;
            }
        }
        go.renderer.sharedMaterials = mats;
        #endregion 替换材质

        go.renderer.enabled = false;

        if (go.animation)
        {
            DestroyImmediate(go.animation);
        }
        Animation ani = go.gameObject.AddComponent<Animation>();
        // The five default clerk clips are added here whatever replaceClips holds, then added
        // again below under the same state names, either from the library or from replaceClips by
        // position 0 to 4 (待机, 走路, 货架, 收银, 扫视); the library key 店员_收钱 is registered as 收银.
        SetAnimation(ani, "店员_待机", "待机");
        SetAnimation(ani, "店员_走路", "走路");
        SetAnimation(ani, "店员_货架", "货架");
        SetAnimation(ani, "店员_收钱", "收银");
        SetAnimation(ani, "店员_扫视", "扫视");
        if (md.replaceClips == null || md.replaceClips.Length == 0)
        {
            SetAnimation(ani, "店员_待机", "待机");
            SetAnimation(ani, "店员_走路", "走路");
            SetAnimation(ani, "店员_货架", "货架");
            SetAnimation(ani, "店员_收钱", "收银");
            SetAnimation(ani, "店员_扫视", "扫视");
        }
        else
        {
            ani.AddClip(md.replaceClips[0], "待机");
            ani.AddClip(md.replaceClips[1], "走路");
            ani.AddClip(md.replaceClips[2], "货架");
            ani.AddClip(md.replaceClips[3], "收银");
            ani.AddClip(md.replaceClips[4], "扫视");
        }

        ani.clip = ani["待机"].clip;
        ani.playAutomatically = false;
        ani.wrapMode = WrapMode.Loop;
        // Unlike NewCharacter, the clerk is shown at once and not moved to y = -10000; it stays at
        // the y = -1000 position set after cloning.
        go.renderer.enabled = true;


        //店员
        Clerk ai = new Clerk();
        // The clerk's store reference comes from RuntimeGame.inst.player.store, as does the
        // agent's below.
        ai.cacheStore = RuntimeGame.inst.player.store;
        ai.cacheGameObject = go;
        ai.cacheTransform = go.transform;
        ai.cacheRenderer = go.renderer;
        ai.cacheAnimation = go.animation;
        //角色名列表
        XMLData data = XMLDataImporter.ParseTextResurouce("Data/员工名称");
        // The int overload of Random.Range excludes its maximum, so a table with 10 rows gives row
        // indices 0..9.
        ai.data.clerkname = data.GetValue(UnityEngine.Random.Range(0, data.count), "名称");
        ai.data.skinType = skinType;
        ai.data.eyeType = eyeType;
        ai.data.mouthType = mouthType;
        ai.data.clipRange = new Vector2(0.089f, 0.5f);
        ai.SetClipRange(ai.data.clipRange);
        ai.data.outlineSize = 0.01f;
        ai.SetOutlineSize(ai.data.outlineSize);
        GameObject sd = Instantiate(PREFAB_Shadow) as GameObject;
        sd.renderer.enabled = false;
        ai.cacheShadow = sd;
        sd.transform.parent = ai.cacheTransform;
        sd.transform.localPosition = Vector3.zero;
        // Unlike the customer, whose shadow renderer is enabled, the clerk's shadow GameObject is
        // deactivated entirely.
        ai.cacheShadow.SetActive(false);

        SpatialAStarAgent agent = new SpatialAStarAgent();
        agent.store = RuntimeGame.inst.player.store;
        ai.agent = agent;
        ai.data.status = status;
        ai.data.isMan = md.isMan;
        // agent is the same object now held by ai.agent, so setting its speed after assignment
        // still applies to the clerk.
        agent.data.speed = 1.2f;

        #region 表情控制
        // Cloned and placed like the customer's sprite, but it keeps the clone's default name.
        GameObject _Phiz = Instantiate(SP_Phiz.gameObject) as GameObject;
        UISprite Phiz = _Phiz.GetComponent<UISprite>();
        Phiz.transform.parent = SP_Phiz.cachedTransform.parent;
        Phiz.transform.localPosition = SP_Phiz.cachedTransform.localPosition;
        Phiz.transform.localScale = SP_Phiz.cachedTransform.localScale;
        ai.cachePhizSprite = Phiz;
        ai.cachePhizSprite.enabled = false;

        #endregion 表情控制

        return ai;
    }

    /// <summary>
    /// Builds a display-only clerk model with no AI wrapper, no temp handling and no repositioning.
    /// Materials other than head and body are copied into new materials on Shaders[3] instead of
    /// editing the shared ones. Only the 待机 clip is added, with playAutomatically on so it plays by
    /// itself, and a ClerkInfo component is attached to the returned object.
    /// </summary>
    public GameObject CreateInfoClerk(string status, bool isMan, int skin, int eye, int mouth)
    {
        ModelData md = allModel.Find(o => o.status == status && o.isMan == isMan);
        if (md == null)
        {
            Debug.LogError("没有角色设定:" + status + " " + isMan);
        }
        GameObject go = Instantiate(md.body) as GameObject;
        go.name = md.name;
        GameObject looks = null;
        if (md.looks)
            looks = Instantiate(md.looks) as GameObject;

        List<SkinnedMeshRenderer> cmList = new List<SkinnedMeshRenderer>();
        cmList.AddRange(go.GetComponentsInChildren<SkinnedMeshRenderer>());
        if (looks != null)
        {
            cmList.AddRange(looks.GetComponentsInChildren<SkinnedMeshRenderer>());
        }
        CombineUtility.CombineSkinMesh(go, go.transform.FindChild("Bip02"), cmList.ToArray());
        foreach (SkinnedMeshRenderer item in cmList)
        {
            DestroyImmediate(item.gameObject);
        }
        if (looks != null)
        {
            DestroyImmediate(looks);
        }

        #region 替换材质

        int skinType = skin;
        int eyeType = eye;
        int mouthType = mouth;

        if (skinType == -1)
        {
            skinType = UnityEngine.Random.Range(0, TEX_Body.Length);
        }

        Material[] mats = go.renderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            Material mt = mats[i];
            // An else-if chain here, unlike the other builders, so each slot gets exactly one of
            // the three treatments.
            if (mt.name == "tou1")//头
            {
                Material mNew = new Material(Shaders[5]);
                mNew.color = Color.white;
                mNew.name = "头部";
                mats[i] = mNew;

                Texture2D eyeTex = null;
                if (md.isMan)
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Man.Length);
                    }
                    eyeTex = TEX_Eye_Man[eyeType];
                }
                else
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Women.Length);
                    }
                    eyeTex = TEX_Eye_Women[eyeType];
                }
                mNew.SetTexture("_EyeTex", eyeTex);


                Texture2D mouthTex = null;
                if (mouthType == -1)
                {
                    mouthType = UnityEngine.Random.Range(0, TEX_Mouth.Length);
                }
                mouthTex = TEX_Mouth[mouthType];
                mNew.SetTexture("_MouthTex", mouthTex);

                Texture2D headTex = null;
                headTex = TEX_Head[skinType];
                mNew.SetTexture("_MainTex", headTex);
            }
            else if (mt.name == "shenti01")//身体
            {
                Material mNew = new Material(Shaders[3]);
                mNew.color = Color.white;
                mNew.name = "身体";
                mNew.mainTexture = mt.mainTexture;

                Texture2D outfitTex = md.replaceTexture.Find(o => o.name.Contains("身体"));
                if (outfitTex)
                {
                    mNew.shader = Shaders[4];
                    mNew.color = Color.white;
                    mNew.mainTexture = outfitTex;

                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_SkinTex", bodyTex);
                }
                else
                {
                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_MainTex", bodyTex);
                }
                mats[i] = mNew;
            }
            else
            {
                // new Material(mt) copies the original, so the prefab's shared material keeps its
                // shader and colour.
                Material mNew = new Material(mt);
                mNew.shader = Shaders[3];
                mNew.color = Color.white;
                mats[i] = mNew;
            }
        }
        go.renderer.sharedMaterials = mats;
        #endregion 替换材质

        go.renderer.enabled = false;

        if (go.animation)
        {
            DestroyImmediate(go.animation);
        }
        Animation ani = go.gameObject.AddComponent<Animation>();
        // Only replaceClips[0] is read here, so a single clip is enough for this path.
        if (md.replaceClips == null || md.replaceClips.Length == 0)
        {
            SetAnimation(ani, "店员_待机", "待机");
        }
        else
        {
            ani.AddClip(md.replaceClips[0], "待机");
        }
        ani.clip = ani["待机"].clip;
        ani.playAutomatically = true;
        ani.wrapMode = WrapMode.Loop;
        go.renderer.enabled = true;

        //角色
        ClerkInfo info = go.AddComponent<ClerkInfo>();

        return go;
    }

    /// <summary>
    /// Linear scan of animations: the first entry whose name equals name is added to ani under
    /// newName and the scan stops. No match adds nothing and reports nothing, which surfaces only
    /// when a caller looks the state up by newName.
    /// </summary>
    public void SetAnimation(Animation ani, string name, string newName)
    {
        for (int i = 0; i < animations.Count; i++)
        {
            if (animations[i].name == name)
            {
                ani.AddClip(animations[i].clip, newName);
                return;
            }
        }

    }
    /// <summary>
    /// Editor callback while this object is selected: relabels every allModel entry from its status
    /// and sex (男 or 女) so list items read clearly in the inspector. Because name is overwritten,
    /// the builders name characters after this label.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        for (int i = 0; i < allModel.Count; i++)
        {
            allModel[i].name = string.Format("[职业:{0}][性别:{1}]", allModel[i].status, allModel[i].isMan ? "男" : "女");
        }
    }


    /// <summary>
    /// GameObject-only version of the customer build in NewCharacter, without the AI, shadow,
    /// agent, sprite or temp handling. The clone is hidden from the hierarchy and inspector, its
    /// renderer is left disabled and it is parked at y = -10000; CreateShadow and CreatePhizSprite
    /// make the pieces NewCharacter adds inline.
    /// </summary>
    public GameObject CreateClientModel(PlayerStore store, string status, bool isMan, int skin, int eye, int mouth)
    {
        ModelData md = allModel.Find(o => o.status == status && o.isMan == isMan);
        if (md == null)
        {
            Debug.LogError("没有角色设定:" + status + " " + (isMan ? "男" : "女"));
        }
        GameObject go = Instantiate(md.body) as GameObject;
        go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
        go.name = md.name;
        GameObject looks = null;
        if (md.looks)
            looks = Instantiate(md.looks) as GameObject;

        List<SkinnedMeshRenderer> cmList = new List<SkinnedMeshRenderer>();
        cmList.AddRange(go.GetComponentsInChildren<SkinnedMeshRenderer>());
        if (looks != null)
        {
            cmList.AddRange(looks.GetComponentsInChildren<SkinnedMeshRenderer>());
        }
        CombineUtility.CombineSkinMesh(go, go.transform.FindChild("Bip02"), cmList.ToArray());
        foreach (SkinnedMeshRenderer item in cmList)
        {
            DestroyImmediate(item.gameObject);
        }
        if (looks != null)
        {
            DestroyImmediate(looks);
        }

        #region 替换材质

        int skinType = skin;
        int eyeType = eye;
        int mouthType = mouth;

        if (skinType == -1)
        {
            skinType = UnityEngine.Random.Range(0, TEX_Body.Length);
        }

        Material[] mats = go.renderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            Material mt = mats[i];
            mt.shader = Shaders[0];
            mt.color = Color.white;

            if (mt.name == "tou1")//头
            {
                Material mNew = new Material(Shaders[2]);
                mNew.color = Color.white;
                mNew.name = "头部";
                mats[i] = mNew;

                Texture2D eyeTex = null;
                if (md.isMan)
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Man.Length);
                    }
                    eyeTex = TEX_Eye_Man[eyeType];
                }
                else
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Women.Length);
                    }
                    eyeTex = TEX_Eye_Women[eyeType];
                }
                mNew.SetTexture("_EyeTex", eyeTex);


                Texture2D mouthTex = null;
                if (mouthType == -1)
                {
                    mouthType = UnityEngine.Random.Range(0, TEX_Mouth.Length);
                }
                mouthTex = TEX_Mouth[mouthType];
                mNew.SetTexture("_MouthTex", mouthTex);

                Texture2D headTex = null;
                headTex = TEX_Head[skinType];
                mNew.SetTexture("_MainTex", headTex);
            }

            if (mt.name == "shenti01")//身体
            {
                Material mNew = new Material(Shaders[0]);
                mNew.color = Color.white;
                mNew.name = "身体";
                mNew.mainTexture = mt.mainTexture;

                Texture2D outfitTex = md.replaceTexture.Find(o => o.name.Contains("身体"));
                if (outfitTex)
                {
                    mNew.shader = Shaders[1];
                    mNew.color = Color.white;
                    mNew.mainTexture = outfitTex;

                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_SkinTex", bodyTex);
                }
                else
                {
                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_MainTex", bodyTex);
                }
                mats[i] = mNew;
            }
        }
        go.renderer.sharedMaterials = mats;
        #endregion 替换材质

        go.renderer.enabled = false;

        if (go.animation)
        {
            DestroyImmediate(go.animation);
        }
        Animation ani = go.gameObject.AddComponent<Animation>();
        if (md.replaceClips == null || md.replaceClips.Length == 0)
        {
            SetAnimation(ani, "顾客_待机", "待机");
            SetAnimation(ani, "顾客_走路", "走路");
            SetAnimation(ani, "顾客_拿货", "拿货");
            SetAnimation(ani, "顾客_给钱", "给钱");
            SetAnimation(ani, "顾客_扫视", "扫视");
        }
        else
        {
            ani.AddClip(md.replaceClips[0], "待机");
            ani.AddClip(md.replaceClips[1], "走路");
            ani.AddClip(md.replaceClips[2], "拿货");
            ani.AddClip(md.replaceClips[3], "给钱");
            ani.AddClip(md.replaceClips[4], "扫视");
        }
        ani.clip = ani["待机"].clip;
        ani.playAutomatically = false;
        ani.wrapMode = WrapMode.Loop;

        //角色
        go.transform.position = new Vector3(0, -10000, 0);
        return go;
    }


    /// <summary>
    /// Shadow clone with its renderer off and no parent; the caller parents and enables it, as
    /// NewCharacter does inline.
    /// </summary>
    public GameObject CreateShadow()
    {
        GameObject sd = Instantiate(PREFAB_Shadow) as GameObject;
        sd.renderer.enabled = false;
        return sd;
    }

    /// <summary>
    /// Standalone clone of the expression sprite, placed like the per-character ones but with a
    /// fixed name and the template's enabled state.
    /// </summary>
    public UISprite CreatePhizSprite()
    {

        #region 表情控制
        GameObject _Phiz = Instantiate(SP_Phiz.gameObject) as GameObject;
        UISprite Phiz = _Phiz.GetComponent<UISprite>();
        Phiz.name = "人物表情Sprite";
        Phiz.transform.parent = SP_Phiz.cachedTransform.parent;
        Phiz.transform.localPosition = SP_Phiz.cachedTransform.localPosition;
        Phiz.transform.localScale = SP_Phiz.cachedTransform.localScale;
        return Phiz;
        #endregion 表情控制
    }

    /// <summary>
    /// GameObject-only version of NewClerk's model build: clerk shaders and clips, placed at y =
    /// -1000 and with its renderer enabled on return, but without temp handling, a name table,
    /// shadow or agent.
    /// </summary>
    public GameObject CreateClerkModel(PlayerStore store, string status, bool isMan, int skin, int eye, int mouth)
    {
        ModelData md = allModel.Find(o => o.status == status && o.isMan == isMan);
        if (md == null)
        {
            Debug.LogError("没有角色设定:" + status + " " + isMan);
        }
        GameObject go = Instantiate(md.body) as GameObject;
        go.transform.position = new Vector3(0f, -1000f, 0f);
        go.name = md.name;
        GameObject looks = null;
        // md.looks != null behaves like the implicit bool test in the other builders, since
        // UnityEngine.Object overloads both to treat destroyed objects as missing.
        if (md.looks != null)
            looks = Instantiate(md.looks) as GameObject;

        List<SkinnedMeshRenderer> cmList = new List<SkinnedMeshRenderer>();
        cmList.AddRange(go.GetComponentsInChildren<SkinnedMeshRenderer>());
        if (looks != null)
        {
            cmList.AddRange(looks.GetComponentsInChildren<SkinnedMeshRenderer>());
        }
        CombineUtility.CombineSkinMesh(go, go.transform.FindChild("Bip02"), cmList.ToArray());
        foreach (SkinnedMeshRenderer item in cmList)
        {
            DestroyImmediate(item.gameObject);
        }
        if (looks != null)
        {
            DestroyImmediate(looks);
        }

        #region 替换材质

        int skinType = skin;
        int eyeType = eye;
        int mouthType = mouth;

        if (skinType == -1)
        {
            skinType = UnityEngine.Random.Range(0, TEX_Body.Length);
        }

        Material[] mats = go.renderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            Material mt = mats[i];
            mt.shader = Shaders[3];
            mt.color = Color.white;

            if (mt.name == "tou1")//头
            {
                Material mNew = new Material(Shaders[5]);
                mNew.color = Color.white;
                mNew.name = "头部";
                mats[i] = mNew;

                Texture2D eyeTex = null;
                if (md.isMan)
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Man.Length);
                    }
                    eyeTex = TEX_Eye_Man[eyeType];
                }
                else
                {
                    if (eyeType == -1)
                    {
                        eyeType = UnityEngine.Random.Range(0, TEX_Eye_Women.Length);
                    }
                    eyeTex = TEX_Eye_Women[eyeType];
                }
                mNew.SetTexture("_EyeTex", eyeTex);


                Texture2D mouthTex = null;
                if (mouthType == -1)
                {
                    mouthType = UnityEngine.Random.Range(0, TEX_Mouth.Length);
                }
                mouthTex = TEX_Mouth[mouthType];
                mNew.SetTexture("_MouthTex", mouthTex);

                Texture2D headTex = null;
                headTex = TEX_Head[skinType];
                mNew.SetTexture("_MainTex", headTex);
            }

            if (mt.name == "shenti01")//身体
            {
                Material mNew = new Material(Shaders[3]);
                mNew.color = Color.white;
                mNew.name = "身体";
                mNew.mainTexture = mt.mainTexture;

                Texture2D outfitTex = md.replaceTexture.Find(o => o.name.Contains("身体"));
                if (outfitTex)
                {
                    mNew.shader = Shaders[4];
                    mNew.color = Color.white;
                    mNew.mainTexture = outfitTex;

                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_SkinTex", bodyTex);
                }
                else
                {
                    Texture2D bodyTex = null;
                    bodyTex = TEX_Body[skinType];
                    mNew.SetTexture("_MainTex", bodyTex);
                }
                mats[i] = mNew;
            }
        }
        go.renderer.sharedMaterials = mats;
        #endregion 替换材质

        go.renderer.enabled = false;

        if (go.animation)
        {
            DestroyImmediate(go.animation);
        }
        Animation ani = go.gameObject.AddComponent<Animation>();
        if (md.replaceClips == null || md.replaceClips.Length == 0)
        {
            SetAnimation(ani, "店员_待机", "待机");
            SetAnimation(ani, "店员_走路", "走路");
            SetAnimation(ani, "店员_货架", "货架");
            SetAnimation(ani, "店员_收钱", "收银");
            SetAnimation(ani, "店员_扫视", "扫视");
        }
        else
        {
            ani.AddClip(md.replaceClips[0], "待机");
            ani.AddClip(md.replaceClips[1], "走路");
            ani.AddClip(md.replaceClips[2], "货架");
            ani.AddClip(md.replaceClips[3], "收银");
            ani.AddClip(md.replaceClips[4], "扫视");
        }
        ani.clip = ani["待机"].clip;
        ani.playAutomatically = false;
        ani.wrapMode = WrapMode.Loop;
        go.renderer.enabled = true;
        return go;
    }
}
