/*
 * Four states of a unit; Idle is the zero default.
 */
namespace MilkTea
{
    public enum UnitState
    {
        Idle,
        Walk,
        Work,
        BackWork,
    }
}
