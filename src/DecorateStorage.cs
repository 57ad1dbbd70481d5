/*
 * Keeps decoration entries in groups, storing only a setting UID, a level and a menu-visibility
 * flag for each entry. Each entry looks up its DecorateSettingData through
 * GameTools.FindDecorateSetting and derives its placement kind, model name, pool path and preview
 * name from the setting's class, type, name, modelType prefix and level. A group keeps all its
 * units plus an active subset rebuilt from the visibility flags, so GetActiveObject must run after
 * flags change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class DecorateStorage
{
    public const int FACTOR = 1000;
    [Serializable]
    public class DecorateGroup
    {
        public string name;
        public List<DecorateProduct> active = new List<DecorateProduct>();
        public List<DecorateProduct> units = new List<DecorateProduct>();
        /// <summary>
        /// Counts only the active subset, which stays stale until GetActiveObject is called after
        /// any change to units or visibility.
        /// </summary>
        public int count
        {
            get
            {
                return active.Count;
            }
        }
        public void GetActiveObject()
        {
            active.Clear();
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].isViewInMenu)
                {
                    active.Add(units[i]);
                }
            }
        }
        public void ShowAll()
        {
            for (int i = 0; i < units.Count; i++)
            {
                units[i].isViewInMenu = true;
            }
            GetActiveObject();
        }
    }
    [Serializable]
    public class DecorateProduct
    {
        public int uid;
        public int level;
        public bool isViewInMenu = true;
        /// <summary>
        /// Not cached: each read of setting, and so each property below, repeats the lookup by uid.
        /// </summary>
        public DecorateSettingData setting
        {
            get
            {
                return GameTools.FindDecorateSetting(uid);
            }
        }

        public DecorateType decorateType
        {
            get
            {
                // Shelf-class settings and floor decorations both map to DecorateType.Shelf; every
                // other combination, including wall decorations, maps to Wall.
                if (setting.decorateClass == "貨架")
                {
                    return DecorateType.Shelf;
                }
                else if (setting.decorateClass == "装饰" && setting.decorateType == "地板")
                {
                    return DecorateType.Shelf;
                }
                return DecorateType.Wall;
            }
        }

        public string modelName
        {
            get
            {
                if (setting.decorateClass == "貨架")
                {
					if (setting.modelType.StartsWith("圣诞") ) {
						return "圣诞_" + setting.decorateName + "_" + (setting.decorateLevel + 1);
					} else    if (setting.modelType.StartsWith("新年") ) {
						return "新年_" +  setting.decorateName + "_" + (setting.decorateLevel + 1);
					}
                    // The suffix is decorateLevel plus one, so a setting with modelName M at level
                    // 1 (loaded from "中") gives "M_2".
                    return setting.modelName + "_" + (setting.decorateLevel + 1);
                }
                else if (setting.decorateClass == "装饰")
                {
                    if (setting.decorateType == "墙壁")
                    {
                        return string.Empty  + setting.decorateName;
                    }
                    else
                    {
                        return "装饰_地板_" + setting.decorateName;
                    }
                }
                return setting.modelName;
            }
        }

        public string poolName
        {
            get
            {
				if (setting.decorateClass == "貨架") {
					if (setting.modelType.StartsWith("圣诞") ) {
						return "圣诞货架/圣诞_" + modelName;						
					}  else    if (setting.modelType.StartsWith("新年") ) {
						return "新年货架/新年_" + modelName;						
					}
                    // E.g. an ordinary shelf whose modelName is M at level 0 gives the pool path
                    // "貨架/M_1".
                    return "貨架/" + modelName;
                }
                else if (setting.decorateClass == "装饰")
                {
                    if (setting.decorateType == "墙壁")
                    {
                        // Joins class and type with no separator, so a wall decoration named W
                        // gives "装饰墙壁/W".
                        return setting.decorateClass + string.Empty + setting.decorateType + "/" + setting.decorateName;
                    }
                    else
                    {
                        return "装饰地板" + "/" + "装饰_地板_" + setting.decorateName;
                    }
                }
                return string.Empty;
            }
        }
        public string previewName
        {
            get
            {
                // Unlike the properties above, this also handles the "地板" and "饰品" classes; level
                // plays no part, so all levels of a name share one preview.
                if (setting.decorateClass == "地板")
                {
                    return "地板_" + setting.decorateName;
                }
                else if (setting.decorateClass == "貨架")
                {
					if (setting.modelType.StartsWith("圣诞") ) {
						return "圣诞货架_" + setting.decorateName;
					} else    if (setting.modelType.StartsWith("新年") ) {
						return "新年货架_" + setting.decorateName;
					}
                    return "货架_" + setting.decorateName;
                }
                else if (setting.decorateClass == "装饰")
                {
                    return "装饰_" + setting.decorateType + "_" + setting.decorateName;
                }
                else if (setting.decorateClass == "饰品")
                {
                    return "饰品_" + setting.decorateType + "_" + setting.decorateName;
                }
                return string.Empty;
            }
        }

        public void Initialize(int uid)
        {
            this.uid = uid;
        }
    }


    /// <summary>
    /// 产品货架分组
    /// </summary>
    public List<DecorateGroup> groups = new List<DecorateGroup>();

    /// <summary>
    /// Searches every group by the stored uid field and returns the first match, or null.
    /// </summary>
    public DecorateProduct Find(int decorateSettingIndex)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            DecorateGroup group = groups[i];
            for (int j = 0; j < group.units.Count; j++)
            {
                DecorateProduct product = group.units[j];
                if (product.uid == decorateSettingIndex)
                {
                    return product;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The group index must lie within groups; the match compares the looked-up setting's UID, not
    /// the stored uid field.
    /// </summary>
    public bool Contains(int group,int uid)
    {
        DecorateGroup decorateGroup = groups[group];
        return decorateGroup.units.Find(product => product.setting.UID == uid) != null;
    }

    /// <summary>
    /// Adds the entry only when Contains is false; otherwise it logs an error and changes nothing.
    /// A new entry starts at level 0 and visible in the menu, but it does not enter active until
    /// GetActiveObject runs.
    /// </summary>
    public void AddDecorateProduct(int group,int uid)
    {
        if (!Contains(group,uid))
        {
            DecorateGroup decorateGroup = groups[group];
            DecorateProduct product = new DecorateProduct();
            product.Initialize(uid);
            decorateGroup.units.Add(product);
        }
        else
        {
            Debug.LogError(string.Format("已经存在装饰品{0}", uid));
        }
    }
}
