/*
 * Result codes for moves and game events; BanCoController draws a check effect for CheckMate and
 * toasts InvalidMove, NotYourTurn, StillBeingCheckedMate, MoveToDie and
 * GeneralCanNotFaceEachOther.
 */
namespace CoTuong.Messages
{
    public static class CoTuongGameError
    {
        public const int NotYourTurn = 10001;
        public const int CheckMate = 400;
        public const int EatPiece = 401;
        public const int Draw = 402;
        public const int CanNotDraw = 403;
        public const int Surrended = 404;
        public const int InvalidMove = -400;
        public const int FirstMoveMustBeWhitePiece = -401;
        public const int GeneralCanNotFaceEachOther = -402;
        public const int MoveToDie = -403;
        public const int StillBeingCheckedMate = -408;
        /// <summary>
        /// The remaining four are static fields rather than constants, so they cannot serve as
        /// switch case labels.
        /// </summary>
        public static int MustWaitToPlay = 405;
        public static int SlotIsNotAvailable = -404;
        public static int LoiDaiNotFound = -405;
        public static int NotEnoughExp = -409;
    }
}
