/*
 * Four states a machine can be in; None is the zero default.
 */
namespace MilkTea
{
    public enum MachineState
    {
        None,
        Calling,
        Waiting,
        Working,
    }
}
