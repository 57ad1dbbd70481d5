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
				var sp1 = mainCamera.WorldToScreenPoint (b.center);
				// Screen points have y upward, while GUI rects have y downward from the top.
				sp1.y = Screen.height - sp1.y;
				var sp2 = mainCamera.WorldToScreenPoint (b.max);
				sp2.y = Screen.height - sp2.y;
				var sz = new Vector2 (sp2.x - sp1.x, sp1.y - sp2.y);
				// center-to-max is half the box, so it is doubled to get the full size.
				sz *= 2;

				var mRest = new Rect (sp1.x - sz.x * 0.5f, sp1.y - sz.y * 0.5f, sz.x, sz.y);

				// The field is laid out 30 units tall and scaled to fit, e.g. a 60 px box gives
				// scale 2.
				var scale = mRest.height / 30;

				var mat = Matrix4x4.identity;
				mat.SetTRS (new Vector3 (0, 0, 0), Quaternion.identity, new Vector3 (scale, scale, 1));
				GUI.matrix = mat;
				GUI.color = Color.white;
				var str = GUI.TextField (new Rect (mRest.x / scale, mRest.y / scale, mRest.width / scale, 30), label.text, style);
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

		string FixName (string data)
		{
				string newData = string.Empty;
				var length = 0;

				for (int i = 0; i < data.Length; i++) {
						var result = Encoding.UTF8.GetByteCount (new char[]{data [i]});
						// Three-byte UTF-8 characters count as 2; with limit 4, "ab" plus one such
						// character just fits.
						if (result == 3) {
								result = 2;
						}
						length += result;

						if (length <= limit) {
								newData += data [i];
						} else {
								break;
						}
				}


				data = newData;

				return data;
		}
	}
}
