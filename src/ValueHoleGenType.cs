/*
 * Concrete Unity component cycling TetrisModel.HoleGenType values.
 */
using UnityEngine;

class ValueHoleGenType : ValueEnum<TetrisModel.HoleGenType>
{
}
