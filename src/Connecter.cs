using UnityEngine;
using System.Reflection;

public class Connecter : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
    // Update is called once per frame
    void Update () {
	
	}
    /// <summary>
    /// Connects if required.
    /// </summary>
    /// <param name="script">Script.</param>
    /// <param name="target">Target.</param>
    /// <param name="source">Source.</param>
    public static void ConnectIfRequired(MonoBehaviour script, Transform target, string source)
    {
        if (target == null)
        {
            Debug.LogWarning(source + "Appear to disconnected");
            // The field name is source with its first letter lowered, so "HealthBar" sets field
            // "healthBar" to the child Transform found at path "HealthBar".
            string fieldName = char.ToLowerInvariant(source[0]) + source.Substring(1);

            FieldInfo field = script.GetType().GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            Transform relatedObject = script.transform.Find(source);
            field.SetValue(script, relatedObject);
        }
    }
}
