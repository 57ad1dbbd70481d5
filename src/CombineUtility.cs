/*
 * Static helpers for merging assets. CombineTexture resamples each source to the target size by
 * nearest sample and adds the colors together. CombineSkinMesh merges skinned renderers onto
 * target, matching bones by name under rootBone when one is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineUtility 
{
	/// <summary>
	/// Sources are summed, not blended. Two sources with red 0.6 at the same pixel give 1.2 in the
	/// array before SetPixels.
	/// </summary>
	public static Texture2D CombineTexture(int width,int height,params Texture2D[] textures)
	{
		Texture2D newTexture = new Texture2D(width,height,TextureFormat.ARGB32,true);
		
		Color[] colors = new Color[width * height];
		
		
		for(int i = 0;i < textures.Length;i++)
		{
			Texture2D texture = textures[i];
			
			Color[] sourceColors = texture.GetPixels();
			
			//遍历
			for(int y = 0;y < height;y++)
			{
				for(int x = 0;x < width;x++)
				{
					int destIndex = y * width + x;
					
					// Example: with width 256 and a source 128 wide, x 100 reads source column 50.
					// Rounding up at the far edge is held to the last column and row.
					int srcX = Mathf.Min(Mathf.RoundToInt((float)x / (float)width * (float)texture.width), texture.width - 1);
					int srcY = Mathf.Min(Mathf.RoundToInt((float)y / (float)height * (float)texture.height), texture.height - 1);
					int srcIndex = srcY * texture.width + srcX;
					
					// Colors start at zero, so with one source the result is a resampled copy.
					colors[destIndex] += sourceColors[srcIndex];
				}
			}
		}
		
		newTexture.SetPixels(colors);
		newTexture.Apply();
		
		return newTexture;
	}
	
	
	public static void CombineSkinMesh(GameObject target,Transform rootBone,params SkinnedMeshRenderer[] source)
	{
		// An empty source list returns without touching target.
		if(source.Length == 0)
			return;
		
		List<CombineInstance> _CombindInstances = new List<CombineInstance>();
		List<Material> _materials = new List<Material>();
		List<Transform> _bones = new List<Transform>();
		
		for(int i = 0;i < source.Length;i++)
		{
			SkinnedMeshRenderer skin = source[i];
			
			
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
		
		SkinnedMeshRenderer targetSkin = target.GetComponent<SkinnedMeshRenderer>();
		
		if(!targetSkin)
		{
			targetSkin = target.AddComponent<SkinnedMeshRenderer>();
		}
		
		targetSkin.sharedMesh = new Mesh();
		targetSkin.sharedMesh.CombineMeshes(_CombindInstances.ToArray(),false,false);
		
		
		// The array keeps the collected bones' count and order, so the bone indices in the
		// combined mesh still line up.
		Transform[] _boneTransform = new Transform[_bones.Count];
		
		//处理骨骼问题 根据骨骼名字找到对应的骨骼
		if(rootBone != null)
		{
			// The search set is rootBone together with all of its descendants.
			List<Transform> ts = new List<Transform>(rootBone.GetComponentsInChildren<Transform>());
			ts.Add(rootBone);
			
			// Takes the first transform with the same name. With no match, the slot stays null and
			// an error is logged.
			for(int i = 0;i < _bones.Count;i++)
			{
				Transform t = ts.Find(delegate(Transform o) {
					return o.name == _bones[i].name;
				});
				
				if(t != null){
					_boneTransform[i] = t;
				}else{
					Debug.LogError("没有找到对应的骨骼" + _bones[i].name);
				}
			}
		}else{
			_boneTransform = _bones.ToArray();
		}
		
		targetSkin.bones = _boneTransform;
		targetSkin.rootBone = rootBone;
		
		targetSkin.sharedMaterials = _materials.ToArray();
	}
}
