/*
 * Overlays an on-screen text field on the screen area that a box collider covers, and writes what
 * is typed back into the UITTFLabel's text. On each OnGUI pass the collider bounds are projected
 * through mainCamera and the GUI is scaled so the field is 30 units tall. When the text has
 * changed, it is trimmed to a weighted length if limit is above zero.
 */
using System.Text;
using UnityEngine;

namespace Com
{
	[ExecuteInEditMode]
	public class UITTFInputOSX : MonoBehaviour
	{
		public Camera mainCamera;

		public GUIStyle style;

		public UITTFLabel label;

		public BoxCollider bbc;

		private GUIContent mContent;

		public int limit;

		void Start ()
		{
				bbc = collider as BoxCollider;
				label = GetComponent<UITTFLabel> ();
				mContent = new GUIContent ();
		}

		void OnGUI ()
		{
				if (!mainCamera)
						return;

				var b = bbc.bounds;
				var screenCenter = mainCamera.WorldToScreenPoint (b.center);
				// Screen y grows upward while GUI y grows downward, so both projected points are
				// flipped.
				screenCenter.y = Screen.height - screenCenter.y;
				var screenMax = mainCamera.WorldToScreenPoint (b.max);
				screenMax.y = Screen.height - screenMax.y;
				// This is the half extent from the center to the max corner, and doubling it gives
				// the full size: a center x of 100 and a max x of 150 give a width of 100.
				var sz = new Vector2 (screenMax.x - screenCenter.x, screenCenter.y - screenMax.y);
				sz *= 2;

				var rect = new Rect (screenCenter.x - sz.x * 0.5f, screenCenter.y - sz.y * 0.5f, sz.x, sz.y);

				// A 30-unit field fills the rect at this scale: a rect 60 pixels tall gives a
				// scale of 2, so the rect's x, y and width are divided by 2 to cancel the matrix.
				var scale = rect.height / 30;

				var mat = Matrix4x4.identity;
				mat.SetTRS (new Vector3 (0, 0, 0), Quaternion.identity, new Vector3 (scale, scale, 1));
				GUI.matrix = mat;
				GUI.color = Color.white;
				var str = GUI.TextField (new Rect (rect.x / scale, rect.y / scale, rect.width / scale, 30), label.text, style);
				// The matrix is reset so that later GUI drawing is not scaled.
				GUI.matrix = Matrix4x4.identity;

		//限制长度
				if (label.text != str) {
						if (limit > 0) {
								label.text = FixName (str);
						} else {
								label.text = str;
						}
				}
		}

		/// <summary>
		/// Returns the longest prefix whose weighted length fits limit. Each character counts as
		/// its UTF-8 byte count, except 3-byte characters, which count as 2: with limit 5, "ab中文"
		/// gives 1+1+2=4, then 6 is over the limit, so the result is "ab中".
		/// </summary>
		string FixName (string data)
		{
				string newData = string.Empty;
				var length = 0;

				for (int i = 0; i < data.Length; i++) {
						var byteCount = Encoding.UTF8.GetByteCount (new char[]{data [i]});
						if (byteCount == 3) {
								byteCount = 2;
						}
						length += byteCount;

						if (length <= limit) {
								newData += data [i];
						} else {
								break;
						}
				}


				return newData;
		}
	}
}
