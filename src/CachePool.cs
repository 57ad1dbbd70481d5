/*
 * Hands out and takes back reusable Unity objects grouped into named packages, each holding
 * CacheObject entries that pair a template with a list of idle instances. Spawn and Return split a
 * package/name path, find the package and entry by exact name, and update that entry's counters.
 * Spawn reuses an idle instance first and instantiates from the template only while total is under
 * max. Return parks a GameObject, hidden, under the pool's transform. OnSpawn or OnReturn run
 * after each call that gets that far.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CachePool : MonoBehaviour
{
    [Serializable]
    public class CacheObject
    {
        public string name = string.Empty;
        public string key = string.Empty;
        public string comment = string.Empty;
        public UnityEngine.Object cacheObject;
        public int min;
        public int max = 9999;
        /// <summary>
        /// Counters kept by Spawn and Return: active is the number of instances handed out, pool
        /// mirrors poolData.Count, and total is the number made by Instantiate. max limits total,
        /// not pool.
        /// </summary>
        public int active;
        public int pool;
        public int total;
        public Action<UnityEngine.Object> OnSpawn = null;
        public Action<UnityEngine.Object> OnReturn = null;

        public List<UnityEngine.Object> poolData = new List<UnityEngine.Object>();
    }

    [Serializable]
    public class CachePackage
    {
        public string name = string.Empty;
        public string key = string.Empty;
        public string comment = string.Empty;
        public List<CacheObject> cacheDatas = new List<CacheObject>();
    }
	

    #region Attribute
    private static CachePool mInstance = null;
    /// <summary>
    /// Finds a CachePool in the scene or else creates a GameObject named _Cache_Pool with one. A
    /// created pool has no packages, so lookups through it warn and return null.
    /// </summary>
    public static CachePool instance { 
        get { 
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(CachePool)) as CachePool;
            }
            if (mInstance == null)
            {
                mInstance = new GameObject("_Cache_Pool").AddComponent<CachePool>();
            }
            return mInstance;
        } 
    }

    public List<CachePackage> packages = new List<CachePackage>();

    #endregion


    /// <summary>
    /// Clears the static reference so the next instance access searches or creates again instead of
    /// returning a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        mInstance = null;
    }

    public static void CreateCacheObject(string package, string path, UnityEngine.Object target, int min, int max, Action<UnityEngine.Object> onSpawn, Action<UnityEngine.Object> onReturn)
    {
    	
    }

    public static T Spawn<T>(string path) where T : UnityEngine.Object
    {
    	if (string.IsNullOrEmpty(path))
    		return null;
    	
    	// Splits at the first slash: for "Shelf/Box_1" the index is 5, the package is "Shelf", and
    	// the name takes 11 - 5 - 1 = 5 characters, giving "Box_1".
    	int index = path.IndexOf("/");
		string package = path.Substring(0, index);
		string name = path.Substring(index + 1, path.Length - package.Length - 1);
		
		CachePool cachePool = instance;
		CachePackage cachePackage = cachePool.packages.Find(
	                delegate(CachePackage obj)
	                {
	                    if (obj.name == package)
	                        return true;
	                    return false;
	                }
	            );
		if (cachePackage == null)
        {
            Debug.LogWarning("不存在Package " + package);
            return null;
        }
		
		CacheObject cacheData = cachePackage.cacheDatas.Find(
	                delegate(CacheObject obj)
	                {
	                    if (obj.name == name)
	                        return true;
	                    return false;
	                }
	            );
		if (cacheData == null)
        {
            Debug.LogWarning("不存在CacheObject " + name);
            return null;
        }
		
		// An idle instance is taken from the front of poolData, so the earliest returned object
		// comes back first.
		if (cacheData.poolData.Count > 0)
        {
            T go = (T)cacheData.poolData[0];
            cacheData.poolData.RemoveAt(0);
            cacheData.pool = cacheData.poolData.Count;
            ++cacheData.active;

            // Return hid the GameObject and parented it under the pool, so both are undone here.
            if (go is GameObject)
            {
                go.hideFlags = HideFlags.None;
                (go as GameObject).transform.parent = null;
            }
            //name
            go.name = cacheData.cacheObject.name;

            //Callback
            if (cacheData.OnSpawn != null)
                cacheData.OnSpawn(go);

            return go;
        }
		else if (cacheData.total < cacheData.max && cacheData.cacheObject != null)
		{
			// A new copy is made only while total is under max and a template exists. Renaming it
			// to the template's name drops Unity's (Clone) suffix.
			T go = (T)UnityEngine.Object.Instantiate(cacheData.cacheObject);
			
            go.name = cacheData.cacheObject.name;
            ++cacheData.total;
            ++cacheData.active;
            //Callback
            if (cacheData.OnSpawn != null)
                cacheData.OnSpawn(go);
			
            return go;
		}
		else
            Debug.LogWarning("到达物体池上限 " + name);
		return null;
    }

    public static void Return(string path, UnityEngine.Object target)
    {   	
		int index = path.IndexOf("/");
		string package = path.Substring(0, index);
		string name = path.Substring(index + 1, path.Length - package.Length - 1);
		if (target == null)
        {
            Debug.LogWarning("返回物体为空");
            return;
        }
		
		CachePool cachePool = instance;
		CachePackage cachePackage = cachePool.packages.Find(
	                delegate(CachePackage obj)
	                {
	                    if (obj.name == package)
	                        return true;
	                    return false;
	                }
	            );
		if (cachePackage == null)
        {
            Debug.LogWarning("不存在Package " + package);
            return;
        }
		
		CacheObject cacheData = cachePackage.cacheDatas.Find(
	                delegate(CacheObject obj)
	                {
	                    if (obj.name == name)
	                        return true;
	                    return false;
	                }
	            );
		if (cacheData == null)
        {
            Debug.LogWarning("不存在CacheObject " + name);
            return;
        }
		
		// An object that is already idle is refused, so later Spawn calls cannot hand it out
		// twice.
		if (cacheData.poolData.Contains(target))
        {
            Debug.LogWarning("已经存在返回物体 " + target.name);
            return;
        }

        // A GameObject is hidden from the hierarchy, given a " [POOL]" name suffix and moved under
        // the pool; Spawn reverses all three.
        if (target is GameObject)
        {
            target.hideFlags = HideFlags.HideInHierarchy;
            var go = target as GameObject;
            go.name = cacheData.cacheObject.name + " [POOL]";
            go.transform.parent = cachePool.transform;
        }

        //添加
        cacheData.poolData.Add(target);
        cacheData.pool = cacheData.poolData.Count;
        --cacheData.active;
        // active drops below zero when more objects are returned than this entry handed out. For
        // example, returning a never-spawned object turns active 0 into -1, so active resets to 0
        // and total takes the idle count, here 1.
        if (cacheData.active < 0)
        {
            cacheData.active = 0;
            cacheData.total = cacheData.pool;
        }

        //Callback
        if (cacheData.OnReturn != null)
            cacheData.OnReturn(target);

        // An over-capacity return is still kept; this check only logs.
        if (cacheData.pool > cacheData.max)
            Debug.LogWarning(path + " 物体数量超出物体池容量");
    }
}
