/// <summary>
/// Command codes kept as string constants; SET_HIGH_SCORE has the same value, "ajHs", as
/// NTrans.ANIMALJAM_HIGHSCORE, so the value alone does not tell which one is meant.
/// </summary>
public class CTrans
{ 
    public const string AUTHENTICATE = "ajAu";
    public const string GET_BUDDIES = "ajGb";
    public const string GRANT_GEMS = "ajGm";
    public const string CONFIRM_APPSTORE_RECEIPT = "ajCr";
    public const string SET_HIGH_SCORE = "ajHs";
    public const string GET_LEADERBOARD = "ajGlb";

    //AJ+3
    public const string GRANT_JOEY = "ajJo";
    public const string PING = "pi";
    public const string GET_JOEY_UNLOCKED = "ajGju";
	public const string METRICS = "me";
} 
