/*
 * Serializable state of one shop client's AI, covering appearance, movement, current state and
 * timers, expression, and what the client wants and has taken.
 */
using UnityEngine;

[System.Serializable]
public class ClientAIFeature
{
    public string name;
    public bool isRunInBackground;// 是在后台运行, 否则删除
    public string clientHash;//用于唯一辨识

    public string layer;
    public int characterSetIndex;
    public int meshSkinType;
    public int meshEyeType;
    public int meshMouthType;
    public bool isOutside;//在店门外

    /// <summary>
    /// Defaults are a move speed of 1 and a turn speed of 3.
    /// </summary>
    public float speed = 1f,rotSpeed = 3f;

    public ClientAI.ClientState state;
    public string status;
    public bool isEnterState = true;//状态片段
    public bool isMan;
    public float outlineSize;//伪描边的粗细

    public AnimationHelper animation = new AnimationHelper();

    public bool isScanning;//正在条码扫描仪之前停留
    public float stateTime;//当前状态估计需要的时间(用时+该停留下的时间)
    public float shoppingTime;//逛店时的时间

    public ClientAI.PhizType phizType;//表情
    public float phizTime;//表情剩余时间

    //需求
    public CharacterSettingData.ProductRequirement productRequirement;//需求

    //判定所拿起类型拿去付钱
    public TakedProduct takedProduct;

    /// <summary>
    /// Creating both nested objects here means a new feature never has a null productRequirement or
    /// takedProduct.
    /// </summary>
    public ClientAIFeature()
    {
        productRequirement = new CharacterSettingData.ProductRequirement();
        takedProduct = new TakedProduct();
    }

    public void Dispose()
    {

    }
}
