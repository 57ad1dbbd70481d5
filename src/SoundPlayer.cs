using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one-shot sounds indexed by SoundType and looping music chosen from the table "音乐", fading
/// tracks in and out by priority.
/// </summary>
public class SoundPlayer : Singleton<SoundPlayer> 
{
    [Serializable]
    public class Music
    {
        public string name;
        public MusicState state;//播放中 还是停止
        public string type;
        public string scene;
        public int prority;
        public AudioSource source;
        public AudioClip clip;
        public int id = -1;


        /// <summary>
        /// Unloads the clip, then destroys the AudioSource and its GameObject; source must still be
        /// set when this runs.
        /// </summary>
        public void Dispose()
        {
            Resources.UnloadAsset(clip);
            clip = null;

            GameObject obj = source.gameObject;
            Destroy(source);
            source = null;
            Destroy(obj);
        }
    }

    public enum MusicState
    {
        Playing,//播放状态
        Stoping//停止状态
    }

    /// <summary>
    /// PlaySound uses the enum value as an index into soundClips, so this order must match the row
    /// order of the table "声音".
    /// </summary>
    public enum SoundType
    {
        Ok,//打勾
        StoreMenuRotate,//按钮转移至商品栏
        StoreManager,//进入商店经营
        Cancle_Return,
        OverTips,//弹出订单 
        MoneyUp,//钱加
        ProductCountChange_PageChange,//Counr 变化  与 页码变化
        PlaceProduct,//放置物品
        Wrong,//错误
        GetWaterAward,//获得爱心奖励
        GetLoveAward,//获得水晶奖励
        Upgrade,
        BuyEquipment,
        SwapClerkPage,//商店人员页码切换
        Advert_Door,//主界面广告  门口报纸
        Advert_Paper,//主界面广告 告示板上的报纸
        Advert_TV,//主界面广告  电视
        Advert_Block,//主界面广告 方块
        Save,
        Load,

        StageSucess,
        StageFail,

        MouseOver,
    }
    public bool isSound = true;
    public bool isMusic = true;
    public float soundVolume = 1;
    public float musicVolume = 1;


    public List<AudioClip> soundClips;


    public List<Music> musicList = new List<Music>();

    private string mMusicType;//需要的类型
    private string mMusicScene;

    
	// Use this for initialization
    private void Awake()
    {
        
        LoadAllSound();

    }





	// Update is called once per frame
	void Update () 
    {
        // Muting only sets the target volume to 0; sources keep playing silently.
        float volume = isMusic ? musicVolume : 0;


        // In scene "游戏3.0" the music is faded out while the ending UI is active; RuntimeGame.inst
        // must exist there.
        if (Application.loadedLevelName == "游戏3.0" && RuntimeGame.inst.endingUI.isActive == true) 
        {
            volume = 0;
        }

        for (int i = 0; i < musicList.Count; i++)
        {
            Music music = musicList[i];

            switch (music.state)
            {
                case MusicState.Playing:
                    if (Mathf.Abs(music.source.volume - volume) > 0.0001f)
                    {
                        // Eases toward the target: each frame closes 5*deltaTime of the gap, about
                        // 8% at 60 fps. Within 0.0001 it is left alone.
                        music.source.volume = Mathf.Lerp(music.source.volume, volume, 5 * Time.deltaTime);
                    }
                    break;
                case MusicState.Stoping:
                    // Linear fade: a track at volume 1 reaches 0 once the summed appDeltaTime
                    // reaches 1.
                    music.source.volume -= Timer.appDeltaTime;
                    break;
            }
        }


        // Removal happens after the index loop so the list is not changed while it is walked; only
        // stopped tracks that have reached volume 0 are disposed.
        musicList.RemoveAll((o) =>
        {
            if (o.state == MusicState.Stoping && o.source.volume <= 0)
            {
                o.Dispose();
                return true;
            }
            return false;
        });
	}


    /// <summary>
    /// Load all sound
    /// </summary>
    private void LoadAllSound()
    {
        // Row order of the table "声音" sets soundClips order. ".wav" is stripped because
        // Resources.Load takes paths without extension. A row whose clip is missing keeps its slot
        // empty, so later clips keep their index.
        GlobalData.inst.Goto("声音");
        for (int i = 0, imax = GlobalData.inst.unit.rowNum; i < imax; i++)
        {
            string fileName = GlobalData.inst.GetValue(i, "所用音效名稱");
            fileName = fileName.Replace(".wav", string.Empty);


            string path = "Sounds/" + fileName;

            AudioClip clip = Resources.Load(path) as AudioClip;
            if (!clip)
            {
                Debug.Log(string.Format("声音{0}无法找到", path));
            }
            soundClips.Add(clip); 
        }
    }



