// Stand-in for the Xft plug-in's XWeaponTrail: shown after Activate, fades out after StopSmoothly.
using UnityEngine;

namespace Xft
{
	public class XWeaponTrail : MonoBehaviour
	{
		public bool Inited { get; private set; }
		public bool Activated { get; private set; }
		public bool Fading { get; private set; }
		float fadeLeft;

		public void Init()
		{
			Inited = true;
		}

		public void Activate()
		{
			Activated = true;
			Fading = false;
		}

		public void StopSmoothly(float fadeTime)
		{
			Fading = Activated;
			fadeLeft = fadeTime;
		}

		void Update()
		{
			if (!Fading) return;
			fadeLeft -= Time.deltaTime;
			if (fadeLeft <= 0f) Activated = Fading = false;
		}
	}
}
