/*
 * Reads the whole XML-serialized XmlResourceNode array once in the constructor and answers lookups
 * by category and key with a linear scan over that in-memory copy. Later changes to the file are
 * not seen by an existing instance.
 */
using System.IO;
using System.Xml.Serialization;

namespace Milanor.WebUI
{
	/// <summary>
	/// 读取 XmlResourceNode 列表形式的配置文件，按 分类(Cat) + 键(Key) 取值(Value)
	/// </summary>
	public class XmlResource
	{
		private XmlResourceNode[] _nodes;

		/// <param name="file">配置文件的物理路径</param>
		/// <param name="createIfNotExists">文件不存在时是否创建一个空的配置文件</param>
		public XmlResource(string file, bool createIfNotExists)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(XmlResourceNode[]));
			// An empty array is serialized first so that the read below finds a valid document
			// instead of a missing file.
			if (createIfNotExists && !File.Exists(file))
			{
				using (FileStream fs = File.Create(file))
					serializer.Serialize(fs, new XmlResourceNode[0]);
			}
			using (FileStream fs = File.OpenRead(file))
				_nodes = (XmlResourceNode[])serializer.Deserialize(fs);
		}

		/// <summary>
		/// 取得某分类下某键的值，没有则返回 null
		/// </summary>
		public string Get(string cat, string key)
		{
			// The first node matching both cat and key wins, and string == compares ordinally and
			// case-sensitively.
			foreach (XmlResourceNode node in _nodes)
			{
				if (node.Cat == cat && node.Key == key)
					return node.Value;
			}
			return null;
		}
	}
}
