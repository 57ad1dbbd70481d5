/*
 * Turns an XML table into rows of strings. Each child of the root Data element becomes an
 * XMLDataGroup holding the inner text of its element children, in order. The first attribute of
 * each element in the first row supplies the column names. GetValue then finds a cell by row index
 * and column name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

namespace Com.Data.Xml
{
    [Serializable]
    public class XMLData
    {
        public List<string> property = new List<string>();
        public List<XMLDataGroup> group = new List<XMLDataGroup>();

        public int count { get { return group.Count; } }

        /// <summary>
        /// An unknown column name gives an empty string, while a bad row index or a row shorter
        /// than the column list throws. With property [id, name], GetValue(2, "name") returns
        /// group[2].content[1].
        /// </summary>
        public string GetValue(int index, string name)
        {
            int i = property.IndexOf(name);
            if (i == -1)
            {
                return string.Empty;
            }

            return group[index].content[i];
        }
    }

    [Serializable]
    public class XMLDataGroup
    {
        public List<string> content = new List<string>();
    }

    public static class XMLDataImporter
    {
        public static XMLData ParseTextResurouce(string path)
        {
            TextAsset asset = Resources.Load(path) as TextAsset;

            if (asset)
            {
                string text = asset.text;
                Resources.UnloadAsset(asset);
                return ParseXml(text);
            }

            Debug.LogError("Can't load resource file.");
            return null;
        }

        public static XMLData ParseXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            XmlNode dataNode = doc.SelectSingleNode("Data");
            XmlNodeList nodeList = dataNode.ChildNodes;

            XMLData data = new XMLData();
            data.property = new List<string>();
            data.group = new List<XMLDataGroup>();

            for (int i = 0; i < nodeList.Count; i++)
            {
                XMLDataGroup group = new XMLDataGroup();
                // Only element children are values; a comment between them is skipped.
                XmlNodeList grandchild = nodeList[i].SelectNodes("*");
                for (int j = 0; j < grandchild.Count; j++)
                {
                    XmlElement ele = grandchild[j] as XmlElement;
                    group.content.Add(ele.InnerText);
                }
                data.group.Add(group);
                // Column names come from the first row only, so later rows are read by position,
                // and every element in the first row must have an attribute.
                if (i == 0)
                {
                    for (int j = 0; j < grandchild.Count; j++)
                    {
                        XmlElement ele = grandchild[j] as XmlElement;
                        data.property.Add(ele.Attributes[0].Value);
                    }
                }
            }

            return data;
        }
    }
}
