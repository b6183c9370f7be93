using System;

/// <summary>
/// Slot machine panel opened from the results screen. Its GameObject name must contain
/// "Slotmachine", which AudioEvents checks.
/// </summary>
public class SlotmachineGui : MenuPanel
{
    public static Action onVendingMachineRolling;
    public static Action onVendingMachineEnd;
}
