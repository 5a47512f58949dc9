using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ship types, one for each skin; index 0 is the basic skin.
/// </summary>
[CreateAssetMenu]
public class ShipStore : ScriptableObject
{
    public List<ShipType> shipTypes;
}
