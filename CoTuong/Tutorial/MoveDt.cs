namespace CoTuong.Tutorial
{
    public class MoveDt
    {
        /// <summary>
        /// Vị trí đầu của quân cờ
        /// </summary>
        public int F;
        /// <summary>
        /// Vị trí đích của quân cờ
        /// </summary>
        public int T;
        /// <summary>
        /// Thời gian trở lại bàn cờ khi bị ăn
        /// </summary>
        public int Time;
        /// <summary>
        /// set true nếu là nước đi chiếu tướng
        /// </summary>
        public bool Chieu;

        /// <summary>
        /// Time defaults to 600 and Chieu to false, so an ordinary move needs only the from and to
        /// cells.
        /// </summary>
        public MoveDt(int f, int t, int time = 600, bool chieu = false)
        {
            F = f;
            T = t;
            Time = time;
            Chieu = chieu;
        }
    }
}
