/*
 * Message types for offering a draw: a request naming the opponent, a response and a confirmation
 * that carry Agree, and a confirmation response that carries an error code.
 */
using Games.Base.Messages;

namespace CoTuong.Messages
{
    class CoTuongDrawMessages
    {
    }

    public class BaseCoTuongDrawRequest : BaseGameMessage
    {
        public long OpponentId { get; set; }
    }

    public class ClientCoTuongDrawRequest : BaseCoTuongDrawRequest
    {
        public ClientCoTuongDrawRequest()
        {
            
        }

        public ClientCoTuongDrawRequest(BaseCoTuongDrawRequest m)
        {
            
        }
    }

    public class CoTuongDrawResponse : BaseGameMessage
    {
        public int Error { get; set; }

        public bool Agree { get; set; }
    }

    public class CoTuongDrawRequestConfirm : BaseGameMessage
    {
        public long OpponentId { get; set; }

        public bool Agree { get; set; }
    }

    public class CoTuongDrawRequestConfirmResponse : BaseGameMessage
    {
        public int Error { get; set; }
    }
}
