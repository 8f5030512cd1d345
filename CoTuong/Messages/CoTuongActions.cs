/*
 * Numeric type codes set by the start, move and change-turn game actions.
 */
namespace CoTuong.Messages
{
    public class CoTuongActions
    {
        public const int GameStart = 100;
        public const int Move = 101;
        public const int ChangeTurn = 102;
    }
}
