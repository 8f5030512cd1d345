/*
 * Lists the piece indices given to a player and the first player's id. The constructor sets
 * CurrentTurn to -1, starts with empty lists and sizes Users for two; both are marked Ignore.
 */
#region using

using System.Collections.Generic;
using Games.Base.Data;
using Games.Base.Messages;
using Zero.Core;

#endregion

namespace CoTuong.Messages
{
    public class YourPieces : BaseGameMessage
    {
        public YourPieces()
        {
            PieceIndexs = new List<int>();
            CurrentTurn = -1;
            Users = new List<User>(2);
        }

        public List<int> PieceIndexs { get; set; }

        public long FirstPlayer { get; set; }

        [Ignore]
        public int CurrentTurn { get; set; }

        [Ignore]
        public List<User> Users { get; set; }
    }
}
