/*
 * Role of a user at the table: guest, viewing or playing.
 */
#region usings


#endregion

namespace CoTuong
{
    public enum PlayerState
    {
        Guest,
        Viewing,
        Playing
    }
}
