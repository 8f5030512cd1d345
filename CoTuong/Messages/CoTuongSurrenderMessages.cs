/*
 * Message types for surrendering: a request naming the opponent, a client variant built by copying
 * a base request, and a response with an error code and agree flag. There is also a confirmation
 * carrying the agree flag and opponent, and a confirmation reply with only an error code.
 * CoTuongSurrenderMessages itself has no members.
 */
#region using

using Games.Base.Client;
using Games.Base.Data;
using Games.Base.Messages;
using Zero.Core;
using Zero.Core.Entities;
using Zero.Debugging;
using Zero.Sockets.Tcp;

#endregion

namespace CoTuong.Messages
{
    class CoTuongSurrenderMessages
    {
    }

    #region surrender

    public class BaseCoTuongSurrenderRequest : BaseGameMessage
    {
        public BaseCoTuongSurrenderRequest() { }

        /// <summary>
        /// Copies both the sender id and the opponent id from the given request.
        /// </summary>
        public BaseCoTuongSurrenderRequest(BaseCoTuongSurrenderRequest m)
        {
            SenderId = m.SenderId;
            OpponentId = m.OpponentId;
        }

        public long OpponentId { get; set; }
    }

    public class ClientCoTuongSurrenderRequest : BaseCoTuongSurrenderRequest
    {
        public ClientCoTuongSurrenderRequest() { }
        public ClientCoTuongSurrenderRequest(BaseCoTuongSurrenderRequest m) : base(m) { }
    }

    public class CoTuongSurrenderResponse : BaseGameMessage
    {
        public int Error { get; set; }

        public bool Agree { get; set; }
    }

    public class CoTuongSurrenderConfirm : BaseGameMessage
    {
        public bool Agree { get; set; }
        public long OpponentId { get; set; }
    }

    public class CoTuongSurrenderConfirmResponse : BaseGameMessage
    {
        public int Error { get; set; }
    }

    #endregion
}
