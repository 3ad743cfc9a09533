/// <summary>
/// Shared static string fields that code can read instead of repeating each literal key. They are
/// static fields rather than const, so they are read at runtime and can be reassigned like any
/// other static field.
/// </summary>
public static class PlayerPrefKeys {
    public static string MOE_PIZZA = "MoePizza";
    public static string WELCOME_TO_WOODBURY = "MainStreet";
    public static string FISHING = "Fishing";
    public static string BOARD_GAME = "BoardGame";
    public static string HIDE_SEEK = "HideAndSeek";
    public static string MIDNIGHT = "Midnight";
    public static string SOMEONE_AT_DOOR = "SomeoneAtDoor";
    public static string RICK = "Rick";
    public static string BASEMENT = "Basement";
    public static string FROM_MENU = "FromMenu";
    public static string EATING_SOUNDS = "EatingSounds";
    public static string TOILET_SOUNDS = "ToiletSounds";
    public static string START_SEQ = "StartSeq";
}
