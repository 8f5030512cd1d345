/*
 * Computes candidate destination squares for Chinese chess pieces on a 9-column by 10-row board
 * stored as flat indices, where index = y * 9 + x. SuggestMoves splits the index into column and
 * row, reads the piece type from BanCo, and hands off to one per-piece routine that appends
 * targets to a shared list. The direction tables at the top drive every routine. GetColor tells
 * friend from foe by numeric BlockType ranges, so an empty square always counts as a legal target.
 * The general's palace check covers the bottom three rows only.
 */
#region using

using System.Collections.Generic;
using CoTuong.Messages;
using CoTuong.Parts;

#endregion

namespace CoTuong.Components
{
    public class CotuongHelper
    {
        /// <summary>
        /// Diagonal unit steps, used for advisor moves (one step) and for elephant moves (two
        /// steps, with the one-step square as the eye).
        /// </summary>
        private static readonly int[] CheoX = { -1, -1, 1, 1 };
        private static readonly int[] CheoY = { -1, 1, -1, 1 };
        /// <summary>
        /// Soldier steps in the order left, forward, right. Forward is always row minus one, toward
        /// row 0, whatever the piece's colour.
        /// </summary>
        private static readonly int[] TotX = { -1, 0, 1 };
        private static readonly int[] TotY = { 0, -1, 0 };

        /// <summary>
        /// Orthogonal unit steps used by the general, chariot and cannon.
        /// </summary>
        private static readonly int[] CrossX = { -1, 0, 1, 0 };
        private static readonly int[] CrossY = { 0, -1, 0, 1 };

        /// <summary>
        /// The eight L-shaped horse offsets; entry i pairs with entry i of BlockHorseX/BlockHorseY.
        /// </summary>
        private static readonly int[] HorseX = { -2, -1, 1, 2, 2, 1, -1, -2 };
        private static readonly int[] HorseY = { -1, -2, -2, -1, 1, 2, 2, 1 };

        /// <summary>
        /// Leg square for horse offset i, one step along the long axis of the jump; e.g. offset
        /// (-2,-1) is blocked at (-1,0). It lies between two on-board squares, so it is on the
        /// board whenever the target is.
        /// </summary>
        private static readonly int[] BlockHorseX = { -1, 0, 0, 1, 1, 0, 0, -1 };
        private static readonly int[] BlockHorseY = { 0, -1, -1, 0, 0, 1, 1, 0 };

        /// <summary>
        /// Bounds for the 9 columns (x 0..8) and 10 rows (y 0..9) of the flat board.
        /// </summary>
        private static bool IsValidCoord(int x, int y)
        {
            return x >= 0 && y >= 0 && x < 9 && y < 10;
        }

        /// <summary>
        /// Palace region: columns 3..5 on rows 7..9, the bottom three rows only.
        /// </summary>
        private static bool IsKingCorner(int x, int y)
        {
            return x >= 3 && x <= 5 && y >= 7 && y <= 9;
        }

        /// <summary>
        /// Returns target indices for the piece at pos, or an empty list when the type matches no
        /// case (Empty, Up, Suggest and others). Example: pos 84 gives column 84 % 9 = 3 and row 84
        /// / 9 = 9. isUp only changes the elephant and advisor limits.
        /// </summary>
        public static List<int> SuggestMoves(BanCo state, int pos, bool isUp)
        {
            var posX = pos % 9;
            var posY = pos / 9;

            var moves = new List<int>();
            var type = state.GetTypeByPos(pos);
            switch (type)
            {
                case BlockType.Tinh:
                case BlockType.TinhDen:
                    SuggestElephantMove(state, type, posX, posY, moves, isUp);
                    break;
                case BlockType.Tot:
                case BlockType.TotDen:
                    SuggestSoldierMove(state, type, posX, posY, moves);
                    break;
                case BlockType.Ma:
                case BlockType.MaDen:
                    SuggestHorseMove(state, type, posX, posY, moves);
                    break;
                case BlockType.Sy:
                case BlockType.SyDen:
                    SuggestMandarinMove(state, type, posX, posY, moves, isUp);
                    break;
                case BlockType.Xe:
                case BlockType.XeDen:
                    SuggestXeMove(state, type, posX, posY, moves);
                    break;
                case BlockType.Tuong:
                case BlockType.TuongDen:
                    SuggestBossMove(state, type, posX, posY, moves);
                    break;
                case BlockType.Phao:
                case BlockType.PhaoDen:
                    SuggestCannonMove(state, type, posX, posY, moves);
                    break;
            }
            return moves;

        }

