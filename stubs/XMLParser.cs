// Stands in for the outside XML parser that the sprite and animation scripts read their sheets with; built on System.Xml.
using System.Collections;
using System.Xml;

public class XMLParser
{
	public XMLNode Parse(string content)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(content);
		return new XMLNode(document);
	}
}

// A node maps each child tag name to the list of those children, and "_text" to its text.
public class XMLNode : Hashtable
{
	public XMLNode(XmlNode node)
	{
		this["_text"] = node.InnerText;
		foreach (XmlNode child in node.ChildNodes)
		{
			if (!(child is XmlElement))
				continue;
			if (this[child.Name] == null)
				this[child.Name] = new XMLNodeList();
			((XMLNodeList)this[child.Name]).Add(new XMLNode(child));
		}
	}

	// A path alternates names and indices: "Animation>0>AnimationClip".
	private object Find(string path)
	{
		object found = this;
		foreach (string step in path.Split('>'))
			found = found is XMLNodeList ? ((XMLNodeList)found)[int.Parse(step)] : ((XMLNode)found)[step];
		return found;
	}

	public XMLNodeList GetNodeList(string path) { return (XMLNodeList)Find(path); }

	public string GetValue(string path) { return (string)Find(path); }
}

public class XMLNodeList : ArrayList { }
