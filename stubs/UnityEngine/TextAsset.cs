// Stand-in for Unity's TextAsset (UnityEngine): a file's text and bytes.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		public string text { get { using (var r = new StreamReader(new MemoryStream(data))) return r.ReadToEnd(); } }
	}
}
