/*
 * Builds a mesh with one textured quad per character of data at the chosen size. Start hooks
 * DrawFontMesh to the font's texture rebuild so UVs are refreshed when the atlas changes, assigns
 * the font material and draws once. Update clamps size to 5–140 and requests the characters every
 * frame. It redraws only when isInit is ticked, which is also the only point where offset is
 * copied into mOffset, the vertical shift used when drawing.
 */
using UnityEngine;
[ExecuteInEditMode]
public class TestFont : MonoBehaviour
{
		public string data=string.Empty;
		public bool isInit;
		public int defauleSize=30;
		public int size=20;
		public Font font;
		public float offset;

		string mData;
		int mCount ;
		int mSize;
		float mOffset;

		void Start ()
		{
			
				font.textureRebuildCallback = DrawFontMesh;
				renderer.sharedMaterial = font.material;
				DrawFontMesh ();

		}

		void Update ()
		{
				size = Mathf.Clamp (size, 5, 140);
				font.RequestCharactersInTexture (data, size);
				if (isInit) {
						isInit = false;
						mData = data;
				mCount = font.characterInfo.Length ;
				mSize =size;
				mOffset = offset;
						DrawFontMesh ();
				}
		}
	
		void OnGUI ()
		{
			
		}

	void DrawFontMesh ()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter> ();
		Mesh mesh = meshFilter.sharedMesh;
		if (mesh != null) {
			mesh.Clear ();
		}else {
			mesh = new Mesh ();
			meshFilter.mesh = mesh;
		}

		// Characters with no glyph info keep default zero vertices and indices, giving degenerate
		// triangles that draw nothing.
		Vector3[] Vertices = new Vector3[4 * data.Length];
		int[] Triangles = new int[6 * data.Length];
		Vector2[] UVs = new Vector2[4 * data.Length];
		Color[] colors=new Color[4 * data.Length];

		float currentSetX = 0f;
		for (int i = 0; i < data.Length; i++) {
			CharacterInfo info;
			if (font.GetCharacterInfo (data [i], out info, size)) {

				font.RequestCharactersInTexture (data[i] + string.Empty, defauleSize);
				CharacterInfo dInfo;
				if (font.GetCharacterInfo (data [i], out dInfo, defauleSize)) {
	
					float defaultSize = defauleSize;
					float currentSize = size;
	
					// The left offset is taken at defauleSize as a fraction of that size and then
					// rescaled: with defauleSize 30, vert.x 3 and size 20, the quad starts at
					// 20*0.1=2.
					float defaultStartXSacel = dInfo.vert.x / defaultSize;
					float defaultEndXSacel = (defaultSize - dInfo.vert.xMax) / defaultSize;
					float defaultStartYSacel = -dInfo.vert.y / defaultSize;
					float defaultEndYSacel = (defaultSize + dInfo.vert.yMax) / defaultSize;
	
					Vector3 tvert1;
					Vector3 tvert2;
					Vector3 tvert3;
					Vector3 tvert4;
					Rect vert = info.vert;
					Rect uv = info.uv;
	
					//忽略字宽
					float width = vert.xMax - vert.xMin;
					float height = vert.yMax - vert.yMin;
					vert = new Rect (currentSize * defaultStartXSacel, -currentSize * defaultStartYSacel, width, height);		

					vert.y += mOffset;

					// Corners go bottom-left, bottom-right, top-right, top-left, and the triangles
					// (0,1,2) and (2,3,0) follow that order.
					tvert1 = new Vector3 (currentSetX + vert.x, vert.y, 0f);
					tvert2 = new Vector3 (tvert1.x + vert.width, tvert1.y, 0f);
					tvert3 = new Vector3 (tvert2.x, tvert1.y + vert.height, 0f);
					tvert4 = new Vector3 (tvert1.x, tvert3.y, 0f);
	
					Vertices [i * 4] = tvert1;
					Vertices [i * 4 + 1] = tvert2;
					Vertices [i * 4 + 2] = tvert3;
					Vertices [i * 4 + 3] = tvert4;
					
					colors[i  * 4]=Color.white;
					colors[i  * 4 + 1]=Color.white;
					colors[i  * 4 + 2]=Color.white;
					colors[i  * 4 + 3]=Color.white;
	
					// Flipped glyphs get their UV corners assigned in a different order to the
					// same four vertices.
					if (info.flipped) {
						UVs [i * 4 + 3] = new Vector2 (uv.x, uv.y);
						UVs [i * 4] = new Vector2 (uv.x + uv.width, uv.y);
						UVs [i * 4 + 1] = new Vector2 (uv.x + uv.width, uv.y + uv.height);
						UVs [i * 4 + 2] = new Vector2 (uv.x, uv.y + uv.height);
					} else {
						UVs [i * 4 + 3] = new Vector2 (uv.x, uv.y);
						UVs [i * 4 + 2] = new Vector2 (uv.x + uv.width, uv.y);
						UVs [i * 4 + 1] = new Vector2 (uv.x + uv.width, uv.y + uv.height);
						UVs [i * 4] = new Vector2 (uv.x, uv.y + uv.height);
					}
	
					int stride = i * 4;
					Triangles [i * 6] = stride;
					Triangles [i * 6 + 1] = stride + 1;
					Triangles [i * 6 + 2] = stride + 2;
					Triangles [i * 6 + 3] = stride + 2;
					Triangles [i * 6 + 4] = stride + 3;
					Triangles [i * 6 + 5] = stride;
			
					// The advance uses the current-size glyph's width, not the rescaled
					// default-size offsets.
					currentSetX += info.width;
				}
			}
		}

		mesh.vertices = Vertices;
		mesh.uv = UVs;
		mesh.triangles = Triangles;
		mesh.colors=colors;

		mesh.RecalculateBounds ();
		mesh.RecalculateNormals ();
		meshFilter.sharedMesh = mesh;
	}
}
