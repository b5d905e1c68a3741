/// <summary>
/// String keys and values held as constants, grouped by purpose under comments and name prefixes.
/// Each value in this class is distinct, so looking one up by value finds a single constant; one
/// value, "ajHs", is also CTrans.SET_HIGH_SCORE.
/// </summary>
public class NTrans
{
    public const string SUCCESS = "s";
    public const string FAIL = "f";
    public const string FAIL_REASON = "fR";
    public const string ERROR_NUMBER = "eN";
    public const string ERROR_STRING = "eS";
    public const string NEW_CLIENT_AVAILABLE = "ncA";
    public const string SECURITY_ERROR = "sEr";
    public const string SECURITY_ERROR_CODE = "sErC";
    public const string SECRET = "xsx";
    public const string SERVER_MAINT = "sMa";
   
    /// <summary>
    /// Because these are const, their values are copied into the code that uses them when that code
    /// compiles, so changing a value only reaches callers that are rebuilt.
    /// </summary>
    public const string BINARY = "b";
    public const string JSON = "j";
    public const string DATA = "d";
    public const string COMMAND = "c";
    public const string KEY = "k";
    public const string RESULT = "r";
    public const string TIMESTAMP = "ts";
    public const string QUERY_ID = "qId";
    public const string CLIENT_VERSION = "cCv";
    public const string DEVICE_TYPE = "dTy";
    

    /// <summary>
    /// Every in-app purchase value begins with "iap".
    /// </summary>
    public const string IAPP_PRODUCT_ID = "iapPd";
    public const string IAPP_TRANSACTION_ID = "iapTid";
    public const string IAPP_ITEM_ID = "iapIid";
    public const string IAPP_RECEIPT = "iapR";
    public const string IAPP_SANDBOX = "iapS";
    public const string IAPP_PAST_SUCCESS = "iapPs";
    public const string IAPP_ERROR_CODE = "iapEc";
    public const string IAPP_APPLE_ERROR = "iapAe";
    public const string IAPP_HTTP_ERROR = "iapE";
    public const string IAPP_PLAYER_NAME_ERROR = "iapNe";
    public const string IAPP_GENERIC_ERROR = "iapGe";

    //AnimalJam
    public const string ANIMALJAM_USERNAME = "ajUsr";
    public const string ANIMALJAM_PASSWORD = "ajPss";
    public const string ANIMALJAM_AUTHTOKEN = "ajAuTk";
    public const string ANIMALJAM_DEVICE = "ajDev";
    public const string ANIMALJAM_USERID = "ajUid";
    public const string ANIMALJAM_SG_USERID = "ajsgUid";
    public const string ANIMALJAM_HIGHSCORE = "ajHs";
    public const string ANIMALJAM_HIGHSCORE_METADATA = "ajHsMd";
    public const string ANIMALJAM_BUDDY_LIST = "ajBl";
    public const string ANIMALJAM_BUDDY_NAME = "ajBn";
    public const string ANIMALJAM_BUDDY_USERID = "ajBuId";
    public const string ANIMALJAM_BUDDY_HIGHSCORE = "ajBhs";
    public const string ANIMALJAM_MY_RANKING = "ajMyR";
    public const string ANIMALJAM_LEADERBOARD = "ajLb";
    public const string ANIMALJAM_MOBILE_FLAGS = "ajMf";
    public const string ANIMALJAM_GRANT_AMOUNT = "ajgA";
	/// <summary>
	/// Both metrics values begin with "me", the value of CTrans.METRICS.
	/// </summary>
	public const string METRICS_BATCH = "meB";
	public const string METRICS_SESSION = "meS";

    //AJ+3
	public const string ANIMALJAM_USER_JOEY_UNLOCKED = "ajUJU";
	public const string ANIMALJAM_JOEY_UNLOCKED = "ajJU";
	/// <summary>
	/// Unlike the other values in this group, these three lack the "aj" prefix.
	/// </summary>
	public const string ANIMALJAM_TIME_LEFT_SECONDS = "tlS";
	public const string ANIMALJAM_TRANSFERRED_GEMS = "tdG";
	public const string ANIMALJAM_TRANSFERABLE_GEMS = "trG";

    public const string GAME_MODE = "gm";
	/// <summary>
	/// Both mode values begin with "gm", the value of GAME_MODE itself.
	/// </summary>
	public const string GAME_MODE_JUMP = "gmJu";
	public const string GAME_MODE_SURVIVOR = "gmSu";
	
    public const string LEADERBOARD_EPOCH = "lde";
	/// <summary>
	/// Likewise, both epoch values extend the LEADERBOARD_EPOCH value "lde".
	/// </summary>
	public const string LEADERBOARD_EPOCH_FOREVER = "ldeF";
	public const string LEADERBOARD_EPOCH_WEEKLY = "ldeW";

}
