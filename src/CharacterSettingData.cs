/*
 * Serializable character setup data: a list of named groups, each holding character sets that are
 * told apart by a status string. Each set carries a list of product requirements, and each
 * requirement has a kind, a name and a percent. All lookups are linear scans using exact string
 * matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 用户行为设定
/// </summary>
[Serializable]
public class CharacterSettingData : System.Object
{
    [Serializable]
    public enum RequirementType : int
    {
        NAME,
        CLASS,
        TYPE
    }
    [Serializable]
    public class ProductRequirement
    {
        public RequirementType type;
        public string name;
        public float percent;
    }
    [Serializable]
    public class CharacterGroup
    {
        public string name;
        public List<CharacterSet> characters = new List<CharacterSet>();

        /// <summary>
        /// Returns the first set whose status equals the argument exactly, or null when none does;
        /// with duplicate statuses, only the first is ever found.
        /// </summary>
        public CharacterSet FindSet(string status)
        {
            return characters.Find(o => o.status == status);
        }
    }
    [Serializable]
    public class CharacterSet
    {
        public string status = string.Empty;
        public bool isMan = true;
        public int people = 0;
        public int condition = 0;
        public int number = 0;
        public string speed;
        public string comment = string.Empty;
        public List<ProductRequirement> requirement = new List<ProductRequirement>();
        
    }

    public List<CharacterGroup> groups = new List<CharacterGroup>();
    public CharacterGroup FindGroup(string name)
    {
        return groups.Find(o => o.name == name);
    }
    
}