    private void FixAudioClip()
    {
    }

    /// <summary>
    /// play sound
    /// </summary>
    /// <param name="type"></param>
    public static void PlaySound(SoundType type)
    {
        int ID = (int)type;

        // Does nothing without an instance or for a row whose clip is missing; an ID at or beyond
        // soundClips.Count throws.
        if (IN != null && IN.soundClips[ID] != null)
        {
            float volume = IN.isSound ? IN.soundVolume : 0;

            AudioSource.PlayClipAtPoint(IN.soundClips[ID], Vector3.zero, volume);
        }
    }

    #region 音乐播放

    public static void PlayMusic(string type,string scene)
    {
        IN.PlayNextMusic(type, scene);
    }


    public static void StopMusic()
    {
        IN.StopAllMusic();
    }

    private void StopAllMusic()
    {
        for (int i = 0; i < musicList.Count; i++)
        {
            musicList[i].state = MusicState.Stoping;
        }
        // Forgets the last request, so the same music asked for again starts anew.
        mMusicType = null;
        mMusicScene = null;
    }

	private void PlayNextMusic(string type,string scene)
	{
        // Type and scene are stored before any row is tried, so a call rejected by priority is not
        // retried with the same arguments.
        if (mMusicType == type && mMusicScene == scene)//条件与之前一样则不继续执行
        {
            return;
        }
        mMusicType = type;
        mMusicScene = scene;

        //音乐wav从表格中获取
        GlobalData.inst.Goto("音乐");
        for (int i = 0, imax = GlobalData.inst.unit.rowNum; i < imax; i++)
        {
            string rowType = GlobalData.inst.GetValue(i, "TYPE");
            string rowScene = GlobalData.inst.GetValue(i, "SCENE");

            if (rowType.StartsWith(type) && rowScene.StartsWith(scene))
            {
                // Row index i is the music id; a row already playing is not started again, while one
                // fading out is started anew.
                Music music = musicList.Find((o) =>
                {
                    return o.id == i && o.state == MusicState.Playing;
                });
                if (music == null)
                {
                    int prority = GlobalData.inst.GetIntValue(i, "PRORITY");

                    for (int j = 0; j < musicList.Count; j++)
                    {
                        // A playing track with a higher PRORITY blocks the new music and ends the
                        // whole scan; one fading out does not, and an equal priority lets the new
                        // one replace it.
                        if (musicList[j].state == MusicState.Playing && musicList[j].prority > prority)//已有音乐的prority值比新的大 则直接返回
                        {
                            return;
                        }                         
                    }

                    string name = GlobalData.inst.GetValue(i, "所用音效名稱");

                    music = new Music();
                    music.id = i;
                    music.prority = prority;
                    music.type = rowType;
                    music.scene = rowScene;
                    music.name = name;

                    AudioClip clip = Resources.Load("Music/" + name.Replace(".wav", string.Empty)) as AudioClip;
                    // A missing clip is logged, but a source is still created and played without a
                    // clip.
                    if (clip == null)
                    {
                        Debug.LogError(string.Format("找不到音乐{0} {1} {2} {3}", type, scene, prority, name));
                    }
                    GameObject sourceObject = new GameObject("_MUSIC_" + name);
                    sourceObject.transform.parent = transform;
                    sourceObject.transform.localPosition = Vector3.zero;
                    music.source = sourceObject.AddComponent<AudioSource>();
                    music.source.clip = clip;
                    music.source.loop = true;
                    // Starts silent; Update raises it to the target volume.
                    music.source.volume = 0;
                    music.source.Play();
                    // 0 is the highest AudioSource priority in Unity.
                    music.source.priority = 0;
                    music.state = MusicState.Playing;

                    //正在播放的音乐停止
                    for (int j = 0; j < musicList.Count; j++)
                    {
                        musicList[j].state = MusicState.Stoping;
                    }
                    musicList.Add(music);

                }
            }
        }
	}
    #endregion
}
