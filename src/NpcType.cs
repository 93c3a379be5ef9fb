/*
 * Two kinds of non-player character; Customer is the zero default.
 */
namespace MilkTea
{
    public enum NpcType
    {
        Customer,
        Staff,
    }
}
