/*
 * One parsed biography row; CharacterDatabase stores these by character identifier.
 */
using UnityEngine;

public class CharacterBiographyData
{
    public string displayName;
    public string bio;
    public string ratingDesc;
    public string ratingValue;
    public string fact;
}
