/*
 * Holds the player's runtime state: the storages, the equipment shop, the store manager, the
 * mission and the clerk clothing, plus four counters. Each counter's setter pushes the change to
 * the menu UI through RuntimeGame.inst, and money and happy also notify GameMission. The clean and
 * redHeart setters convert into money and happy when they reach 100, so setting either one can run
 * the other setter in turn. The store property simply forwards the manager's current store.
 */
using UnityEngine;

/// <summary>
/// |玩家(數據結構資料)
/// </summary>
[System.Serializable]
public class Player {
    public CommonStorage commonStorage = new CommonStorage();
    public DecorateStorage decorateStorage = new DecorateStorage();
    public EquipShop equipShop = new EquipShop();
    public PlayerStoreManager playerStoreData = new PlayerStoreManager();
    public GameMission storeMission = new GameMission();
    public StoreClerkCloth storeClerkCloth = new StoreClerkCloth();
    
    /// <summary>
    /// |玩家資金
    /// </summary>
    private float mMoney;
    /// <summary>
    /// The old value is compared before it is stored, so the sound plays only on an increase. Zero
    /// is special-cased because a pattern made only of # digits formats 0 as an empty string. For
    /// example, 1234567.8 shows as "1,234,567.8".
    /// </summary>
    public float money {
        set {
            if (value > mMoney) { // 金額增加時,播放音效
                SoundPlayer.PlaySound(SoundPlayer.SoundType.MoneyUp);
            }
            mMoney = value;
            GameMission.OnUpgradeMoney();

            if (mMoney == 0) {
                RuntimeGame.inst.menuUI.moneyLabel.text = "0";
            } else {
                RuntimeGame.inst.menuUI.moneyLabel.text = string.Format("{0:###,###,###,###,###.#}", value);
            }
        }
        get { return mMoney; }
    }
    
    /// <summary>
    /// |玩家滿意度
    /// </summary>
    private int mHappy;
    /// <summary>
    /// The value is clamped to 0..10000 before GameMission is notified. The bar receives a
    /// fraction, so 2500 becomes 0.25.
    /// </summary>
    public int happy {
        set {
            mHappy = value;
            
            if (mHappy < 0)
                mHappy = 0;
            
            if (mHappy > 10000)
                mHappy = 10000;
            
            GameMission.OnUpgradeHappy();
            
            RuntimeGame.inst.menuUI.happyBarUIHelper.UpdateHappyBar(mHappy / 10000f);
            RuntimeGame.inst.menuUI.happyLabel.text = mHappy + "";
        }
        get { return mHappy; }
    }
    
    /// <summary>
    /// |清潔值
    /// </summary>
    private int mClean;
    public int clean {
        set {
            mClean = value;
            
            if (mClean < 0)
                mClean = 0;
            
            // Reaching 100 adds 1000 through the money setter, which plays the sound and updates
            // the label, then resets to 0. Any excess is dropped, so 130 also ends at 0.
            if (mClean >= 100) {
                RuntimeGame.inst.player.money += 1000;
                mClean = 0;
            }
        }
        get { return mClean; }
    }
    
    /// <summary>
    /// |經營值
    /// </summary>
    private int mRedHeart;
    public int redHeart {
        set {
            mRedHeart = value;
            
            // There is no lower clamp here. At 100 or more, 100 is added through the happy setter,
            // which caps happy at 10000, and the counter restarts at 0.
            if (mRedHeart >= 100) {
                RuntimeGame.inst.player.happy += 100;
                mRedHeart = 0;
            }
        }
        get { return mRedHeart; }
    }
    
    public PlayerStore store {
        // Stays null until a store is assigned as current.
        get { return playerStoreData.curStore; }
    }
}

public class PlayerProductStorage
{
    public PlayerProductStorage() {
    }
}
