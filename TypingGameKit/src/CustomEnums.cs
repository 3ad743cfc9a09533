/// <summary>
/// Declares shared enumerations for text styles, camera presets, conversations, recipes, sequences,
/// scenes, doors and seating. None of them sets explicit values, so each member's integer is its
/// zero-based position in declaration order. They hold no logic; other code stores these values or
/// switches on them.
/// </summary>
public enum TextType
{
    DialogText,
    DialogOption
}

public enum TextEffectType
{
    /// <summary>
    /// None is the first member, so it is the value of any unassigned TextEffectType field.
    /// </summary>
    None,
    Scream,
    Whisper,
}

public enum CameraFOVPreset
{
    NormalInstant,
    Normal,
    PlayingBoardGame,
    DraggingOutJenga,
    InConversation
}

public enum ConversationType
{
    CookingAndEatingConvo,
    BoardGameConvo,
    RizzConvo
}

public enum CasseroleRecipie
{
    Fish1,
    Fish2,
    Marinade,
    ChoppedVeggies,
    EmptyPlate,
    StackablePlate,
}

public enum HookMoveDirection
{
    /// <summary>
    /// None is 0, so a direction that was never set reads as None.
    /// </summary>
    None,
    Right,
    Left
}

public enum SequenceType
{
    /// <summary>
    /// NotInAnySequence is 0 and so the default for unassigned fields. Unity serializes enum fields
    /// as integers, so inserting or reordering members here shifts any stored values.
    /// </summary>
    NotInAnySequence,
    DrivingToCabin,
    OpeningLockBox,
    StockingFridge,
    TouringWithHost,
    StartAfterShower,
    Fishing,
    Cooking,
    PickingBoardGame,
    PlayingJenga,
    GoingToPlayOuija,
    PlayingOuija,
    Eating,
    PlayingHidenSeek,
    RizzSequence,
    HikerSequence,
    HostAtDoor,
    HostHittingDoor,
}


public enum ChatWindowType
{
    Group,
    Mike,
    Nora,
    Rick
}

public enum PlayerPositionInHouse
{
    NotInAnyRoom,
    InKitchen,
    InLivingRoom
}

public enum PlayerToLookAt
{
    None,
    StandingPlayer,
    SittingDiningTablePlayer,
    SittingBasementTablePlayer,
    SittingBedPlayer
}

public enum CabinSceneSequences
{
    /// <summary>
    /// StartAtStart is 0, the default for an unassigned field of this type.
    /// </summary>
    StartAtStart,
    StartOutside,
    StartInsideBeforeFridgeStocking,
    StartInsideAfterFridgeStocking,
    StartInsideBeforeHostScare,
    StartAfterHostTour,
    StartAfterShower,
    StartFishing,
    StartAfterFishing,
    StartInKitchen,
    StartInKitchenAfterOvenStart,
    StartOnDiningTableAfterOvenStart,
    StartOnBasementTableAfterOvenStart,
    StartInKitchenAfterOvenComplete,
    StartBeforeMikeJumpscare,
    StartHiding,
    StartMikeHiding,
    StartAfterCatJumpscare,
}

public enum DoorType
{
    Rotate,
    Slide,
    DoubleDoor,
    FenceDoor,
    ShedDoor,
    FridgeDoor,
    OvenDoor,
    MiniCoolerLid,
    FrontRotate,
    ShowerDoor,
    BasementStairsDoor,
}

public enum CurrentMenuCamPos
{
    CamPos1,
    CamPos2,
    CamPos3,
}

public enum DoorInteraction
{
    Open,
    Close
}

public enum SitPlaceType
{
    Couch,
    DiningTable,
    BasementTable,
    LayingBed,
    SittingBed,
}

public enum SequencesEnum
{
    OfficeScene,
    ParkingScene,
    RoadTripLoopScene,
    PizzeriaScene,
    CabinScene,
    CabinDarkScene,
    EpilogueScene,
    CreditsScene
}

public enum MarinadeRecipe
{
    GingerPaste,
    CookingOil,
    BlackPepper,
    Salt,
    ItalianSeasoning,
    Paparika,
    Yogurt,
}
