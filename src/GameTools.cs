/*
 * Static helpers that work on RuntimeGame.inst's settings and player. Three methods add shelf
 * decoration variants to the player's DecorateStorage under level and special-model rules,
 * skipping UIDs already held, and each one ends by re-sorting the shelf group through
 * SortDecorateGroup. AchieveSuccessMission hands out a reward for each mission that
 * GameMission.IsGetAwardMission reports, using UnlockHighClassProduct and
 * UnlockEquipmentByFileName for some of them.
 */
using System;
using Com.Data;
using System.Collections.Generic;
using UnityEngine;

public static class GameTools
{
    public static void DEBUG()
    {
    }

    /// <summary>
    /// Linear scan that returns the first setting with this UID. If none is found it logs an error
    /// and returns null, so callers must handle null.
    /// </summary>
    public static DecorateSettingData FindDecorateSetting(int uid)
    {
        var decorateSettings = RuntimeGame.inst.gameData.SETTING_Decorate;
        for (int i = 0; i < decorateSettings.Count; i++)
        {
            var setting = decorateSettings[i];
            if (setting.UID == uid)
            {
                return setting;
            }
        }

        Debug.LogError(string.Format("找不到装饰品设定{0}", uid));
        return null;
    }

    public static void UpgradeDecorateProduct()
    {
        // The cap is set to 2 before it is read, so this method always works with level 2 and
        // leaves storeMission at 2.
        RuntimeGame.inst.player.storeMission.maxStoreWidgetLevel = 2;
        int level = RuntimeGame.inst.player.storeMission.maxStoreWidgetLevel;
        Player player = RuntimeGame.inst.player;
        DecorateStorage decorateStorage = player.decorateStorage;
        // For each decoration already owned in the shelf group, adds the "普通" variants of the same
        // name up to the level cap. UIDs already present are skipped.
        List<DecorateStorage.DecorateProduct> storeObjs = player.decorateStorage.groups[(int)ModelType.SHELF].units;
        List<DecorateSettingData> decorateSettings = RuntimeGame.inst.gameData.SETTING_Decorate;

        for (int j = 0; j < storeObjs.Count; j++)
        {
            var obj = storeObjs[j];
            for (int i = 0; i < decorateSettings.Count; i++)
            {
                var setting = decorateSettings[i];
                if (setting.decorateName == obj.setting.decorateName
                    && setting.modelType == "普通"
                    && setting.decorateLevel <= level
                    && !decorateStorage.Contains((int)ModelType.SHELF, setting.UID))
                {
                    decorateStorage.AddDecorateProduct((int)ModelType.SHELF, setting.UID);
                }
            }
        }

        SortDecorateGroup((int)ModelType.SHELF);
    }

    public static void UnlockDecorateProduct(string name)
    {
        // Both the cap and the special flag are read from storeMission at call time, so the result
        // depends on earlier calls to UpgradeDecorateProduct and UnlockSpecialDecorateProduct.
        int level = RuntimeGame.inst.player.storeMission.maxStoreWidgetLevel;
        bool specialAvailable = RuntimeGame.inst.player.storeMission.isSpecialStoreWidgetAvailable;
        DecorateStorage decorateStorage = RuntimeGame.inst.player.decorateStorage;
        List<DecorateSettingData> decorateSettings = RuntimeGame.inst.gameData.SETTING_Decorate;

        for (int i = 0; i < decorateSettings.Count; i++)
        {
            var setting = decorateSettings[i];
            if (setting.decorateName == name)
            {
                // Equivalent to: specialAvailable or modelType "普通". Until special widgets are
                // unlocked, only "普通" models are added; after that any model of this name, still
                // capped by level.
                if ((!specialAvailable && setting.modelType == "普通") || specialAvailable)
                {
                    // The Contains check keeps a UID from being added twice when this runs more
                    // than once.
                    if (setting.decorateLevel <= level && !decorateStorage.Contains((int)ModelType.SHELF, setting.UID))
                    {
                        decorateStorage.AddDecorateProduct((int)ModelType.SHELF, setting.UID);
                    }
                }
            }
        }
        SortDecorateGroup((int)ModelType.SHELF);
    }

    public static void UnlockSpecialDecorateProduct()
    {
        // Setting this flag makes later UnlockDecorateProduct calls add special models too.
        RuntimeGame.inst.player.storeMission.isSpecialStoreWidgetAvailable = true;
        Player player = RuntimeGame.inst.player;
        DecorateStorage decorateStorage = player.decorateStorage;
        List<DecorateStorage.DecorateProduct> storeObjs = player.decorateStorage.groups[(int)ModelType.SHELF].units;
        List<DecorateSettingData> decorateSettings = RuntimeGame.inst.gameData.SETTING_Decorate;

        for (int j = 0; j < storeObjs.Count; j++)
        {
            var obj = storeObjs[j];
            for (int i = 0; i < decorateSettings.Count; i++)
            {
                var setting = decorateSettings[i];
                // Adds every non-"普通" variant in class "貨架" whose name is already owned in the
                // shelf group, with no level cap.
                if (obj.setting.decorateName == setting.decorateName
                    && setting.decorateClass == "貨架"
                    && setting.modelType != "普通"
                    && !decorateStorage.Contains((int)ModelType.SHELF, setting.UID))
                {
                    decorateStorage.AddDecorateProduct((int)ModelType.SHELF, setting.UID);
                }
            }
        }

        SortDecorateGroup((int)ModelType.SHELF);
    }

