/*
 * Plain serializable records that GameSaver fills from the running game, writes as XML and reads
 * back. There is one GameSaveFile per save, one SavedStore per store in list order, and SavedClerk
 * entries for candidates, hired clerks and fired clerks. GameSaveFilePreview holds only a user
 * name and creation time.
 */
using System;
using System.Collections.Generic;
using Com.Core;

namespace Com.Data
{
    [Serializable]
    public class GameSaveFilePreview
    {
        public string name;
        public DateTime createTime;
    }

    [Serializable]
    public class GameSaveFile
    {
        public DateTime createTime;
        public byte[] preview;
        public User user;
        public float gameTime;
        public string activeStoteName;
        public float money;
        public int happy;
        public int redHeart;
        public int clean;
        public List<CommonStorage.CommonProduct> commonProduct;
        public DecorateStorage decorateStorage;
        public EquipShop equipShop;
        public StoreClerkCloth storeClerkCloth;
        public GameMission gameMission;
        public List<SavedStore> savedStores;
        public int clerkLimit = 3;

        /// <summary>
        /// Drops only the two list references. GameSaver calls it after serializing and after
        /// loading, so a GameSaveFile it returns has both of these fields null.
        /// </summary>
        public void Dispose()
        {
            commonProduct = null;
            savedStores = null;
        }
    }

    [Serializable]
    public class SavedStore
    {
        public StoreFeature data;
        public List<ClientAIFeature> clients;
        public List<AStarAgentFeature> clientAgents;
        public List<SavedClerk> candidates;
        public List<SavedClerk> clerks;
        public List<SavedClerk> firedClerks;
        public List<WidgetFeature> widgets;
    }

    [Serializable]
    public class SavedClerk
    {
        public int slot;
        public ClerkFeature clerkFeature;
        public AStarAgentFeature agentFeature;
        public ClerkAIFeature aiFeature;
    }
}
