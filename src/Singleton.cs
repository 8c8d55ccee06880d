using UnityEngine;

/// <summary>
/// Scene-wide single instance of T: the T already in the scene, else a new GameObject named after
/// T carrying it. Either way it is kept across level loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so it is looked up or made again.
			if (instance == null)
			{
				instance = (T) FindObjectOfType(typeof(T));
				if (instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					instance = singleton.AddComponent<T>();
				}
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
}
