/*
 * Logs a glyph's vertex rectangle at seven font sizes, once each time isDebug is switched on, in
 * edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Test : MonoBehaviour
{
		public bool isDebug;
		public Font font;
	  
		void DebugChar (char c, Font font, int size)
		{
				// The character is first requested into the font texture at this size, so that
				// GetCharacterInfo for the same size can find it.
				font.RequestCharactersInTexture (c + string.Empty, size);
				CharacterInfo info;
				if (font.GetCharacterInfo (c, out info, size)) {
						Debug.Log (c + " " + size
				           + "     <color=#00C691>x : </color>" + info.vert.x
				           + " <color=#00C691>y : </color>" + info.vert.y
				           + " <color=#00C691>width : </color>" + info.vert.width
				           + " <color=#00C691>height : </color>" + info.vert.height
				           + " <color=#00C691>xMin : </color>" + info.vert.xMin
				           + " <color=#00C691>yMin : </color>" + info.vert.yMin
				           + " <color=#00C691>yMin : </color>" + info.vert.yMin
				           + " <color=#00C691>yMax : </color>" + info.vert.yMax);
				}
		}
		void Start ()
		{
		}

		void Update ()
		{
				if (isDebug) {
						// This is cleared at once so the logging runs a single time per toggle
						// instead of every frame.
						isDebug = false;

						string tesString = "我";
						DebugChar (tesString [0], font, 10);
						DebugChar (tesString [0], font, 20);
						DebugChar (tesString [0], font, 30);
						DebugChar (tesString [0], font, 40);
						DebugChar (tesString [0], font, 50);
						DebugChar (tesString [0], font, 80);
						DebugChar (tesString [0], font, 120);
				}
		}
}
