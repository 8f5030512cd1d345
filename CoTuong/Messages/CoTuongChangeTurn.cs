/*
 * Announces whose turn it now is; PlayersPart runs the TimePerTurn bar while RemainTime is above
 * zero, otherwise ShortTimePerTurn.
 */
using Games.Base.Messages;

namespace CoTuong.Messages
{
    public class CoTuongChangeTurn : BaseGameMessage
    {
        public long UserId { get; set; }

        public int TimePerTurn { get; set; }

        public int RemainTime { get; set; }

        public int ShortTimePerTurn { get; set; }
    }
}
