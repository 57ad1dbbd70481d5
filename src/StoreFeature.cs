/*
 * Serializable record of one store's saved settings and counters. Its nested spawner, door,
 * product storage, advert effect and award list are created with it, so a new instance never has
 * them null, while employeePriority starts null.
 */
using System.Collections.Generic;
using UnityEngine;

//以下是关闭游戏的数据保存与读取 并非关卡的保存 关卡在 LevelSaveData

[System.Serializable]
public class StoreFeature//store保存数据  
{
    //营业中 要是回来那家店 重新开始营业
    public bool isAvailable = true;//因为前期没有多家 先不判断
    public bool isRunInBackground;//在背景
    //营业中
    public bool isPlaying;


    public string ID;
    public string name;
    public string displayName;
    public bool isOwn;
    public string building;
    public int population;
    public int consumptivePower;
    public int price;
    public string condition;//前置条件

    public int maxHappy = 10000;

    public int level;


    public string doorDecorateName;//PlayerStore.Door.DecorateName
    public string floorDecorateName;
    public int doorHappyValue;//门店人气值
    public int floorHappyValue;//地板人气值
    public int maxClean = 100;//PlayerStore.clean  //店内清洁度
    public int clean;//声望
    public int clerkClothType = 1;
    public int redHeart;


    public ClientSpawner clientSpawner = new ClientSpawner();
    public PlayerStore.Door door = new PlayerStore.Door();//包含 建筑壁纸等

    public StoreProductStorage productStorage = new StoreProductStorage();

    public StoreAdvertEffect advertEffect = new StoreAdvertEffect();

    public List<StoreAward> storeAwards = new List<StoreAward>();


    public float nextEmployeeTime = 0;
    public float updateEmployeeInterval = 0;
    public float[] employeePriority;

    public int noGoodsClientNum;
    public int hasGoodsClientNum;

}
