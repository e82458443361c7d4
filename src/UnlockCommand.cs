/*
 * Task command type that GenericUnlockSet selects by type; it adds no behavior.
 */
using FluxCore.DataGenerator;
using RSG;

public class UnlockCommand : TaskCommand
{
    public UnlockCommand()
    {
    }
}
