/*
 * Message types for undo: a request naming the opponent, with client and server variants built by
 * copying a base request, and a response saying whether it was accepted. There is also a
 * confirmation with opponent and agree flag, and a reply carrying an error code.
 * CoTuongUndoMessages itself has no members.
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
    class CoTuongUndoMessages
    {
    }

    #region undo

    public class BaseCoTuongUndoRequest : BaseGameMessage
    {
        public BaseCoTuongUndoRequest() { }

        /// <summary>
        /// Copies only OpponentId; unlike the surrender request copy, the sender id is not carried
        /// over.
        /// </summary>
        public BaseCoTuongUndoRequest(BaseCoTuongUndoRequest m)
        {
            OpponentId = m.OpponentId;
        }

        public long OpponentId { get; set; }
    }

    public class ClientCoTuongUndoRequest : BaseCoTuongUndoRequest
    {
        public ClientCoTuongUndoRequest() { }
        public ClientCoTuongUndoRequest(BaseCoTuongUndoRequest m) : base(m) { }
    }

    public class ServerCoTuongUndoRequest : BaseCoTuongUndoRequest
    {
        public ServerCoTuongUndoRequest() { }
        public ServerCoTuongUndoRequest(BaseCoTuongUndoRequest m) : base(m) { }
    }

    public class CoTuongUndoResponse : BaseGameMessage
    {
        public bool Accepted { get; set; }
    }

    public class CoTuongUndoConfirm : BaseGameMessage
    {
        public long OpponentId { get; set; }

        public bool Agree { get; set; }
    }

    public class CoTuongUndoConfirmResponse : BaseGameMessage
    {
        public int Error { get; set; }
    }

    #endregion
}
