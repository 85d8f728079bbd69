/*
 * Holds one category, key and value triple serialized as XML attributes; the parameterless
 * constructor lets XmlSerializer create instances.
 */
using System.Xml.Serialization;

namespace Milanor.WebUI
{
	public class XmlResourceNode
	{
		[XmlAttribute("Cat")]
		public string Cat;

		[XmlAttribute("Key")]
		public string Key;

		[XmlAttribute("Value")]
		public string Value;

		public XmlResourceNode()
		{
		}

		public XmlResourceNode(string cat, string key, string value)
		{
			this.Cat=cat;
			this.Key=key;
			this.Value=value;
		}
	}
}
