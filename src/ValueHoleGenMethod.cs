/*
 * Concrete Unity component cycling TetrisModel.HoleGenMethod values.
 */
using UnityEngine;

class ValueHoleGenMethod : ValueEnum<TetrisModel.HoleGenMethod>
{
}
