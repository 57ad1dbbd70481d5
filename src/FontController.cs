/*
 * Wraps a string to a fixed width for a TextMesh and records how tall the result is. Update
 * creates a material from the font texture once a font is set and no material exists. In that same
 * step it fetches the TextMesh, so InputString only works after it has run. InputString sizes the
 * mesh from fontZoom, inserts line breaks and writes the text. OnDrawGizmos outlines the width by
 * height box.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FontController : MonoBehaviour
{
		public Font font;
		public TextMesh textMesh;
		public Material material;
	
		public float fontSize=30;
		public float fontZoom=1f;
	
		public string inputString;
		public float width;
		public float height;
		public float lineNumber;
	
		void Start ()
		{
		
		}
		void Update ()
		{
				if (material == null && font != null) {
						material = new Material (Shader.Find ("Unlit/Transparent Colored"));
						material.mainTexture = font.material.mainTexture;
						textMesh = GetComponent<TextMesh> ();
						textMesh.renderer.sharedMaterial = material;
				}

		}
		/// /////////////////////////////////////////////////////////////////
		/// /////////////////////  ////////// Auto Shape
		/// /////////////////////////////////////////////////////////////////
	
		public void InputString (string data)
		{
				inputString = data;
				fontZoom = Mathf.Clamp (fontZoom, 0.5f, 4f);
				// Worked example: fontZoom 2 gives characterSize 5 and fontSize round(30*10/5)=60,
				// so lineHeight below is 60*5*0.1=30; the line height stays near fontSize whatever
				// the zoom.
				textMesh.characterSize = 10f / fontZoom;
				textMesh.fontSize = Mathf.RoundToInt (fontSize * 10f / textMesh.characterSize);

				float lineHeight = textMesh.fontSize * textMesh.characterSize * 0.1f;
				float stepY = lineHeight;
				float currentWidth = 0f;
				string currentData = string.Empty;
				string lineData = string.Empty;
				bool isRichText = false;
				string richTextKey = string.Empty;
		
				height = stepY;
				lineNumber = 1f;
		
				for (int i = 0; i < inputString.Length; i++) {
			
						char currentChar = inputString [i];
			
						// A '<' starts a tag: it and every character up to and including '>' are
						// still appended to the text but never measured, so tags add no width.
						if (!isRichText && currentChar == '<') {
								isRichText = true;
						}
			
						if (!isRichText) {
								if (currentChar == '\n') {
										currentWidth = 0f;
										lineData = string.Empty;
										height += stepY;
										lineNumber++;
								} else if (width >= lineHeight) {
					
										CharacterInfo info;
										if (font.GetCharacterInfo (currentChar, out info)) {
												if (currentWidth + info.width > width) {
														// The break goes in before the current character, so
														// that character starts the new line and its width
														// is the first added after the reset.
														currentData += "\n";
							
														currentWidth = 0f;
														lineData = string.Empty;
														height += stepY;
														lineNumber++;
												}
										}
										currentWidth += info.width;
								}
					
						} else if (isRichText) {
								richTextKey += currentChar;
								if (currentChar == '>') {
										isRichText = false;
										richTextKey = string.Empty;
								}
						}
			
						currentData += currentChar;
						lineData += currentChar;
				}
				textMesh.text = currentData;
		}
		/// /////////////////////////////////////////////////////////////////
		/// /////////////////////  ////////// Debug
		/// /////////////////////////////////////////////////////////////////
		void OnDrawGizmos ()
		{
				// This uses the same formula as InputString, so the box appears exactly when
				// wrapping is active, and only for an UpperLeft anchor.
				float lineHeight = textMesh ? textMesh.fontSize * textMesh.characterSize * 0.1f : 0f;
				if (textMesh && width >= lineHeight) {
						Gizmos.color = Color.magenta;
						if (textMesh.anchor == TextAnchor.UpperLeft) {
				float maxWidth = width *transform.lossyScale.x;
								float maxHeight = height *transform.lossyScale.y;
								Gizmos.DrawLine (transform.position, transform.position + transform.right * maxWidth);
								Gizmos.DrawLine (transform.position - transform.up * maxHeight, transform.position - transform.up * maxHeight + transform.right * maxWidth);
								Gizmos.DrawLine (transform.position, transform.position - transform.up * maxHeight);
								Gizmos.DrawLine (transform.position + transform.right * maxWidth, transform.position - transform.up * maxHeight + transform.right * maxWidth);
						}
				}
		}
}
