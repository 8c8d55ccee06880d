// Stand-in for Unity's Renderer (UnityEngine): enabled flag and material (per-renderer copy on first read, as Unity does).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material m_Material;
		Material instance;

		public Material material
		{
			get
			{
				if (m_Material != null && !ReferenceEquals(m_Material, instance))
				{
					instance = new Material(m_Material);
					instance.name = m_Material.name + " (Instance)";
					m_Material = instance;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}
}
