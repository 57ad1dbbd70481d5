/*
 * A component that only stores inspector-assigned references: a single object, an array and a list
 * each of GameObjects, MonoBehaviours and UISprites. Its Start and Update do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReferenceFinder : MonoBehaviour
{

#region 引用对象
    public GameObject go;
    public GameObject[] goArray;
    public List<GameObject> goList;
    public MonoBehaviour mono;
    public MonoBehaviour[] monoArray;
    public List<MonoBehaviour> monoList;
    public UISprite sp;
    public UISprite[] spArray;
    public List<UISprite> spList;
    #endregion
    // Use this for initialization
    void Start()
    {
        
        
    }

    // Update is called once per frame
    void Update()
    {

    }



    


}
