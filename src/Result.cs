/// <summary>
/// Status codes. OK and its six aliases are 0, the error codes run from -1 to -15, and ERR_HANDLED
/// is the only positive value, 1.
/// </summary>
public enum Result
{
	OK = 0,  //成功
	SUCCESS = OK, SUCCEED = OK, Success = OK, SUCCEEDED = OK, ERR_SUCCEED = OK, ApiNone = OK,
	/// <summary>
	/// ~0 flips every bit of zero, which gives -1 in this int-based enum.
	/// </summary>
	ERR_UNKNOWN = ~0, //unknown error
	ERR_NOT_FOUND = -2, //連線異常
    ERR_TIMEOUT = -3,
	ERR_INVALID_SESSION = -4, //帳號異常
	ERR_INCORRECT_DATA = -5, //資料異常
	ERR_DB_FAILED = -6, //系統異常
	ERR_REQUEST_FAILED = -7,
	ERR_INVALID_TOKEN = -8,

    ERR_INVALID_RECEIPT = -10,
    ERR_RECEIPT_PAID = -11,
	ERR_TOKEN_DUPLICATED = -12,
	ERR_INVALID_REQUEST = -13,
	ERR_INVALID_VERSION = -14,
	ERR_MAINTENANCE = -15,
	ERR_HANDLED = 1,
}
