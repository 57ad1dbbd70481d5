/*
 * Serializable save record holding the active store number and a StoreFeature list; Save walks the
 * current player's stores.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameSaveData
{
    public int activeStore;
    public List<StoreFeature> playerStore;


    public GameSaveData()
    {

    }


    public void Save()
    {
        PlayerStoreManager storeManager = RuntimeGame.inst.player.playerStoreData;//保存玩家商店复数个的
        foreach (PlayerStore store in storeManager.storeList)
        {

        }
    }



    public void Load()
    {

    }
}
