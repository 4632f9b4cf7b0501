/*
 * Supported languages, where English is 0, the default for an unset field.
 */
using UnityEngine;


[System.Serializable]
public enum Language
{
    English,
    French,
    German ,
    Spanish,
    Russian,
    Indonesian,
    Vietnamese,
    Thai,
    Korean,
    Chinese
}
