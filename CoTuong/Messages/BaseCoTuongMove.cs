/*
 * Carries one Chinese-chess move between client and server: the source and target square indexes,
 * the moved and captured piece codes, an error code and text. The copy constructor copies every
 * field, so a subclass can be built from any base move.
 */
using Games.Base.Messages;

namespace CoTuong.Messages
{
    public class BaseCoTuongMove : BaseGameMessage
    {
        public BaseCoTuongMove()
        {
            // -1 marks an unset square or piece, while Error and Id keep their default of 0.
            FromIndex = ToIndex = -1;

            MovedPiece = -1;
            EatenPiece = -1;
        }

        public BaseCoTuongMove(BaseCoTuongMove m)
        {
            FromIndex = m.FromIndex;
            ToIndex = m.ToIndex;
            Error = m.Error;
            Text = m.Text;
            MovedPiece = m.MovedPiece;
            EatenPiece = m.EatenPiece;
            Id = m.Id;
            SenderId = m.SenderId;
        }

        public int Id { get; set; }

        public int FromIndex { get; set; }

        public int ToIndex { get; set; }

        public int Error { get; set; }

        public string Text { get; set; }

        public int MovedPiece { get; set; }

        public int EatenPiece { get; set; }
    }
}
