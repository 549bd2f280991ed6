/*
 * Map play enums: the play state, four directions numbered clockwise from up at 0 with MD_MAX as
 * their count, and front and back role slots.
 */
namespace MapPlayCommonDefine
{
    public enum MapPlayState : int
    {
        None = 0,
        Play = 1,
    }

    public enum eMAP_DIR_DEFINE
    {
        MD_UP = 0,
        MD_RIGHT = 1,
        MD_DOWN = 2,
        MD_LEFT = 3,
        MD_MAX = 4,
    }

    public enum eROLE_POS : int
    {
        FRONT = 0,
        BACK = 1,
        POS_MAX = 2
    }
}
