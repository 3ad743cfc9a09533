/// <summary>
/// String constants naming saved values for truck and flashlight state.
/// </summary>
public static class SaveKeys
{
    public const string TRUCK_POSITION = "TruckPosition";
    public const string FLASHLIGHT_POSITION = "FlashLightPosition";
    public const string FLASHLIGHT_IN_HAND = "FlashLightInHand";
}
