/*
 * Holds two Transform references; Serializable lets Unity serialize its public fields.
 */
using System;
using UnityScript.Lang;

[System.Serializable]
public class SpawnObject
{
    /// <summary>
    /// The @ prefix lets the keyword object serve as a field name.
    /// </summary>
    public UnityEngine.Transform @object;
    public UnityEngine.Transform objectTransform;
}