        /// <summary>
        /// Tries a single orthogonal step kept inside the palace. The target is added when it is
        /// empty or holds the other colour, because Empty maps to None, which differs from either
        /// side.
        /// </summary>
        private static void SuggestBossMove(BanCo state, BlockType p, int posX, int posY, List<int> r)
        {
            for (int i = 0; i < CrossX.Length; i++)
            {
                var x = posX + CrossX[i];
                var y = posY + CrossY[i];
                if (IsValidCoord(x, y) && IsKingCorner(x, y))
                {
                    var pos = y * 9 + x;
                    var type = state.GetTypeByPos(pos);
                    if (GetColor(type) != GetColor(p))
                    {
                        r.Add(pos);
                    }
                }
            }
        }

        /// <summary>
        /// Slides over empty squares, adding each one. At the first occupied square (the screen) it
        /// scans onward to the next occupied square and adds it only if it is the opposing colour.
        /// Example: cannon at (1,7) moving up, with (1,6) empty, a screen at (1,5), (1,4) and (1,3)
        /// empty and an enemy at (1,2); the targets are (1,6) and (1,2).
        /// </summary>
        private static void SuggestCannonMove(BanCo state, BlockType p, int posX, int posY, List<int> r)
        {
            for (int i = 0; i < CrossX.Length; i++)
            {
                // Ten steps cover the longest line on the board; steps that fall off the board
                // fail IsValidCoord and are skipped.
                for (int j = 1; j <= 10; j++)
                {
                    var x = posX + (CrossX[i] * j);
                    var y = posY + (CrossY[i] * j);
                    if (IsValidCoord(x, y))
                    {
                        int pos = y * 9 + x;
                        var type = state.GetTypeByPos(pos);
                        if (type == BlockType.Empty)
                        {
                            r.Add(pos);
                            continue;
                        }

                        // Continues from the screen one square at a time. The first piece met ends
                        // the scan, whether or not it can be captured.
                        for (var k = j; k <= 10; k++)
                        {
                            x = x + CrossX[i];
                            y = y + CrossY[i];
                            if (IsValidCoord(x, y))
                            {
                                pos = y * 9 + x;
                                type = state.GetTypeByPos(pos);
                                var color = GetColor(type);
                                if (color != CoTuongColor.None)
                                {
                                    if (color != GetColor(p))
                                    {
                                        r.Add(pos);
                                    }
                                    break;
                                }
                            }
                        }
                        // Reached only once a screen has been found, so the direction ends here
                        // and empty squares beyond the screen are never added.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For each direction, adds empty squares and stops before a piece of its own colour, or
        /// stops after adding the first piece of the other colour.
        /// </summary>
        private static void SuggestXeMove(BanCo state, BlockType p, int posX, int posY, List<int> r)
        {
            for (int i = 0; i < CrossX.Length; i++)
            {
                for (int j = 1; j < 10; j++)
                {
                    var x = posX + CrossX[i] * j;
                    var y = posY + CrossY[i] * j;
                    if (IsValidCoord(x, y))
                    {
                        var posXy = y * 9 + x;
                        var type = state.GetTypeByPos(posXy);

                        if (GetColor(type) == GetColor(p))
                        {
                            break;
                        }
                        r.Add(posXy);
                        if (type != BlockType.Empty)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries one diagonal step. With isUp false the target must stay inside the palace; with
        /// isUp true only the board edges are checked.
        /// </summary>
        private static void SuggestMandarinMove(BanCo state, BlockType p, int posX, int posY, List<int> r, bool isUp)
        {
            for (int i = 0; i < CheoX.Length; i++)
            {
                var x = CheoX[i] + posX;
                var y = CheoY[i] + posY;
                if (ValidSy(x, y, isUp))
                {
                    var pos = (y * 9 + x);
                    var type = state.GetTypeByPos(pos);
                    if (GetColor(type) != GetColor(p))
                    {
                        r.Add(pos);
                    }
                }
            }
        }

        private static bool ValidSy(int x, int y, bool isUp)
        {
            if (isUp)
                return IsValidCoord(x, y);
            return IsKingCorner(x, y);
        }


        /// <summary>
        /// A target is added only if it is on the board, does not hold its own colour, and the leg
        /// square for that offset is empty.
        /// </summary>
        private static void SuggestHorseMove(BanCo state, BlockType p, int posX, int posY, List<int> r)
        {
            for (int i = 0; i < HorseX.Length; i++)
            {
                var x = posX + HorseX[i];
                var y = posY + HorseY[i];
                if (!IsValidCoord(x, y))
                    continue;
                var pos = y * 9 + x;
                var type = state.GetTypeByPos(pos);
                if (GetColor(p) == GetColor(type))
                {
                    continue;
                }

                var blockX = posX + BlockHorseX[i];
                var blockY = posY + BlockHorseY[i];
                var blockPos = blockY * 9 + blockX;
                if (state.GetTypeByPos(blockPos) == BlockType.Empty)
                {
                    r.Add(pos);
                }
            }
        }

        /// <summary>
        /// Before the river the soldier may only step forward; once its row is below 5 it may also
        /// step sideways. Example: at (4,6) only (4,5) is tried; at (4,4) the tries are (3,4),
        /// (4,3) and (5,4).
        /// </summary>
        private static void SuggestSoldierMove(BanCo state, BlockType p, int posX, int posY, List<int> r)
        {
            var acrossRiver = posY < 5;
            for (int i = 0; i < TotX.Length; i++)
            {
                var x = posX + TotX[i];
                var y = posY + TotY[i];
                if (x != posX && !acrossRiver)
                {
                    continue;
                }
                if (IsValidCoord(x, y))
                {
                    var pos = y * 9 + x;
                    var type = state.GetTypeByPos(pos);
                    if (GetColor(p) == GetColor(type))
                        continue;
                    r.Add(pos);
                }
            }
        }

        /// <summary>
        /// Jumps two diagonal steps. The eye square in between must be empty and the target must
        /// not hold its own colour.
        /// </summary>
        private static void SuggestElephantMove(BanCo state, BlockType p, int posX, int posY, List<int> r, bool isUp)
        {
            for (int i = 0; i < CheoX.Length; i++)
            {
                var x = posX + CheoX[i] * 2;
                var y = posY + CheoY[i] * 2;
                //danh dau la ko hop le
                if (!ValidTinh(x, y, isUp))
                {
                    continue;
                }

                var bx = posX + CheoX[i];
                var by = posY + CheoY[i];
                var pos = y * 9 + x;
                var type = state.GetTypeByPos(pos);
                if (state.GetTypeByPos(by * 9 + bx) == BlockType.Empty && GetColor(p) != GetColor(type))
                {
                    r.Add(pos);
                }
            }

        }

        /// <summary>
        /// With isUp false the elephant may not cross into rows 0..4; with isUp true only the board
        /// edges apply.
        /// </summary>
        private static bool ValidTinh(int x, int y, bool isUp)
        {
            if (isUp)
                return IsValidCoord(x, y);
            return IsValidCoord(x, y) && y >= 5;
        }

        /// <summary>
        /// Maps a type to a side by value: up to Up (8) is White, TuongDen (11) and above is Black.
        /// Empty, and values in between such as Suggest (9), give None.
        /// </summary>
        public static CoTuongColor GetColor(BlockType type)
        {
            if (type == BlockType.Empty)
                return CoTuongColor.None;
            if (type <= BlockType.Up)
                return CoTuongColor.White;
            if (type >= BlockType.TuongDen)
                return CoTuongColor.Black;
            return CoTuongColor.None;
        }
    }
}
