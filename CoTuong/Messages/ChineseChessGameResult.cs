/*
 * Extends the shared game result with each player's draw request, the winning slot, a draw flag,
 * and ranks before and after the game.
 */
using System.Collections.Generic;
using Games.Base.Data;

namespace CoTuong.Messages
{
    public class ChineseChessGameResult : GameResult
    {
        /// <summary>
        /// Every per-player list starts with two entries, one for each of the two players, and
        /// Users starts at -1 for no user.
        /// </summary>
        public ChineseChessGameResult()
        {
            RequestDraw = new List<bool> {false, false};
            Quitters = new List<bool> { false, false };
            Money = new List<long>{ 0, 0 };
            Users = new List<int>{ -1, -1 };
            Experiences = new List<int>{ 0, 0 };
            BeforeRanks = new List<int>{ 0, 0 };
            AfterRanks = new List<int>{ 0, 0 };
        }

        public List<bool> RequestDraw { get; set; }
            
        public int Winner { get; set; }

        public bool IsDraw { get; set; }

        public List<int> BeforeRanks { get; set; }

        public List<int> AfterRanks { get; set; }
    }
}