    public static void SortDecorateGroup(int group)
    {
        Player player = RuntimeGame.inst.player;
        DecorateStorage decorateStorage = player.decorateStorage;
        // Orders by decorateName ascending. Within one name it orders by modelType in reverse
        // string order, then by decorateLevel ascending. For names A and B, every A entry comes
        // first; within A, modelType "Y" precedes "X", and level 1 precedes level 2 of the same
        // type. List.Sort is not stable, so fully equal entries may swap.
        decorateStorage.groups[group].units.Sort(delegate (DecorateStorage.DecorateProduct x, DecorateStorage.DecorateProduct y)
        {
            if (x.setting.decorateName == y.setting.decorateName)
            {
                if (x.setting.modelType != y.setting.modelType)
                {
                    return -(x.setting.modelType.CompareTo(y.setting.modelType));
                }
                return x.setting.decorateLevel.CompareTo(y.setting.decorateLevel);
            }
            return x.setting.decorateName.CompareTo(y.setting.decorateName);
        });
    }

    /// <summary>
    /// Each check is independent rather than else-if, so one call applies the reward of every
    /// qualifying mission, and calling again applies them again. The advert missions form a chain
    /// in which each rewarded mission activates the next advert.
    /// </summary>
    public static void AchieveSuccessMission()
    {
        if (GameMission.IsGetAwardMission("門口 DM"))
        {
            RuntimeGame.inst.storeAdvertMenuUI.ActiveAdvert("派發傳單");
        }
        if (GameMission.IsGetAwardMission("派發傳單"))
        {
            RuntimeGame.inst.storeAdvertMenuUI.ActiveAdvert("租熱氣球");
        }
        if (GameMission.IsGetAwardMission("租熱氣球"))
        {
            RuntimeGame.inst.storeAdvertMenuUI.ActiveAdvert("電視 DM");
        }
        if (GameMission.IsGetAwardMission("電視 DM"))
        {
            RuntimeGame.inst.storeAdvertMenuUI.ActiveAdvert("網絡 DM");
        }
        if (GameMission.IsGetAwardMission("電視招聘"))
        {
            RuntimeGame.inst.employeeManagerUI.employeeAdvertmentUI.CompleteAllAdvert();
        }
        if (GameMission.IsGetAwardMission("門庭若市2"))
        {
            UnlockHighClassProduct();
        }
        if (GameMission.IsGetAwardMission("招聘店長"))
        {
            RuntimeGame.inst.player.storeMission.clerkLimit = 6;
        }
        if (GameMission.IsGetAwardMission("終極的帽子"))
        {
            UnlockEquipmentByFileName("maozi-3(1)");
            UnlockEquipmentByFileName("maozi-5(1)");
            UnlockEquipmentByFileName("maozi-5(2)");
        }
        if (GameMission.IsGetAwardMission("終極的鞋子"))
        {
            UnlockEquipmentByFileName("xiezi-3(3)");
        }
        if (GameMission.IsGetAwardMission("終極的胸章"))
        {
            // This name uses full-width brackets, and the match in UnlockEquipmentByFileName is
            // exact.
            UnlockEquipmentByFileName("xiongzhang-4（3）");
        }
    }

    /// <summary>
    /// Walks all product settings and passes each high-class one to commonStorage.AddProduct.
    /// </summary>
    public static void UnlockHighClassProduct()
    {
        for (int i = 0; i < RuntimeGame.inst.gameData.SETTING_Product.Count; i++)
        {
            ProductSettingData setting = RuntimeGame.inst.gameData.SETTING_Product[i];
            if (!setting.isHighClass) { continue; }
            RuntimeGame.inst.player.commonStorage.AddProduct(setting, false, 0);
        }
    }

    /// <summary>
    /// Unlocks only the first still-locked setting with this file name and adds it to the equip
    /// shop. A name that is already unlocked or unknown does nothing, so repeat calls add nothing
    /// more.
    /// </summary>
    public static void UnlockEquipmentByFileName(string name)
    {
        for (int i = 0; i < RuntimeGame.inst.gameData.SETTING_Equipment.Count; i++)
        {
            SettingEquipment setting = RuntimeGame.inst.gameData.SETTING_Equipment[i];
            if (setting.isLock && setting.equipFileName == name)
            {
                setting.isLock = false;
                RuntimeGame.inst.player.equipShop.AddItem(setting);
                break;
            }
        }
    }
}
