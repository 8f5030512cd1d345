/*
 * Reply to a move, with an error code, text, from and to indices, and moved and eaten piece codes.
 * Both codes start as Notfound, so an unset one reads as no piece.
 */
#region using

using System;
using Games.Base.Messages;

#endregion

namespace CoTuong.Messages
{
    #region response
    public class CoTuongMoveResponse : BaseGameMessage
    {
        public CoTuongMoveResponse()
        {
            MovedPiece = (int)BlockType.Notfound;
            EatenPiece = (int)BlockType.Notfound;
        }

        public int Error { get; set; }

        public String Text { get; set; }

        public int FromIndex { get; set; }

        public int ToIndex { get; set; }

        public int MovedPiece { get; set; }

        public int EatenPiece { get; set; }
    }

    #endregion
}
