/*
 * User settings as XML-serializable data: XmlSerializer writes the public fields and read/write
 * properties, and needs the parameterless constructors to rebuild them. Nested objects start
 * non-null, so a fresh file can be filled in without allocating them.
 */
using System;
using System.Xml.Serialization;

[System.Serializable]
public class PublicSettingsFile{

	public int VSyncMode = 3;

	public CurrentQualityProperties CurrentQualityProperties = new CurrentQualityProperties();

	public InputSettings InputSettings = new InputSettings();

    public PublicSettingsFile() 
	{
	}

	public int ScreenWidth {	get; set;	}

	public int ScreenHeight {	get; set;	}

	public bool UseFullScreen {	get; set;	}

	public string SavedLanguage {	get; set;	}

	public bool ShowSubtitles {	get; set;	}

	public float MusicVolume {	get; set;	}

	public float SFXVolume {	get; set;	}

	public float VoiceVolume {	get; set;	}

	public float LookAroundSpeed {	get; set;	}

	public float Brightness {	get; set;	}
		
	public string GameQuality {	get; set;	}
}

/// <summary>
/// Per-option quality values stored inside the settings file.
/// </summary>
public class CurrentQualityProperties{

	public CurrentQualityProperties() {}	

	public int	ShadowQuality {	get; set;	}

	public int	TextureQuality {get; set;	}

	public bool AnisotropicFiltering {	get; set;	}

	public bool Antialiasing {	get; set;	}

	public int SSAO {	get; set;	}
}
