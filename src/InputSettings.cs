/// <summary>
/// The mouse options of the saved settings file (PublicSettingsFile); XmlSerializer needs the
/// public parameterless constructor and the public properties.
/// </summary>
[System.Serializable]
public class InputSettings{

	public InputSettings() {}

	public bool InvertXAxis {	get; set;	}

	public bool InvertYAxis {	get; set;	}
}
