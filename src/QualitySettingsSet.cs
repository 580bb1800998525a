/*
 * Serializable bundle of quality options identified by setID; the constructor copies all six
 * arguments into the matching public fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class QualitySettingsSet
{
    public int setID;
    public int shadowQuality;
	public int textureQuality;
	public bool anisotropicFiltering;
    public bool antialiasing;
	public int ssao;

    public QualitySettingsSet(int setID, int shadowQuality,int textureQuality,bool anisotropicFiltering, bool antialiasing, int ssao)
    {
        this.setID = setID;
        this.shadowQuality = shadowQuality;
        this.textureQuality = textureQuality;
        this.anisotropicFiltering = anisotropicFiltering;
        this.antialiasing = antialiasing;
        this.ssao = ssao;
    }
}
