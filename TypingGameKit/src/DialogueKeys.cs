/// <summary>
/// Groups string constants: four conversation names, then four index-variable names in the same
/// conversation order, so each name pairs with the variable four lines below it.
/// </summary>
public static class DialogueKeys 
{
    public const string MIKE_COOKING_CONVERSATION = "Mike Cooking";
    public const string BOARD_GAME_SEQ = "Board Game Seq";
    public const string MIKE_RIZZ_CONVO = "Rizz Seq";
    public const string HIKER_CONVO = "Hiker at door seq";
    public const string MIKE_COOKING_CONVO_VARIABLE = "MikeCookingConvoIndex";
    public const string BOARD_GAME_CONVO_INDEX  = "BoardGameConvoIndex";
    public const string MIKE_RIZZ_SEQ_INDEX = "MikeRizzSeqIndex";
    public const string HIKER_CONVO_INDEX = "HikerConvoIndex";
}
