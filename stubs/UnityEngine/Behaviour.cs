// Stand-in for Unity's Behaviour (UnityEngine): a component that can be enabled or disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] bool on = true;

		// On a MonoBehaviour, OnEnable/OnDisable follow when the object is active.
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour b) EngineHost.Refresh(b);
			}
		}
	}
}
