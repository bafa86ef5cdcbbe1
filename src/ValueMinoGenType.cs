using UnityEngine;

/// <summary>
/// Non-generic subclass so Unity can attach the MinoGenType selector as a component.
/// </summary>
class ValueMinoGenType : ValueEnum<TetrisModel.MinoGenType>
{
}
