/// <summary>
/// A serializable type with no fields, so its instances hold no data.
/// </summary>
[System.Serializable]
public class HBCheckPointSaveData
{
}
