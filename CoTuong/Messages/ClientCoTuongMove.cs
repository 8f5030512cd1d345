/*
 * Client-side move message; its second constructor copies every field of a base move.
 */
namespace CoTuong.Messages
{
    public class ClientCoTuongMove : BaseCoTuongMove
    {
        public ClientCoTuongMove()
        {
        }

        public ClientCoTuongMove(BaseCoTuongMove m) : base(m)
        {
        }
    }
}
