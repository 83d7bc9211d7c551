using System.Xml;


/// <summary>
/// XmlNode extension helpers that search only the direct children of a node, not deeper
/// descendants, and return null when nothing matches.
/// </summary>
public static class TTManifestMod
{
    /// <summary>
    /// Find child node.
    /// </summary>
    static public XmlNode FindChildNode(this XmlNode parent, string name)
    {
        for (var child = parent.FirstChild; child != null; child = child.NextSibling)
        {
            if (child.Name.Equals(name))
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first child element with the given name whose namespaced attribute equals value.
    /// </summary>
    static public XmlElement FindElementWithAndroidName(this XmlNode parent, string name, string androidName, string ns, string value)
    {
        for (var child = parent.FirstChild; child != null; child = child.NextSibling)
        {
            if (child.Name.Equals(name) && child is XmlElement && ((XmlElement)child).GetAttribute(androidName, ns) == value)
            {
                return child as XmlElement;
            }
        }

        return null;
    }
}
