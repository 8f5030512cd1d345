/*
 * Move message variant that can be built from a BaseCoTuongMove, which it passes to the base copy
 * constructor.
 */
#region using

using Games.Base.Messages;

#endregion

namespace CoTuong.Messages
{
    public class ServerCoTuongMove : BaseCoTuongMove
    {
        public ServerCoTuongMove()
        {
        }

        public ServerCoTuongMove(BaseCoTuongMove m) : base(m)
        {
        }
    }
}
