/*
 * Combinable flags; All is Ingredient, Process and Wrap together, value 7.
 */
using System;

namespace MilkTea
{
    [Flags]
    public enum WorkArea
    {
        None = 0,
        Ingredient = 1,
        Process = 2,
        Wrap = 4,
        All = Ingredient | Process | Wrap,
    }
}
