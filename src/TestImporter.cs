/*
 * Parses the assigned text asset at start and logs the "简介" cell of row index 3.
 */
using UnityEngine;
using Com.Data.Xml;

public class TestImporter : MonoBehaviour
{
	public XMLData xmlData;
    public TextAsset text;

	public void Start()
	{
        xmlData = XMLDataImporter.ParseXml(text.text);

        Debug.Log(xmlData.GetValue(3, "简介"));
    }
}
