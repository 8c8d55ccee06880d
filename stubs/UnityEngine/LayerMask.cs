// Stand-in for Unity's LayerMask (UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Only these names resolve in this stub; Unity also resolves layers named in the project's
		/// tag and layer settings.
		/// </summary>
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Background", 8 },
		};
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int v) { LayerMask m = new LayerMask(); m.mask = v; return m; }
		public static int NameToLayer(string name) { int l; return name != null && layers.TryGetValue(name, out l) ? l : -1; }
	}
}
