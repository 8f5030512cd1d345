/*
 * Turn notice carrying three timing values: time per turn, remaining time and short time per turn.
 */
#region using

using Games.Base.Messages;
using Zero.Core;
using Zero.Core.Entities;
using Zero.Sockets.Tcp;

#endregion

namespace CoTuong.Messages
{
    public class YourCoTuongTurn : BaseGameMessage
    {
        public int TimePerTurn { get; set; }

        public int RemainTime { get; set; }

        public int ShortTimePerTurn { get; set; }
    }
}
