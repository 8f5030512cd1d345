/*
 * Square codes: White pieces use 1..8, and each Black piece uses its White code plus 10 (11..18).
 * GetColor relies on these ranges. Notfound marks no piece, and Suggest belongs to neither side.
 */
#region using

using Games.Base.Data;
using Zero.Core.Entities;
using Zero.Sockets.Tcp;

#endregion

namespace CoTuong.Messages
{
    public enum BlockType
    {
        Notfound = -1,

        Empty = 0,

        Tuong = 1,

        Sy = 2,

        Tinh = 3,

        Ma = 6,

        Xe = 4,

        Phao = 5,

        Tot = 7,

        Up = 8,

        TuongDen = 11,

        SyDen = 12,

        TinhDen = 13,

        MaDen = 16,

        XeDen = 14,

        PhaoDen = 15,

        TotDen = 17,

        UpDen = 18,

        Suggest = 9
    }
}
