/// <summary>
/// Scene names gathered in one static class, so callers read these fields instead of repeating the
/// literals. A scene rename then means changing only its value here.
/// </summary>
public static class SceneNameKeys {
    public static string DISCLAIMER_SCENE = "Disclaimer";
    public static string MAIN_MENU_SCENE = "MainMenu";
    public static string OFFICE_SCENE = "OfficeLayout";
    public static string PARKING_SCENE = "ParkingLotScene";
    public static string ROAD_TRIP_LOOP_SCENE = "RoadTripLoop";
    public static string PIZZERIA_SCENE = "Pizzeria";
    public static string CABIN_SCENE = "CabinScene";
    public static string CABIN_DARK_SCENE = "CabinSceneDark";
    public static string EPILOGUE_SCENE = "EpilogueEndGame";
    public static string CREDITS_SCENE = "CreditsScene";
}
