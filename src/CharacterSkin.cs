/*
 * Builds a character from a prefab by choosing one child mesh per skin slot and merging the chosen
 * meshes into a single skinned mesh. ConfiguSkin only records which element a named slot uses, so
 * its changes appear at the next UpdateSkin. UpdateSkin creates a new "Root" instance and collects
 * the chosen children's meshes, materials and bones. It then destroys the prefab's own renderers
 * and puts one combined SkinnedMeshRenderer on the root. When an earlier root exists, its clip
 * name, wrap mode, time and playing flag are saved first and reapplied to the new root.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSkin : MonoBehaviour 
{
	[System.Serializable]
	public class SkinData
	{
		public string name;
		public int index;
		
		//皮肤组
		public List<string> elements = new List<string>();
	}
	
	//皮肤类型
	[HideInInspector]
	public List<SkinData> skins = new List<SkinData>();
	
	public GameObject prefab;
	
	[HideInInspector]
	public GameObject root;
	
	private WrapMode mWrapMode;
	private bool mIsPlaying = false;
	private string mAnimName;
	private float mTime;
	
	
	/// <summary>
	/// Picks the first slot whose name equals type. An unknown type only logs a warning and leaves
	/// every slot as it was.
	/// </summary>
	public void ConfiguSkin(string type,int index)
	{
		var v = skins.Find(delegate(SkinData obj) {

			if(obj.name == type){
				return true;
			}		
			return false;
			
		});
		
		
		if(v != null)
		{
			v.index = index;
			// The index stays within the element list. With three elements, index 7 becomes 2 and
			// -1 becomes 0.
			v.index = Mathf.Clamp(v.index,0,v.elements.Count - 1);
		}else{
			Debug.LogWarning("不存在Skin类型");
		}
	}
	
	
	public void UpdateSkin()
	{
		//是否已经初始化了
		bool isInitialized = false;
		
		//当初始化之后需要复制播放动作
		if(root)
		{
			isInitialized = true;
			
			mIsPlaying = root.animation.isPlaying;
			mWrapMode = root.animation.wrapMode;
			mAnimName = root.animation.clip.name;
			// Clip name, wrap mode, time and playing flag are read from the old root before it is
			// destroyed, so the new root can resume the same clip at the same point.
			mTime = root.animation[mAnimName].time;
			
			//删除掉之前生成的
			Destroy(root);
		}
		
		
		GameObject target = (GameObject)GameObject.Instantiate(prefab);
		
		target.name = "Root";
		target.transform.parent = transform;
		target.layer = gameObject.layer;
		
		List<CombineInstance> _CombindInstances = new List<CombineInstance>();
		List<Material> _materials = new List<Material>();
		List<Transform> _bones = new List<Transform>();
		
		for(int i = 0;i < skins.Count;i++)
		{
			SkinData data = skins[i];
			// Each slot adds exactly one element, the one at its stored index. That name must be
			// findable under the new instance through Transform.Find, and the object found must
			// carry a SkinnedMeshRenderer.
			string combineName = data.elements[data.index];
			
			
			GameObject combine = target.transform.Find(combineName).gameObject;
			SkinnedMeshRenderer skin = combine.GetComponent<SkinnedMeshRenderer>();
			
			
			//获取材质
			_materials.AddRange(skin.sharedMaterials);
			
			//获取子内容
			for(int k = 0;k < skin.sharedMesh.subMeshCount;k++)
			{
				CombineInstance cb;
				cb = new CombineInstance();
				cb.mesh = skin.sharedMesh;
				cb.subMeshIndex = k;
				
				_CombindInstances.Add(cb);
			}
			
			//复制骨骼
			_bones.AddRange(skin.bones);
		}
		
		//删除现在用不到的game object
		SkinnedMeshRenderer[] rs = target.GetComponentsInChildren<SkinnedMeshRenderer>();
		// Destroys every child holding a SkinnedMeshRenderer, including the ones just read. The
		// lists above still hold their shared meshes, materials and bone transforms.
		for(int i = 0;i < rs.Length;i++)
		{
			Destroy(rs[i].gameObject);
		}
		
		//生成合起来的mesh
		target.AddComponent<MeshFilter>();
		
		//生成合起来的renderer
		SkinnedMeshRenderer myRenderer = target.AddComponent<SkinnedMeshRenderer>();
		myRenderer.sharedMesh = new Mesh();
		// Sub-meshes are kept separate (mergeSubMeshes false) and instance matrices are not
		// applied (useMatrices false).
		myRenderer.sharedMesh.CombineMeshes(_CombindInstances.ToArray(),false,false);
		myRenderer.bones = _bones.ToArray();
		myRenderer.sharedMaterials = _materials.ToArray();
		
		root = target;
		
		
		if(isInitialized)
		{
			root.animation.wrapMode = mWrapMode;
			// The clip is looked up by name on the new instance, played, and set to the saved
			// time. It is then stopped if it was not playing before.
			root.animation.clip = root.animation.GetClip(mAnimName);
			root.animation.Play();
			root.animation[mAnimName].time = mTime;
			
			if(!mIsPlaying)
			{
				root.animation.Stop();
			}			
		}

		// Resets the new root to an identity local transform under this object after parenting.
		root.transform.localPosition = Vector3.zero;
		root.transform.localEulerAngles = Vector3.zero;
		root.transform.localScale = Vector3.one;
		
	}
}
