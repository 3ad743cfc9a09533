/// <summary>
/// Collects string key constants, which the comments group into blockers, sequences, reminders,
/// quick actions and chat texts. An identifier's wording does not always match its value, and only
/// the value reaches any lookup, so changing a value changes the key while renaming a constant does
/// not.
/// </summary>
public static class LocalizationKeys {

    /// <summary>
    /// The first three values share the ep5_ prefix and a lower-case style, unlike the PascalCase
    /// values that follow.
    /// </summary>
    public const string EP5_SUBS = "ep5_subs" ;
    public const string EP5_CONTROLS = "ep5_controls";
    public const string EP5_CHATS = "ep5_chats";
    public const string OVEN_COOKING = "OvenCooking";
    public const string CASSEROLE_FISHES = "CasseroleFishes";
    public const string DID_NOT_GO_THERE = "DidNotGoThere";
    public const string MADE_MESS = "MadeMess";
    public const string TV_SHOW_EAT = "TVShowEat";
    public const string GRAB_PLATE = "GrabPlate";
    public const string DONE_WITH_IT = "DoneWithIt";
    public const string SHOW_WAS_ON = "ShowWasOn";
    public const string THROW_IN_FISHES = "ThrowInFishes";
    public const string THROW_IN_MARINADE = "ThrowInMarinade";
    public const string THROW_IN_VEGGIES = "ThrowInVeggies";
    /// <summary>
    /// Holds ThrowInIngredients, which is shorter than the identifier suggests; the value, not the
    /// name, is what reaches any lookup.
    /// </summary>
    public const string THROW_IN_MARINADE_INGREDIENTS = "ThrowInIngredients";
    /// <summary>
    /// Likewise stores MissingIngredient without the MARINADE part of its identifier.
    /// </summary>
    public const string MARINADE_MISSING_INGREDIENT = "MissingIngredient";

    // Sequence Blockers
    public const string HANDS_FULL = "HandsFull";

    // Sequences
    public const string HAD_TO_GET_JENGA = "GetJenga";
    /// <summary>
    /// The value drops words from the identifier: GetOuija for HAD_TO_GET_OUIJA, as GetJenga does
    /// above.
    /// </summary>
    public const string HAD_TO_GET_OUIJA = "GetOuija";
    public const string TURN_OFF_LIGHT = "TurnOffLight";
    public const string COULDNT_SLEEP_KNOCKS = "CouldntSleepKnocks";
    public const string MIKE_IN_ROOM = "MikeInRoom";
    public const string FREEZING_COLD = "FreezingCold";
    public const string BED_LOCK_DOOR = "BedLockDoor";
    public const string BEDROOM_DOOR = "BedroomDoor";
    public const string SOMEONE_AT_DOOR = "SomeoneAtTheDoor";
    public const string REALIZE_SOMEONE_AT_DOOR = "RealizeSomeoneOut";
    public const string NOT_SAFE_TO_OPEN_DOOR = "NotSafeOpenDoor";
    public const string CALL_FOR_HELP = "CallForHelp";
    public const string TEXT_RICK = "TextRick";
    public const string UNEASY = "Uneasy";
    public const string GHOSTS = "Ghosts";
    /// <summary>
    /// The three basketball values differ only in their trailing digit, so each one names a
    /// separate entry.
    /// </summary>
    public const string BASKETBALL_SUB_1 = "BasketballSub1";
    public const string BASKETBALL_SUB_2 = "BasketballSub2";
    public const string BASKETBALL_SUB_3 = "BasketballSub3";
    public const string MISSED_TURN = "MissedTurn";
    public const string GETTING_SLEEP = "GettingSleep";
    public const string MAN_IRRELEVANT = "ManIrrelevant";
    /// <summary>
    /// GetSomeSleep is a separate value from GettingSleep, two lines above, despite the similar
    /// identifiers.
    /// </summary>
    public const string GETTING_SOME_SLEEP = "GetSomeSleep";
    public const string MIKE_TV = "MikeTV";
    public const string PULL_GARAGE = "PullGarage";
    public const string FELL_OFF = "FellOff";
    public const string WOODBURY_ANYMORE = "WoodburyAnymore";

    // Player Reminders
    public const string THROW = "Throw";
    /// <summary>
    /// THROWUSE has no separator between its words, unlike the other reminder identifiers.
    /// </summary>
    public const string THROWUSE = "ThrowUse";
    public const string GET_UP = "GetUp";
    public const string JENGA_SELECT = "JengaSelect";
    public const string JENGA_DRAG = "JengaDrag";
    public const string JENGA_LEAN = "JengaLean";
    public const string SIT = "Sit";
    public const string SLEEP = "Sleep";
    public const string STAND = "Stand";
    public const string CROUCH = "Crouch";

    // Quick Actions
    public const string CAST = "Cast";
    /// <summary>
    /// These variants extend the Cast value by appending GetUp, then Bait.
    /// </summary>
    public const string CAST_GET_UP = "CastGetUp";
    public const string CAST_GET_UP_BAIT = "CastGetUpBait";
    public const string THROW_BAIT = "ThowBait";
    /// <summary>
    /// The value shortens the identifier to DontSound.
    /// </summary>
    public const string DONT_MAKE_SOUNDS = "DontSound";
    public const string WALK_SLOW = "WalkSlow";

    // Chat Texts
    public const string UGH = "Ugh";
    /// <summary>
    /// SOS keeps an all-capital value, unlike the other chat keys.
    /// </summary>
    public const string SOS = "SOS";
    public const string VOICE_MSG = "VoiceMsg";
    public const string TEXT_MSG = "TextMsg";
    public const string SO_SORRY = "SoSorry";
}
